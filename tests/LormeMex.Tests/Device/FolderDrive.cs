using System.IO;
using LormeMex.IPodDevice.FileSystems;

namespace LormeMex.Tests.Device
{
    /// <summary>
    /// A disk-mode device: a folder standing for its drive.
    /// </summary>
    internal sealed class FolderDrive : StandardFileSystem
    {
        readonly string root;

        public FolderDrive(string root)
        {
            this.root = root + Path.DirectorySeparatorChar;
        }

        public override string DriveLetter
        {
            get { return root; }
        }

        public override IDeviceInfo QueryDeviceInfo(IPod ipod)
        {
            return new StandardDeviceInfo(new DriveInfo("/"), Path.Combine(IPodControlPath, "Device", "SysInfo"));
        }
    }
}
