/*
 * Carries the drive name, its DriveInfo and a window handle for one device change.
 */
namespace LormeMex
{
    using System;

    internal class DeviceChangeEventArgs
    {
        public string Drive;
        public System.IO.DriveInfo DriveInfo;
        public IntPtr EventHwnd;
    }
}
