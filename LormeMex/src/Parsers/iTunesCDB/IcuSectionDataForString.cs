/*
 * Registers with System.Data.SQLite, through its attribute, a one-argument scalar SQL function
 * named icu_section_data_for_string for use in queries.
 */
using System.Data.SQLite;
namespace LormeMex.Parsers.iTunesCDB
{
    /// <summary>
    /// sqlite自定义函数。
    /// </summary>
    [SQLiteFunctionAttribute(Name = "icu_section_data_for_string", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class IcuSectionDataForString : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {


            object returnObject = null;

            return returnObject;
        }

    }
}
