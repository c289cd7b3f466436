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
    /// An iOS device's media folder (or, while an app connection is open, the app's sandbox)
    /// through its IPhone.
    /// </summary>
    public class IPhoneFileSystem : DeviceFileSystem
    {
        public IPhoneFileSystem()
        {
        }

        public IPhoneFileSystem(IPhone phone)
        {
            Phone = phone;
        }

        public IPhone Phone { get; set; }

        public IPhoneFileSystem Clone()
        {
            return new IPhoneFileSystem(Phone) { IPod = IPod };
        }

        public override string DriveLetter
        {
            get { return "/"; }
        }

        public override string IPodControlPath
        {
            get { return "/iTunes_Control"; }
        }

        public override object GetProvider()
        {
            return Phone;
        }

        /// <summary>
        /// The phones that Device has seen connect.
        /// </summary>
        public override IEnumerable<DeviceFileSystem> GetAllDevices()
        {
            return Device.ConnectedPhones.Select(phone => (DeviceFileSystem)new IPhoneFileSystem(phone)).ToList();
        }

        public override object GetDeviceFileSystemByDeviceInfo(DriveInfo drive)
        {
            return null;
        }

        public override IDeviceInfo QueryDeviceInfo(IPod ipod)
        {
            return new IPhoneDeviceInfo(Phone);
        }

        public override void Eject()
        {
        }

        /// <summary>
        /// Whether the path is on the device, as a file or a folder (an EPUB is a folder there).
        /// </summary>
        public override bool FileExists(string path)
        {
            return Phone.GetFileInfo(DevicePath(path)) != null;
        }

        public override bool DirectoryExists(string path)
        {
            IPhoneFileInfo info = Phone.GetFileInfo(DevicePath(path));
            return info != null && info.Type == FileType.Folder;
        }

        public override long GetFileLength(string path)
        {
            IPhoneFileInfo info = Phone.GetFileInfo(DevicePath(path));
            if (info == null)
            {
                throw new FileNotFoundException("Not on the device", path);
            }
            return info.Size;
        }

        List<FileInfoEntity> Entries(string folder, DirectoryItems which)
        {
            return Phone.GetItemsInDirectory(DevicePath(folder), which).Select(item => new FileInfoEntity
            {
                FileName = item.Name,
                FilePath = item.Path,
                FileSize = item.Size.ToString(),
                LastEditedTime = item.LastEdited.ToString()
            }).ToList();
        }

        public override List<FileInfoEntity> GetAllFiles(string folder)
        {
            return Entries(folder, DirectoryItems.Files);
        }

        public override List<FileInfoEntity> GetAllFolders(string folder)
        {
            return Entries(folder, DirectoryItems.Folders);
        }

        public override void CreateDirectory(string path)
        {
            Phone.CreateDirectory(DevicePath(path));
        }

        public override void DeleteFile(string path)
        {
            Phone.DeleteFile(DevicePath(path));
        }

        public override void DeleteItem(string path)
        {
            Phone.DeleteAllSubDirAndFiles(DevicePath(path));
        }

        public override void Rename(string from, string to)
        {
            Phone.Rename(DevicePath(from), DevicePath(to));
        }

        public override void CopyFile(string from, string to)
        {
            Phone.CopyFile(DevicePath(from), DevicePath(to));
        }

        public override void CopyFileFromDevice(string devicePath, string localPath)
        {
            using (IPhoneFile source = new IPhoneFile(Phone, DevicePath(devicePath), OpenMode.Read))
            using (FileStream target = File.Create(localPath))
            {
                Copy(source, target);
            }
        }

        public override void CopyFileToDevice(string localPath, string devicePath)
        {
            using (FileStream source = File.OpenRead(localPath))
            using (IPhoneFile target = new IPhoneFile(Phone, DevicePath(devicePath), OpenMode.WriteNew))
            {
                Copy(source, target);
            }
        }

        public override void CopyFileDeviceBetween(string src, string dst, string sourceDrive, string targetDrive, object sourceProvider)
        {
            using (Stream source = sourceProvider is IPhone
                ? (Stream)new IPhoneFile((IPhone)sourceProvider, DevicePath(src), OpenMode.Read)
                : File.OpenRead(Path.Combine(sourceDrive, src.Replace('\\', '/').TrimStart('/'))))
            using (IPhoneFile target = new IPhoneFile(Phone, DevicePath(dst), OpenMode.WriteNew))
            {
                Copy(source, target);
            }
        }

        /// <summary>
        /// Read opens an existing file; write access creates it anew.
        /// </summary>
        public override Stream OpenFile(string path, FileAccess access)
        {
            return new IPhoneFile(Phone, DevicePath(path), access == FileAccess.Read ? OpenMode.Read : access == FileAccess.Write ? OpenMode.WriteNew : OpenMode.ReadWrite);
        }
    }
}
