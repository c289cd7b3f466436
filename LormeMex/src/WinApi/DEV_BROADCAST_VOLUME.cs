/*
 * Volume broadcast structure that starts with the same three fields as DEV_BROADCAST_HDR; in
 * dbcv_unitmask bit 0 is drive A, so 0x10 means drive E.
 */
using System.Runtime.InteropServices;
namespace LormeMex.WinApi
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct DEV_BROADCAST_VOLUME
    {
        public int dbcv_size;
        public DeviceType dbcv_devicetype;
        private int dbcv_reserved;
        public int dbcv_unitmask;
        public short dbcv_flags;
    }
}
