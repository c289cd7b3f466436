using System.Data.SQLite;

namespace LormeMex.Parsers.PlayCounts.Sqlite
{
    /// <summary>
    /// Class IcuSectionDataForString.
    /// </summary>
    [SQLiteFunction(Name = "icu_section_data_for_string", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class IcuSectionDataForString : SQLiteFunction
    {
        /// <summary>
        /// When overridden in a derived class, allows the user-defined function to implement "Invoke", which is a scalar function that returns a value.
        /// </summary>
        /// <param name="args">Parameters are not used, always use a null list</param>
        /// <returns>The result of the scalar function</returns>
        public override object Invoke(object[] args)
        {
            // Registered under icu_section_data_for_string so queries calling it can run. It
            // ignores its argument and always returns null, which SQLite sees as NULL.
            return null;
        }

    }
}
