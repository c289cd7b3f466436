/*
 * Header shared by device-change broadcast structures, laid out sequentially to match the native
 * struct; the private reserved field keeps the size matching.
 */
using System.Runtime.InteropServices;
namespace LormeMex.WinApi
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct DEV_BROADCAST_HDR
    {
        public int dbch_size;
        public DeviceType dbch_devicetype;
        private int dbch_reserved;
    }
}
