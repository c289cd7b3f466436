/*
 * Registers with System.Data.SQLite a collation named ML3SortCollation; its Invoke override always
 * returns null.
 */
namespace LormeMex.Parsers.iTunesCDB
{
    using System.Data.SQLite;

    [SQLiteFunction(Name="ML3SortCollation", FuncType=FunctionType.Collation)]
    public class ML3SortCollation : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            object obj2 = null;
            return obj2;
        }
    }
}
