using System;
using System.Collections.Generic;
using System.IO;
using LormeMex.Entity;

namespace LormeMex.IPodDevice.FileSystems
{
    /// <summary>
    /// The files of one kind of device. A prototype of each kind (LormeMex1.RegisteredFileSystems)
    /// finds the attached devices; each device gets an instance of its own. Device paths may come
    /// with or without a leading '/', and with '\' for '/'.
    /// </summary>
    public abstract class DeviceFileSystem
    {
        public event FileCopyProgressHandler FileCopyProgress;

        public event EventHandler SyncCancelled;

        public IPod IPod { get; set; }

        public abstract string DriveLetter { get; }

        public abstract string IPodControlPath { get; }

        public string ITunesFolderPath
        {
            get { return IPodControlPath + "/iTunes"; }
        }

        public string ITunesSDPath
        {
            get { return ITunesFolderPath + "/iTunesSD"; }
        }

        /// <summary>
        /// The IPhone behind an iOS device; null for a disk-mode device.
        /// </summary>
        public abstract object GetProvider();

        public abstract IEnumerable<DeviceFileSystem> GetAllDevices();

        /// <summary>
        /// The first attached device of this kind, or null.
        /// </summary>
        public DeviceFileSystem GetDevice()
        {
            foreach (DeviceFileSystem device in GetAllDevices())
            {
                return device;
            }
            return null;
        }

        /// <summary>
        /// Non-null when the drive is a device of this kind.
        /// </summary>
        public abstract object GetDeviceFileSystemByDeviceInfo(DriveInfo drive);

        public abstract IDeviceInfo QueryDeviceInfo(IPod ipod);

        private readonly System.Threading.SemaphoreSlim syncLock = new System.Threading.SemaphoreSlim(1, 1);
        private bool syncing;

        /// <summary>
        /// Holds the device for one user; any thread may release it, and releasing a device that
        /// is not held does nothing.
        /// </summary>
        public void AcquireLock()
        {
            syncLock.Wait();
        }

        public void ReleaseLock()
        {
            if (syncLock.CurrentCount == 0)
            {
                syncLock.Release();
            }
        }

        public void StartSync()
        {
            syncing = true;
        }

        /// <summary>
        /// Ends a sync; one that had not finished counts as cancelled.
        /// </summary>
        public void EndSync()
        {
            if (!syncing)
            {
                return;
            }
            syncing = false;
            EventHandler cancelled = SyncCancelled;
            if (cancelled != null)
            {
                cancelled(this, EventArgs.Empty);
            }
        }

        public abstract void Eject();

        public abstract bool FileExists(string path);

        public abstract bool DirectoryExists(string path);

        public abstract long GetFileLength(string path);

        public abstract List<FileInfoEntity> GetAllFiles(string folder);

        public abstract List<FileInfoEntity> GetAllFolders(string folder);

        public abstract void CreateDirectory(string path);

        public abstract void DeleteFile(string path);

        /// <summary>
        /// Deletes a file, or a folder with everything in it.
        /// </summary>
        public abstract void DeleteItem(string path);

        public abstract void Rename(string from, string to);

        /// <summary>
        /// Copies a file to another place on the device.
        /// </summary>
        public abstract void CopyFile(string from, string to);

        public abstract void CopyFileFromDevice(string devicePath, string localPath);

        public abstract void CopyFileToDevice(string localPath, string devicePath);

        /// <summary>
        /// Copies src on the device that sourceProvider is (or the disk-mode drive sourceDrive) to
        /// dst on this device.
        /// </summary>
        public abstract void CopyFileDeviceBetween(string src, string dst, string sourceDrive, string targetDrive, object sourceProvider);

        public abstract Stream OpenFile(string path, FileAccess access);

        protected void OnFileCopyProgress(long fileLength, long bytesTransferred, int byteCopy)
        {
            FileCopyProgressHandler progress = FileCopyProgress;
            if (progress != null)
            {
                progress(fileLength, bytesTransferred, byteCopy);
            }
        }

        /// <summary>
        /// A device path as '/'-separated and rooted.
        /// </summary>
        protected static string DevicePath(string path)
        {
            return "/" + path.Replace('\\', '/').TrimStart('/');
        }

        /// <summary>
        /// Copies a stream to another, reporting progress.
        /// </summary>
        protected void Copy(Stream source, Stream target)
        {
            long length = source.Length;
            long copied = 0;
            byte[] buffer = new byte[65536];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                target.Write(buffer, 0, read);
                copied += read;
                OnFileCopyProgress(length, copied, read);
            }
        }
    }
}
