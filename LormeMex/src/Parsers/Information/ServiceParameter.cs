/*
 * Holds sync domain names and device anchor key strings as public static fields. They are not
 * readonly or const, so any caller can change them.
 */
namespace LormeMex.Parsers.Information
{
    public class ServiceParameter
    {
        /// <summary>
        /// Domain identifiers for the calendar, bookmark, note and contact sync data, plus the data
        /// sync service name.
        /// </summary>
        public static string CalendarsDomain = "com.apple.Calendars";
        public static string BookmarkDomain = "com.apple.Bookmarks";
        public static string NoteDomain = "com.apple.Notes";
        public static string ContactDomain = "com.apple.Contacts";
        public static string iCloudService = "com.apple.mobile.data_sync";

        /// <summary>
        /// Anchor key names, one for each domain above, used exactly as spelled.
        /// </summary>
        public static string CalendarsAnchor = "Calenders-Device-Anchor";
        public static string BookmarkAnchor = "Bookmarks-Devcie-Anchor";
        public static string NoteAnchor = "Notes-Device-Anchor";
        public static string ContactAnchor = "Contacts-Device-Anchor";

    }
}
