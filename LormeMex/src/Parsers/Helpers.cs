using System;

namespace LormeMex.Parsers
{
    /// <summary>
    /// Time stamps of the device databases (seconds since 1904, 1970 or 2001), and tag text.
    /// </summary>
    internal static class Helpers
    {
        static readonly DateTime Epoch1904 = new DateTime(1904, 1, 1);
        static readonly DateTime Epoch1970 = new DateTime(1970, 1, 1);
        static readonly DateTime Epoch2001 = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Seconds from 1904 to the (local) date, as the music database stores times.
        /// </summary>
        public static uint GetTimeStampFromDate(DateTime date)
        {
            return (uint)(date - Epoch1904).TotalSeconds;
        }

        /// <summary>
        /// The same, for a local date on a device timeZone seconds ahead of UTC.
        /// </summary>
        public static uint GetTimeStampFromDate(DateTime date, uint timeZone)
        {
            return (uint)((date - Epoch1904).TotalSeconds - timeZone);
        }

        public static DateTime GetDateTimeFromTimeStamp(uint timeStamp)
        {
            return Epoch1904.AddSeconds(timeStamp);
        }

        /// <summary>
        /// A time the device's SQLite databases store: seconds since 2001 UTC, as local time.
        /// </summary>
        public static DateTime GetDateTimeFromTimeStamp2001(double seconds)
        {
            return Epoch2001.AddSeconds(seconds).ToLocalTime();
        }

        /// <summary>
        /// Seconds since 1970 UTC, as the time of a device tzOffset seconds ahead of UTC.
        /// </summary>
        public static DateTime GetDateTimeFromTimeStamp1970(long seconds, long tzOffset)
        {
            return Epoch1970.AddSeconds(seconds + tzOffset);
        }

        /// <summary>
        /// Tag text as the library stores it: never null, without the zero characters some tags end
        /// with, and trimmed.
        /// </summary>
        public static string CheckEncode(string text)
        {
            return text == null ? "" : text.Replace("\0", "").Trim();
        }
    }
}
