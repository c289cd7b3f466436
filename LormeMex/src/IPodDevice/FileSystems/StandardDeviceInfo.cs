using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LormeMex.Parsers.Artwork;

namespace LormeMex.IPodDevice.FileSystems
{
    /// <summary>
    /// What a disk-mode iPod tells of itself: the "key: value" lines of iPod_Control/Device/SysInfo
    /// (pszSerialNumber, FirewireGuid, ModelNumStr, visibleBuildID) and its drive's capacity. The
    /// family follows from the model number.
    /// </summary>
    internal class StandardDeviceInfo : IDeviceInfo
    {
        private readonly Dictionary<string, string> sysInfo = new Dictionary<string, string>();
        private readonly Exception readException;
        private readonly List<SupportedArtworkFormat> artworkFormats = new List<SupportedArtworkFormat>();
        private readonly List<SupportedArtworkFormat> photoFormats = new List<SupportedArtworkFormat>();

        public StandardDeviceInfo(DriveInfo drive, string sysInfoPath)
        {
            try
            {
                foreach (string line in File.ReadAllLines(sysInfoPath))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0)
                    {
                        sysInfo[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                }
            }
            catch (IOException ex)
            {
                readException = ex;
            }
            DeviceType = DeviceTypeEnum.iPod;
            DeviceName = drive.VolumeLabel;
            ProType = Value("ModelNumStr");
            Version = Value("visibleBuildID");
            TotalDiskCapacity = TotalDataCapacity = drive.TotalSize;
            TotalDataAvailable = drive.AvailableFreeSpace;
            TotalVolume = drive.TotalSize.ToString();
        }

        string Value(string key)
        {
            string value;
            return sysInfo.TryGetValue(key, out value) ? value : "";
        }

        public override bool BarreyCharging { get; set; }
        public override long CurrentCapacity { get; set; }
        public override string DeviceColor { get; set; }
        public override string DeviceName { get; set; }
        public override DeviceTypeEnum DeviceType { get; set; }
        public override bool ActivationState { get; set; }
        public override long MobileApplicationUsage { get; set; }
        public override string PhoneNumber { get; set; }
        public override string ProType { get; set; }
        public override long TotalDataAvailable { get; set; }
        public override long TotalDataCapacity { get; set; }
        public override long TotalDiskCapacity { get; set; }
        public override long TotalSystemAvailable { get; set; }
        public override long TotalSystemCapacity { get; set; }
        public override string TotalVolume { get; set; }
        public override long UniqueChipID { get; set; }
        public override string Version { get; set; }

        /// <summary>
        /// Apple's model numbers of each family, without their first letter (ModelNumStr "xB867" or
        /// "MB867" is "B867").
        /// </summary>
        static readonly Dictionary<IPodFamily, string> models = new Dictionary<IPodFamily, string>
        {
            { IPodFamily.iPod_Shuffle_Gen1, "9724 9725" },
            { IPodFamily.iPod_Shuffle_Gen2, "A564 A947 A949 A951 A953 B225 B518" },
            { IPodFamily.iPod_Shuffle_Gen3, "B867 C164 C306 C323" },
            { IPodFamily.iPod_Shuffle_Gen4, "C584 C585 C749 C750 C751 D778 D780" },
            { IPodFamily.iPod_Nano_Gen3, "A978 A980 B249 B253 B257 B261 B453" },
            { IPodFamily.iPod_Nano_Gen4, "B598 B903" },
            { IPodFamily.iPod_Nano_Gen5, "C027 C031 C060 C062" },
            { IPodFamily.iPod_Nano_Gen6, "C525 C526 C688 C694" },
            { IPodFamily.iPod_Nano_Gen7, "D475 D476 D477 D478 D479 D480 D481 D744 E971" },
            { IPodFamily.iPod_Classic, "B029 B145 B147 B150 B562 B565 C293 C297" }
        };

        public override IPodFamily Family
        {
            get
            {
                string model = Value("ModelNumStr");
                model = model.Length < 5 ? "" : model.Substring(1, 4).ToUpperInvariant();
                return models.FirstOrDefault(m => m.Value.Split(' ').Contains(model)).Key;
            }
        }

        public override int FamilyId
        {
            get { return (int)Family; }
        }

        /// <summary>
        /// The FirewireGuid without its "0x", upper-cased.
        /// </summary>
        public override string FirewireId
        {
            get
            {
                string guid = Value("FirewireGuid");
                return (guid.StartsWith("0x") ? guid.Substring(2) : guid).ToUpper();
            }
        }

        public override bool IsAirSync
        {
            get { return false; }
        }

        public override bool IsIosDevice
        {
            get { return false; }
        }

        public override bool IsSupportiPodcast
        {
            get { return true; }
        }

        public override bool IsSupportPlaylist
        {
            get { return true; }
        }

        public override bool IsWifiConnection
        {
            get { return false; }
        }

        public override string RawDeviceDescriptor
        {
            get { return string.Join("\n", sysInfo); }
        }

        public override Exception ReadException
        {
            get { return readException; }
        }

        public override string SerialNumber
        {
            get { return Value("pszSerialNumber"); }
        }

        public override string SerialNumberForHashing
        {
            get { return FirewireId; }
        }

        public override List<SupportedArtworkFormat> SupportedArtworkFormats
        {
            get { return artworkFormats; }
        }

        public override List<SupportedArtworkFormat> SupportedPhotoFormats
        {
            get { return photoFormats; }
        }
    }
}
