/*
 * Registers a one-argument scalar SQLite function, iPhoneSortSection, that ignores its argument
 * and always returns 12.
 */
using System.Data.SQLite;
using VelraLixTools.SysLog;

namespace LormeMex.Parsers.iTunesCDB
{
    [SQLiteFunction(Name = "iPhoneSortSection", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class IPhoneSortSection : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            object ret = (object)12;
            return ret;
        }
    }
}
