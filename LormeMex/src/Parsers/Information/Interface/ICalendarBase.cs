/*
 * Base calendar contract: one parameterless query that returns a list of CalendarEvent.
 */
using System.Collections.Generic;

namespace LormeMex.Parsers.Information.Interface
{
    public interface ICalendarBase
    {
        List<LormeMex.Parsers.Information.Model.CalendarEvent> QueryCalendar();
    }
}
