/*
 * Declares iPhoneSortKey as a one-argument scalar SQLite function; every call ignores its argument
 * and returns a new array holding the same two bytes.
 */
using System.Data.SQLite;

namespace LormeMex.Parsers.PlayCounts.Sqlite
{
    [SQLiteFunction(Name= "iPhoneSortKey", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class IPhoneSortKey : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            return new byte[] { (byte)'1', (byte)'-' };
        }
    }
}
