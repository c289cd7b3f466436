/*
 * A scalar SQLite function named ML3Section that maps a string's first character to a section
 * number, returning 0 for NULL or empty input.
 */
using System;
using System.Data.SQLite;

namespace LormeMex.Parsers.PlayCounts.Sqlite
{

    [SQLiteFunction(Name = "ML3Section", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class ML3Section : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] is DBNull)
                return 0;
            else
            {
                string stringsortorder = (string)args[0];
                if (stringsortorder.Length==0)
                    return 0;
                int firstLetter = stringsortorder.ToUpperInvariant()[0];
                // Letters map to their alphabet position after upper-casing: "apple" gives 'A'
                // (65), so 1; "zebra" gives 26. A digit such as '3' stays 51.
                if (firstLetter >= 65)
                    firstLetter = firstLetter - 64;
                return firstLetter;
            }
        }
    }
}
