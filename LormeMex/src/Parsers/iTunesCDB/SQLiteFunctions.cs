/*
 * Defines two scalar SQL functions that System.Data.SQLite registers through their attributes, so
 * queries can call ML3Section and iPhoneSortKey by name.
 */
using System;
using System.Data.SQLite;

namespace LormeMex.Parsers.iTunesCDB
{
    [SQLiteFunction(Name = "ML3Section", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class ML3Section : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            // SQL NULL and empty text both give 0.
            if (args[0] is DBNull)
                return 0;

            string str = (string)args[0];

            if (str.Length == 0)
                return 0;

            // Letters map to their alphabet position: "apple" gives 'A' (65), so 1. "3x" gives '3'
            // (51), which is below 65 and is returned unchanged.
            int i = (int)str.ToUpperInvariant()[0];
            if (i >= 65) // A
                i = i - 64;

            return i;
        }
    }

    [SQLiteFunction(Name = "iPhoneSortKey", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class IPhoneSortKey : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            // Every call returns the same two bytes, '1' and '-'; the argument is never read.
            byte[] one_letter_key = new byte[] { (byte) '1', (byte) '-' };
            return one_letter_key;
        }
    }
}
