/*
 * Zips a device folder into a local zip file and unpacks a local zip onto a device folder, reading
 * and writing device files through IPhoneFile streams. Compression first walks the source folder
 * recursively into _iphoneFileList, then streams each file into one shared ZipOutputStream,
 * raising a per-file start event and a progress fraction after each file. Decompression opens one
 * shared ZipInputStream and walks its entries, creating device directories and copying each file
 * entry's bytes until the stream reports the end of that entry. An instance holds one stream of
 * each kind in fields, so one compression or decompression must finish before the next starts on
 * the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IPhoneConnector;

#region Usings

#region

using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;

using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;


#endregion

#endregion

namespace LormeMex.Transfer.MediaTrans
{
    public class DeviceZipClass
    {
        public delegate void FileProcessValueHandler(double processValue);
        public delegate void StartCompressFileHandler(string fileFullName);

        public delegate void StartDecompressFileHandler(string fileFullName);
        private IPod _ipod;

        private string _CompressedEpubFolderName = "";
        /// <summary>
        /// Length of the source path plus one separator, cut from each device path so entry names
        /// are relative: for "/a/b" (4 chars) the index is 5, and "/a/b/c/d.txt" becomes entry
        /// "c/d.txt".
        /// </summary>
        private int _zipedTopFolderIndex;
        private ZipInputStream _zipInputStream;
        private ZipOutputStream _zipOutputStream;
        /// <summary>
        /// Files finished in the current compression, used with _iphoneFileList.Count for the
        /// progress fraction.
        /// </summary>
        private int fileCopiedCount;
        /// <summary>
        /// Flat list of every file under the source folder, filled by GetFolderFilesCount and
        /// cleared at the start of each compression.
        /// </summary>
        private List<IPhoneFileInfo> _iphoneFileList = new List<IPhoneFileInfo>();
        private Crc32 crc = new Crc32();

        #region event

        /// <summary>
        /// Raised with the device path just before a file's entry is written.
        /// </summary>
        public event StartCompressFileHandler CompressFileEvent;
        public event StartDecompressFileHandler DecompressFileEvent;

        /// <summary>
        /// Reports compression progress as a fraction, e.g. after 3 of 12 files it passes 0.25;
        /// files skipped for being missing or for an IOException are not counted.
        /// </summary>
        public event FileProcessValueHandler FileProcessValueEvent;
        #endregion


        public DeviceZipClass(IPod ipod)
        {
            _ipod = ipod;
        }

        /// <summary>
        /// 压缩iPod某个目录下的文件夹数据。
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="zipedFileName"></param>
        public void CompressDeviceFolderFiles(string sourcePath, string zipedFileName)
        {
            // Counter and file list are reset first so a reused instance does not mix in files
            // from an earlier run.
            fileCopiedCount = 0;
            _iphoneFileList.Clear();
            if (string.IsNullOrEmpty(sourcePath) || string.IsNullOrEmpty(zipedFileName))
            {
                VelraLixTools.SysLog.LogMessager.WriteInfo("compress books path is null");
                return;
            }

            _CompressedEpubFolderName = System.IO.Path.GetFileNameWithoutExtension(sourcePath);//com.apple.ibooks。iboosFolder.

            // Relies on every listed path starting with sourcePath and one separator, which holds
            // because the list is built from sourcePath downward.
            _zipedTopFolderIndex = sourcePath.Length + 1;//去除zip压缩包中的绝对路径。


            //GetFilesCount
            GetFolderFilesCount(sourcePath);

            // FileMode.Create makes a new zip file or truncates an existing one of that name.
            System.IO.Stream sostream = System.IO.File.Open(zipedFileName, System.IO.FileMode.Create);

            _zipOutputStream = new ZipOutputStream(sostream);

            for (int uu = 0; uu < _iphoneFileList.Count; uu++)
            {
                CompressSingleFile(_iphoneFileList[uu].Path, zipedFileName);

            }
            // Finish writes the zip central directory; without it the archive is incomplete even
            // though the entries were written.
            _zipOutputStream.Finish();
            _zipOutputStream.Close();

        }

        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="iphoneFileName"></param>
        /// <param name="zipedFileName"></param>
        private void CompressSingleFile(string iphoneFileName, string zipedFileName)
        {
            try
            {
                if (_ipod.FileSystem.FileExists(iphoneFileName))
                {
                    // An IOException while reading this file is caught below and logged, and
                    // compression moves on to the next file.
                    using (IPhoneFile ipdev = new IPhoneFile(_ipod.iPhoneObject, iphoneFileName, OpenMode.Read))
                    {
                        if (null != CompressFileEvent)
                        {
                            CompressFileEvent(iphoneFileName);
                        }
                        ZipEntry entry = new ZipEntry(
                            iphoneFileName.Substring(_zipedTopFolderIndex,
                                                     iphoneFileName.Length - _zipedTopFolderIndex));

                        // Entries get the current time, not the file's own timestamp on the
                        // device.
                        entry.DateTime = DateTime.Now;
                        entry.Size = ipdev.Length;
                        _zipOutputStream.PutNextEntry(entry);
                        // Copies in 512 KB chunks until Read returns 0.
                        byte[] buffer = new byte[1024 * 512];
                        while (true)
                        {
                            int count = 0;
                            count = ipdev.Read(buffer, 0, buffer.Length);
                            if (count > 0)
                            {
                                _zipOutputStream.Write(buffer, 0, count);
                            }
                            else
                            {
                                break;
                            }
                        }
                        ipdev.Close();
                        ipdev.Dispose();
                    }
                    fileCopiedCount++;
                    if (null != FileProcessValueEvent)
                    {
                        FileProcessValueEvent(fileCopiedCount * 1.0 / _iphoneFileList.Count);
                    }
                }
                else
                {
                    VelraLixTools.SysLog.LogMessager.WriteInfo("iphone file not exist:" + iphoneFileName);
                }
            }
            catch (System.IO.IOException ex)
            {
                VelraLixTools.SysLog.LogMessager.WriteInfo("compress file exception" + ex.ToString());
            }
        }

        /// <summary>
        /// 解压缩zip包到设备指定文件夹。
        /// </summary>
        /// <param name="decompressFolderName"></param>
        /// <param name="unZipedFileName"></param>
    public void DecompressFileToDevice(string decompressFolderName, string unZipedFileName)
    {
        // A missing archive throws, while an empty one returns quietly without touching the
        // device.
        if (!System.IO.File.Exists(unZipedFileName))
        {
            throw new ArgumentException("decompress file not exist" + unZipedFileName);
        }

        System.IO.FileInfo fileinfo = new System.IO.FileInfo(unZipedFileName);
        if (fileinfo.Length <= 0)
        {
            return;
        }

        try
        {
            _zipInputStream = new ZipInputStream(System.IO.File.OpenRead(unZipedFileName));
            // IOExceptions from extraction, including those rethrown by DecompressSingleFile, are
            // logged here, so the caller sees no exception and the device may hold a partial
            // extraction.
            DecompressZipedFile(decompressFolderName);
            _zipInputStream.Close();
        }
        catch (System.IO.IOException ex)
        {
            VelraLixTools.SysLog.LogMessager.WriteInfo("decompress file to device fail" + ex.ToString());
        }


    }

        /// <summary>
        /// 接压缩单个文件。
        /// </summary>
        /// <param name="deviceFullFileName"></param>
        private void DecompressSingleFile( string deviceFullFileName)
        {
            // Reads from whatever entry _zipInputStream is positioned on; Read returns 0 at the
            // end of that entry, so one call writes exactly one entry's bytes to a newly created
            // device file.
            int count = 0;
            using (IPhoneFile devfilestream = new IPhoneFile(_ipod.iPhoneObject, deviceFullFileName, OpenMode.WriteNew))
            {
                byte[] buffer = new byte[2048];
                while (true)
                {
                    count = 0;
                    try
                    {
                        count = _zipInputStream.Read(buffer, 0, buffer.Length);
                        if (count > 0)
                        {
                            devfilestream.Write(buffer, 0, count);
                        }
                        else
                        {
                            
                            break;
                        }
                    }
                    catch (System.IO.IOException ex)
                    {
                        VelraLixTools.SysLog.LogMessager.WriteInfo("Decompress error:" + ex.ToString());
                        // Rethrown after logging so DecompressFileToDevice stops the whole
                        // extraction instead of moving to the next entry.
                        throw;
                    }

                }
                
            }
        }

        /// <summary>
        /// 解压zip的文件结构
        /// </summary>
        private void DecompressZipedFile(string decompressFolderName)
        {
            // The first entry is read before the target folder is created; a zip with no entries
            // still leaves the folder on the device.
            ZipEntry thesEntry = _zipInputStream.GetNextEntry();
            if (!_ipod.iPhoneObject.ItemExists(decompressFolderName))
            {
                _ipod.iPhoneObject.CreateDirectory(decompressFolderName);
            }
            while (thesEntry != null)// 循环文件,和目录。
            {
                // An entry that climbs out of the folder through ".." is skipped.
                if (thesEntry.Name.Replace("\\", "/").Split('/').Contains(".."))
                {
                    thesEntry = _zipInputStream.GetNextEntry();
                    continue;
                }
                // Backslashes are replaced because GetDirectoryName can return them on Windows,
                // while device paths use "/". Example: entry "OPS/ch1.html" under "/Books/x" gives
                // folder "/Books/x/OPS" and file "/Books/x/OPS/ch1.html".
                string directoryName = System.IO.Path.GetDirectoryName(thesEntry.Name);//not include file name,it wull be empty directory.
                string deviceDirectoryName = decompressFolderName +"/"+ directoryName.Replace("\\", "/");
                if (!_ipod.iPhoneObject.ItemExists(deviceDirectoryName))
                {
                    _ipod.iPhoneObject.CreateDirectory(deviceDirectoryName);
                }
                //create file.
                string fileName = System.IO.Path.GetFileName(thesEntry.Name);
                string deviceFullFileName = deviceDirectoryName + "/" + fileName;
                // Directory entries only get their folder created above; only file entries are
                // copied.
                if (thesEntry.IsFile)
                {
                    DecompressSingleFile(deviceFullFileName);
                }
                thesEntry = _zipInputStream.GetNextEntry();
            }

        }

        /// <summary>
        /// 用以检索目录下的文件数，以便压缩、解压缩时进度评估。
        /// </summary>
        /// <param name="deviceFolderPath"></param>
        private void GetFolderFilesCount(string deviceFolderPath)
        {
            // Depth-first walk: each folder's files are added before recursing into its
            // subfolders, so the zip follows that order. Null or empty results are simply skipped.
            List<IPhoneFileInfo> fileslist = _ipod.iPhoneObject.GetItemsInDirectory(deviceFolderPath, DirectoryItems.Files);
            List<IPhoneFileInfo> folderslist = _ipod.iPhoneObject.GetItemsInDirectory(deviceFolderPath, DirectoryItems.Folders);

            if (null != fileslist && fileslist.Count > 0)
            {
                _iphoneFileList.AddRange(fileslist);
                fileslist = null;
            }
            if (null != folderslist && folderslist.Count > 0)
            {
                foreach (IPhoneFileInfo folder in folderslist)
                {
                    GetFolderFilesCount(folder.Path);
                }
            }
        }
    }
}
