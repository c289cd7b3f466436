/*
 * Calendar operations against the device held in devicePod: a count, a validity check and
 * list-based delete, insert and modify, each returning one bool. ModifyCalendars alone also takes
 * the full calendar list alongside the changed events.
 */
using System.Collections.Generic;
using LormeMex.Parsers.Information.Model;

namespace LormeMex.Parsers.Information.Interface
{
    public interface IServiceCalendar:ICalendarBase
    {
        IPod devicePod
        {
            get;
            set;
        }
        int QueryCalendarsCount();
        bool CheckCalendarValid();
         bool DeleteCalendars(List<CalendarEvent> calendars);
         bool InsertCalendars(List<CalendarEvent> calendars);
         bool ModifyCalendars(List<CalendarEvent> calendars, List<CalendarEvent> AllCalendars);
    }
}
