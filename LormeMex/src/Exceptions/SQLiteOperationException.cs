namespace LormeMex.Exceptions
{
    public class SQLiteOperationException : BaseCalrivioTransLibException
    {
        public SQLiteOperationException(string msgId)
            : base(msgId, new string[0])
        {
            Category = "SQLite operation failed";
        }

        public SQLiteOperationException(string msgId, params string[] msgParas)
            : base(msgId, msgParas)
        {
            Category = "SQLite operation failed";
        }
    }
}
