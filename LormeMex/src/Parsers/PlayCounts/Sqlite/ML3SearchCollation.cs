/*
 * Registers an SQLite collation named ML3SearchCollation whose Invoke ignores its arguments and
 * returns null.
 */
using System.Data.SQLite;

namespace LormeMex.Parsers.PlayCounts.Sqlite
{
    [SQLiteFunction(Name = "ML3SearchCollation", FuncType = FunctionType.Collation)]
    public class ML3SearchCollation : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            object ret = null;
            return ret;
        }
    }
}
