/*
 * Base Safari history contract; its query takes a single bool, fromDababase, supplied on each
 * call.
 */
using System.Collections.Generic;

namespace LormeMex.Parsers.Information.Interface
{
    public interface ISafariHistoryBase
    {
        List<LormeMex.Parsers.Information.Model.SafariHistory> QuerySafariHistory(bool fromDababase);
    }
}
