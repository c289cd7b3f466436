/*
 * Adds settable databasePath and iosVersion strings to ICalendarBase's parameterless
 * QueryCalendar.
 */
namespace LormeMex.Parsers.Information.Interface
{
    public interface IBackupCalendar:ICalendarBase
    {
        string databasePath { get; set; }
        string iosVersion { get; set; }
    }
}
