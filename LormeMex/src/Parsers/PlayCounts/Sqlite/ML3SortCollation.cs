/*
 * Registers a SQLite collation named ML3SortCollation through the SQLiteFunction attribute; its
 * Invoke override returns null whatever arguments it receives.
 */
using System.Data.SQLite;
using System.Data.Common;

namespace LormeMex.Parsers.PlayCounts.Sqlite
{  [SQLiteFunction(Name = "ML3SortCollation", FuncType = FunctionType.Collation)]
    public class ML3SortCollation : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            object result = null;
            return result;
        }
    }
}
