using System;

namespace LormeMex.Parsers
{
    /// <summary>
    /// Time stamps of the device databases, and tag text.
    /// </summary>
    internal static class Helpers
    {
        public static uint GetTimeStampFromDate(DateTime date)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public static uint GetTimeStampFromDate(DateTime date, uint timeZone)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public static DateTime GetDateTimeFromTimeStamp(uint timeStamp)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public static DateTime GetDateTimeFromTimeStamp2001(double seconds)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public static DateTime GetDateTimeFromTimeStamp1970(long seconds, long timeZoneOffset)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public static string CheckEncode(string text)
        {
            throw new NotImplementedException("[MUSIC]");
        }
    }
}
