/*
 * Service kinds numbered 0 to 3, with Bookmarks first and therefore the default.
 */
namespace LormeMex.Parsers.Information
{
    public enum ServiceType
    {
        Bookmarks,
        Notes,
        Contacts,
        Calendars
    }
}
