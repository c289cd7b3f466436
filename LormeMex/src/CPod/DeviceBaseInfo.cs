using IPhoneConnector;

namespace LormeMex.CPod
{
    /// <summary>
    /// A device that has just connected, before its IPod exists.
    /// </summary>
    public class DeviceBaseInfo
    {
        public string SerialNumber { get; set; }

        /// <summary>
        /// The UDID of an iOS device; the drive's root for a disk-mode one.
        /// </summary>
        public string Udid { get; set; }

        public ConnetTypeEnum ConnectType { get; set; }
    }
}
