using System;
using System.Globalization;
using System.IO;
using System.Net;

namespace U.Tool
{
    /// <summary>
    /// Locations, remote file sizes and the stored time format of the download records.
    /// </summary>
    public static class UTool
    {
        /// <summary>
        /// The program folder, with no separator at the end.
        /// </summary>
        public static string GetLocation()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// The folder downloads are saved in, ending with a separator.
        /// </summary>
        public static string GetDownloadPath()
        {
            return Path.Combine(GetLocation(), "Download") + Path.DirectorySeparatorChar;
        }

        public static string GetFileName(string url)
        {
            return Uri.UnescapeDataString(Path.GetFileName(new Uri(url).AbsolutePath));
        }

        /// <summary>
        /// The remote file's size from a HEAD request; a server that does not tell it is an error.
        /// </summary>
        public static long GetFileUrlSize(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "HEAD";
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                if (response.ContentLength < 0)
                {
                    throw new WebException("No size for " + url);
                }
                return response.ContentLength;
            }
        }

        /// <summary>
        /// Reads a time stored as yyyyMMddHHmmss.
        /// </summary>
        public static DateTime GetDateTime(string yyyyMMddHHmmss)
        {
            return DateTime.ParseExact(yyyyMMddHHmmss, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }
    }
}
