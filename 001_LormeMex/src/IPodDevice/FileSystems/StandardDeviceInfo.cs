using System;
using System.Collections.Generic;
using System.IO;
using LormeMex.Parsers.Artwork;

namespace LormeMex.IPodDevice.FileSystems
{
    /// <summary>
    /// What a disk-mode iPod tells of itself: the "key: value" lines of iPod_Control/Device/SysInfo
    /// (pszSerialNumber, FirewireGuid, ModelNumStr, visibleBuildID) and its drive's capacity. The
    /// family is not in SysInfo and stays Unknown.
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

        public override IPodFamily Family
        {
            get { return IPodFamily.Unknown; }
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
