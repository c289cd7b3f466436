/*
 * Base call history contract; its query takes the iOS version string as its only input.
 */
using System.Collections.Generic;

namespace LormeMex.Parsers.Information.Interface
{
   public interface ICallHistoryBase
    {
       List<LormeMex.Parsers.Information.Model.CallHistory> QueryCallHistory(string iosVersion);
    }
}
