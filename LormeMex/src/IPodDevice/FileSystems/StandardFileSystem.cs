using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IPhoneConnector;
using LormeMex.CPod;
using LormeMex.Entity;

namespace LormeMex.IPodDevice.FileSystems
{
    /// <summary>
    /// A disk-mode iPod: a mounted drive with an iPod_Control folder, read and written as plain
    /// files. Device paths are relative to the drive's root.
    /// </summary>
    public class StandardFileSystem : DeviceFileSystem
    {
        private readonly DriveInfo drive;

        public StandardFileSystem()
        {
        }

        public StandardFileSystem(DriveInfo drive)
        {
            this.drive = drive;
        }

        public override string DriveLetter
        {
            get { return drive == null ? "" : drive.RootDirectory.FullName; }
        }

        public override string IPodControlPath
        {
            get { return Local("iPod_Control"); }
        }

        string Local(string path)
        {
            string root = DriveLetter;
            if (path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                return path;
            }
            return Path.Combine(root, path.Replace('\\', '/').TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        public override object GetProvider()
        {
            return null;
        }

        /// <summary>
        /// The drives Device has been told of.
        /// </summary>
        public override IEnumerable<DeviceFileSystem> GetAllDevices()
        {
            return Device.ArrivedDrives.Select(GetDeviceByDrive).Where(fs => fs != null).ToList();
        }

        public DeviceFileSystem GetDeviceByDrive(DriveInfo drive)
        {
            if (drive.IsReady && Directory.Exists(Path.Combine(drive.RootDirectory.FullName, "iPod_Control")))
            {
                return new StandardFileSystem(drive);
            }
            return null;
        }

        public override object GetDeviceFileSystemByDeviceInfo(DriveInfo drive)
        {
            return GetDeviceByDrive(drive);
        }

        public override IDeviceInfo QueryDeviceInfo(IPod ipod)
        {
            return new StandardDeviceInfo(drive, Path.Combine(IPodControlPath, "Device", "SysInfo"));
        }

        /// <summary>
        /// The drive is unmounted by its owner; no unmount is made from here.
        /// </summary>
        public override void Eject()
        {
        }

        public override bool FileExists(string path)
        {
            return File.Exists(Local(path));
        }

        public override bool DirectoryExists(string path)
        {
            return Directory.Exists(Local(path));
        }

        public override long GetFileLength(string path)
        {
            return new FileInfo(Local(path)).Length;
        }

        static FileInfoEntity Entry(FileSystemInfo item)
        {
            return new FileInfoEntity
            {
                FileName = item.Name,
                FilePath = item.FullName,
                FileSize = item is FileInfo ? ((FileInfo)item).Length.ToString() : "0",
                LastEditedTime = item.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss")
            };
        }

        public override List<FileInfoEntity> GetAllFiles(string folder)
        {
            DirectoryInfo info = new DirectoryInfo(Local(folder));
            return info.Exists ? info.GetFiles().Select(Entry).ToList() : new List<FileInfoEntity>();
        }

        public override List<FileInfoEntity> GetAllFolders(string folder)
        {
            DirectoryInfo info = new DirectoryInfo(Local(folder));
            return info.Exists ? info.GetDirectories().Select(Entry).ToList() : new List<FileInfoEntity>();
        }

        public override void CreateDirectory(string path)
        {
            Directory.CreateDirectory(Local(path));
        }

        public override void DeleteFile(string path)
        {
            File.Delete(Local(path));
        }

        public override void DeleteItem(string path)
        {
            if (Directory.Exists(Local(path)))
            {
                Directory.Delete(Local(path), true);
            }
            else
            {
                File.Delete(Local(path));
            }
        }

        public override void Rename(string from, string to)
        {
            if (Directory.Exists(Local(from)))
            {
                Directory.Move(Local(from), Local(to));
            }
            else
            {
                File.Move(Local(from), Local(to));
            }
        }

        public override void CopyFile(string from, string to)
        {
            CopyFileToDevice(Local(from), to);
        }

        public override void CopyFileFromDevice(string devicePath, string localPath)
        {
            using (FileStream source = File.OpenRead(Local(devicePath)))
            using (FileStream target = File.Create(localPath))
            {
                Copy(source, target);
            }
        }

        public override void CopyFileToDevice(string localPath, string devicePath)
        {
            using (FileStream source = File.OpenRead(localPath))
            using (FileStream target = File.Create(Local(devicePath)))
            {
                Copy(source, target);
            }
        }

        public override void CopyFileDeviceBetween(string src, string dst, string sourceDrive, string targetDrive, object sourceProvider)
        {
            using (Stream source = sourceProvider is IPhone
                ? (Stream)new IPhoneFile((IPhone)sourceProvider, "/" + src.Replace('\\', '/').TrimStart('/'), OpenMode.Read)
                : File.OpenRead(Path.Combine(sourceDrive, src.Replace('\\', '/').TrimStart('/'))))
            using (FileStream target = File.Create(Local(dst)))
            {
                Copy(source, target);
            }
        }

        public override Stream OpenFile(string path, FileAccess access)
        {
            return new FileStream(Local(path), access == FileAccess.Read ? FileMode.Open : FileMode.OpenOrCreate, access);
        }
    }
}
