namespace LormeMex.Exceptions
{
    /// <summary>
    /// The device's music database is locked by another program.
    /// </summary>
    public class ITunesLockException : BaseCalrivioTransLibException
    {
        public ITunesLockException(string messageId, params string[] msgParas) : base(messageId, msgParas)
        {
        }
    }
}
