/*
 * Registers icu_data_for_string as a one-argument scalar SQLite function whose Invoke returns
 * null, so every SQL call to it yields NULL.
 */
using System.Data.SQLite;
using LormeMex.Parsers.iTunesCDB;

namespace LormeMex.Parsers.iTunesCDB
{
    [SQLiteFunction(Name = "icu_data_for_string", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class IcuDataForString : SQLiteFunction
    {
        #region Public Methods

        public override object Invoke(object[] args)
        {
            object result = null; 
            return result;
        }

        #endregion
    }
}
