/*
 * Gives a fixed set of device image files, found under the DeviceImg folder of the application
 * base directory, one shared instance each, used like a string-valued enumeration. Each instance
 * only wraps its full path. Explicit casts turn an instance into its path and a matching path back
 * into the same shared instance. Static field initializers run in textual order, so the path
 * fields must stay above the instances built from them.
 */
using System;
using System.IO;

namespace LormeMex.CPod
{
    public class DevicePicture
    {
        private static DirectoryInfo mDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        /// <summary>
        /// The base directory is resolved once per process, and every path below is built from it.
        /// </summary>
        private static string BasePath = mDir.FullName.Trim();
        private static string iphonetouchblack = Path.Combine(BasePath, @"DeviceImg\IPhone_Touch_Black.jpg");
        private static string iphonetouchwhite = Path.Combine(BasePath, @"DeviceImg\IPhone_Touch_White.jpg");
        private static string ipodclassic = Path.Combine(BasePath, @"DeviceImg\IPod_Classic.jpg");
        /// <summary>
        /// Uses the same file as ipodclassic, so IPod_Gen and IPod_Classic report equal path
        /// strings.
        /// </summary>
        private static string ipodgen = Path.Combine(BasePath, @"DeviceImg\IPod_Classic.jpg");
        private static string ipodnano = Path.Combine(BasePath, @"DeviceImg\IPod_Nano.jpg");
        private static string ipodshuffle = Path.Combine(BasePath, @"DeviceImg\IPod_Shuffle.jpg");
        private static string ipodtouchblack = Path.Combine(BasePath, @"DeviceImg\IPod_Touch_Black.jpg");
        private static string ipodtouchwhite = Path.Combine(BasePath, @"DeviceImg\IPod_Touch_White.jpg");
        private static string unknownPath = Path.Combine(BasePath, @"DeviceImg\unknown.jpg");
        public static readonly DevicePicture IPhone_Touch_Black = new DevicePicture(iphonetouchblack);
        public static readonly DevicePicture IPhone_Touch_White = new DevicePicture(iphonetouchwhite);
        public static readonly DevicePicture IPod_Classic = new DevicePicture(ipodclassic);
        public static readonly DevicePicture IPod_Gen = new DevicePicture(ipodgen);
        public static readonly DevicePicture IPod_Nano = new DevicePicture(ipodnano);
        public static readonly DevicePicture IPod_Shuffle = new DevicePicture(ipodshuffle);
        public static readonly DevicePicture IPod_Touch_Black = new DevicePicture(ipodtouchblack);
        public static readonly DevicePicture IPod_Touch_White = new DevicePicture(ipodtouchwhite);
        public static readonly DevicePicture Unknown = new DevicePicture(unknownPath);
        private string p_Value;

        /// <summary>
        /// Private, so the static fields are the only instances and they can be compared by
        /// reference.
        /// </summary>
        private DevicePicture(string value)
        {
            this.p_Value = value;
        }

        /// <summary>
        /// Casting a null instance throws NullReferenceException, because p_Value is read without a
        /// check.
        /// </summary>
        public static explicit operator string(DevicePicture value)
        {
            return value.p_Value;
        }

        /// <summary>
        /// Compares the string against each known path with ordinal equality, so a path that
        /// differs only in case or separators finds no match. The ipodgen path equals ipodclassic,
        /// which is tested first, so that string yields IPod_Classic.
        /// </summary>
        public static explicit operator DevicePicture(string value)
        {
            if (value == unknownPath)
            {
                return Unknown;
            }
            if (value == iphonetouchwhite)
            {
                return IPhone_Touch_White;
            }
            if (value == iphonetouchblack)
            {
                return IPhone_Touch_Black;
            }
            if (value == ipodtouchwhite)
            {
                return IPod_Touch_White;
            }
            if (value == ipodtouchblack)
            {
                return IPod_Touch_Black;
            }
            if (value == ipodclassic)
            {
                return IPod_Classic;
            }
            if (value == ipodnano)
            {
                return IPod_Nano;
            }
            if (value == ipodshuffle)
            {
                return IPod_Shuffle;
            }
            if (value == ipodgen)
            {
                return IPod_Gen;
            }
            // Any unmatched string, null included, gives null rather than Unknown.
            return null;
        }

        public override string ToString()
        {
            return this.p_Value;
        }
    }
}
