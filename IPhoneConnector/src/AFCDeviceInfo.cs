/*
 * Plain value record holding a device model name and its file system total, free and block size
 * figures.
 */
using System;


namespace IPhoneConnector
{
    public struct AFCDeviceInfo
    {
        public string Model;
        public Int64 FileSystemTotalBytes;
        public Int64 FileSystemFreeBytes;
        public Int32 FileSystemBlockSize;
    }
}
