// Stand-in for the Windows device-setup pieces of the USB eject library (setupapi, cfgmgr32 and
// kernel32's volume mount points), which have no Linux counterpart. Compiled into LormeMex. No
// volume has a Windows volume name here, so a VolumeDeviceClass finds no volumes.
using System;
using System.Text;

namespace UsbEject.Library
{
    /// <summary>
    /// The devices of one device interface class.
    /// </summary>
    internal abstract class DeviceClass
    {
        protected DeviceClass(Guid classGuid)
        {
            ClassGuid = classGuid;
        }

        internal Guid ClassGuid { get; private set; }

        internal abstract Device CreateDevice(DeviceClass deviceClass, Native.SP_DEVINFO_DATA deviceInfoData, string path, int index);
    }

    /// <summary>
    /// One device of a device class.
    /// </summary>
    internal class Device
    {
        internal Device(DeviceClass deviceClass, Native.SP_DEVINFO_DATA deviceInfoData, string path, int index)
        {
        }
    }

    /// <summary>
    /// A disk volume.
    /// </summary>
    internal class Volume : Device
    {
        internal Volume(DeviceClass deviceClass, Native.SP_DEVINFO_DATA deviceInfoData, string path, int index)
            : base(deviceClass, deviceInfoData, path, index)
        {
        }
    }

    internal static class Native
    {
        internal struct SP_DEVINFO_DATA
        {
            public int cbSize;
            public Guid ClassGuid;
            public int DevInst;
            public IntPtr Reserved;
        }

        /// <summary>
        /// Mount points have no Windows volume names here: always false.
        /// </summary>
        internal static bool GetVolumeNameForVolumeMountPoint(string mountPoint, StringBuilder volumeName, int bufferLength)
        {
            return false;
        }
    }
}
