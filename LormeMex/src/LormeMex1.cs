using System.Collections.Generic;
using LormeMex.IPodDevice.FileSystems;

namespace LormeMex
{
    /// <summary>
    /// The library's registrations: one file-system prototype per kind of device, and the licence
    /// the host program hands in.
    /// </summary>
    public static class LormeMex1
    {
        private static readonly List<DeviceFileSystem> fileSystems = new List<DeviceFileSystem> { new IPhoneFileSystem(), new StandardFileSystem() };

        public static IEnumerable<DeviceFileSystem> RegisteredFileSystems
        {
            get { return fileSystems; }
        }

        private static string licenceUser;
        private static string licence;

        /// <summary>
        /// Records the licence; the edition is the registration service's to tell.
        /// </summary>
        public static void SetLicence(string user, string licence)
        {
            LormeMex1.licenceUser = user;
            LormeMex1.licence = licence;
        }
    }
}
