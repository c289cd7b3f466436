/*
 * Reads and writes the Books.plist file in the Books folder of a connected iPod's drive, staging
 * it in the session's temp folder. ParsePlist copies the device file to the temp path, parses it
 * into a dictionary and deletes the local copy. SaveiBookPlist writes a dictionary there as a
 * binary plist, renames the device file to a _Backup copy, copies the new file over, then drops or
 * restores the backup. SaveiBookPlist reuses the paths ParsePlist set on the same instance.
 */
using System;
using System.Collections.Generic;
using System.IO;

using VelraLixTools;
using VelraLixTools.Plist;
using VelraLixTools.SysLog;

namespace LormeMex.Transfer.Util
{
    public class iBookPlistParse:IDisposable
    {
        #region private field
        /// <summary>
        /// Empty until ParsePlist or SaveiBookPlist assigns them from the pod's temp folder and
        /// drive letter.
        /// </summary>
        private string _cachePath;
        private string _deviceiBookPlistPath;
        #endregion
        #region private property

        /// <summary>
        /// Plist文件,在本机的缓存路径
        /// </summary>
        private string CachePath
        {
            get { return _cachePath; }
            set { _cachePath = value; }
        }

        /// <summary>
        /// Plist文件,在IPod磁盘上的路径
        /// </summary>
        private string DeviceiBookPlistPath
        {
            get { return _deviceiBookPlistPath; }
            set { _deviceiBookPlistPath = value; }
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// 显式释放内存
        /// </summary>
        public void Dispose()
        {
            // Dispose only forces a garbage collection and clears no field, so the instance can
            // still be used afterward.
            GC.Collect();
        }

        #endregion

        /// <summary>
        /// 解析IPod上的iBook Plist文件
        /// </summary>
        /// <returns>返回包含Plist内容的字典</returns>
        public Dictionary<string, object> ParsePlist(IPod pod)
        {
            // Stays null when the device has no plist or the copy leaves no local file; a plist
            // whose root is not a dictionary makes the cast throw.
            Dictionary<string, object> result2 = null;

            //设置要访问的Plist文件路径
            this.DeviceiBookPlistPath = Path.Combine(pod.FileSystem.DriveLetter, @"Books/Books.plist");
            //设置本机缓存路径
            this.CachePath = Path.Combine(pod.Session.TempFilesPath, "Books.plist");

            //如果本机缓存已存在同名文件,先删除
            if (File.Exists(this.CachePath))
                File.Delete(this.CachePath);

            //判断IPod磁盘上是否存在Plist文件
            if (pod.FileSystem.FileExists(this.DeviceiBookPlistPath))
            {
                //从IPod磁盘读取Plist文件,保存到本地缓存
                pod.FileSystem.CopyFileFromDevice(this.DeviceiBookPlistPath, this.CachePath);
                //判断Plist是否被成功保存到本地
                if (!File.Exists(this.CachePath)) return result2;

                //解析本地缓存的Plist,并以Disctionary的格式(键值对的形式）保存,返回相应字典
                result2 = (Dictionary<string, object>)PListReadWrite.readPlist(this.CachePath);

                //解析完成后删除本地缓存
                try
                {
                    // A failed delete is ignored, and the parsed dictionary is still returned.
                    File.Delete(this.CachePath);
                }
                catch { }
            }

            return result2;
        }

        /// <summary>
        /// 保存Plist
        /// </summary>
        /// <returns>保存成功时返回true, 否则返回false</returns>
        public Boolean SaveiBookPlist(IPod pod, ref Dictionary<string, object> GlobaliBookPlistDic)
        {
            Boolean result2 = false;

            //判断是否已设置本机缓存路径,若无自动赋予
            if (String.IsNullOrEmpty(CachePath))
                CachePath = Path.Combine(pod.Session.TempFilesPath, "Books.plist");
            //判断是否设置IPod磁盘上的Plist路径,若无自动赋予
            if (String.IsNullOrEmpty(DeviceiBookPlistPath))
                DeviceiBookPlistPath = Path.Combine(pod.FileSystem.DriveLetter, @"Books/Books.plist");

            //如果本机缓存已有同名文件,删除Plist
            if (File.Exists(CachePath))
                File.Delete(CachePath);
            //备份IPod磁盘上的Plist
            if (pod.FileSystem.FileExists(DeviceiBookPlistPath))
                pod.FileSystem.Rename(DeviceiBookPlistPath, DeviceiBookPlistPath + "_Backup");

            //将Plist写入到本机缓存
            try
            {
                // Because any stale cache file was deleted first, the existence check below sees
                // only the file this write produces; if writing throws, the backup gets its name
                // back and false is returned.
                PListReadWrite.writeBinary(GlobaliBookPlistDic, CachePath);
            }
            catch
            {
                //Plist写入本机缓存失败,恢复原始备份
                if (pod.FileSystem.FileExists(DeviceiBookPlistPath + "_Backup"))
                    pod.FileSystem.Rename(DeviceiBookPlistPath + "_Backup", DeviceiBookPlistPath);
                return result2;
            }

            //如能成功生成并写入Plist,将此复制到IPod磁盘 
            if (File.Exists(CachePath))
            {
                try
                {
                    pod.FileSystem.CopyFileToDevice(CachePath, DeviceiBookPlistPath);
                    // The backup is removed only after the copy succeeded, so the old plist
                    // survives until the new one is in place.
                    if (pod.FileSystem.FileExists(DeviceiBookPlistPath + "_Backup"))
                        pod.FileSystem.DeleteFile(DeviceiBookPlistPath + "_Backup");

                    result2 = true;
                }
                catch
                {
                    // When no backup exists, a failed copy returns false with no cleanup.
                    if (!pod.FileSystem.FileExists(DeviceiBookPlistPath + "_Backup")) return result2;

                    //Plist文件复制失败,恢复原始备份
                    if (pod.FileSystem.FileExists(DeviceiBookPlistPath))
                        pod.FileSystem.DeleteFile(DeviceiBookPlistPath);
                    // Any file the failed copy left behind is deleted before the backup is renamed
                    // back to the original name.
                    pod.FileSystem.Rename(DeviceiBookPlistPath + "_Backup", DeviceiBookPlistPath);
                }
            }

            return result2;
        }

    }
}
