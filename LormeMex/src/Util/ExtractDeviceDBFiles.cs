/*
 * Copies one kind of SQLite database from a connected device into a local temp folder and reports
 * where the copy landed. The constructor builds the folder `<session temp>/DataBase/<serial>`.
 * StartExtract then asks GetDBFilePath for the device paths of the main file and its -shm and -wal
 * companions. It checks that the main file exists and, if so, has CopyFilesToTempFolder fill in
 * the local path for each device path. For the MediaLibrary type, the result is also recorded in
 * static flags shared by every instance and written to the device's MediaDBPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LormeMex;
using System.IO;
using System.Data.SQLite;
using LormeMex.Util;
using VelraLixTools.SysLog;

namespace LormeMex.Util
{
    /// <summary>
    /// 提取连接设备中的DB文数据文件
    /// </summary>
    public class ExtractDeviceDBFiles
    {
        /// <summary>
        /// 用于设备是否已经连接IPOD是否有MediaLibrary.sqlitedb
        /// </summary>
        public static Dictionary<string, bool> IsDeviceMediaLibraryExist
        {
            get { return _isDeviceMediaLibraryExist; }
            set { _isDeviceMediaLibraryExist = value; }
        }
        /// <summary>
        /// 是否有MediaLibrary.sqlitedb
        /// </summary>
        public static bool IsMediaLibraryExist {
            get { return _isMediaLibraryExist; }
            set { _isMediaLibraryExist = value; }
        }
        /// <summary>
        /// Maps each device serial number to whether its MediaLibrary database was found. The
        /// dictionary is static, so results from every instance and device accumulate here, while
        /// the bool below only reflects the most recent MediaLibrary check.
        /// </summary>
        private static Dictionary<string, bool> _isDeviceMediaLibraryExist = new Dictionary<string, bool>();
        //是否有MediaLibrary.sqlitedb
        private static bool _isMediaLibraryExist = true;

        private string _deviceName = "";
        private ExtractType _extractType = ExtractType.MediaLibrary;
        private string _tempFolder = "";
        private IPod _ipod;
        /// <summary>
        /// Keys are device-side paths. Values start empty and are replaced with local target paths
        /// once CopyFilesToTempFolder finds a usable folder.
        /// </summary>
        private Dictionary<string, string> DBPaths = new Dictionary<string, string>();
        public ExtractDeviceDBFiles(IPod ipod, ExtractType extractType)
		{
			_ipod = ipod;
			_extractType = extractType;
			// The folder is created during construction, so the device, its Session and its
			// DeviceInfo must already be available.
			CreateLocalTempFolder();
		}

        private bool CheckDeviceDBFile(string Path)
		{
            LogMessager.WriteInfo("Check " + _extractType + "DataBase is exist!");
			bool containsFile = _ipod.FileSystem.FileExists(Path);
			return containsFile;
		}

        /// <summary>
        /// Deletes any stale local copies first and copies only if every delete succeeds. Otherwise
        /// it retries the whole set inside a newly named subfolder, nesting deeper on each failure.
        /// </summary>
        private void CopyFilesToTempFolder(string folderPath)
		{
			bool inCopyFolder = true;
            Dictionary<string, string> newDBPaths = new Dictionary<string, string>();
            foreach (var item in DBPaths)//判断目录是否可以操作
            {
                string fileName = Path.GetFileName(item.Key);//源文件名称
                string targetPath = Path.Combine(folderPath, fileName);
                // A false result means an existing local file could not be removed. The loop stops
                // and the partial newDBPaths is discarded.
                inCopyFolder = DeleteTempFile(targetPath);
                if (inCopyFolder == false)
                {
                    break;
                }

                if (DBPaths.ContainsKey(item.Key))
                {
                    newDBPaths.Add(item.Key, targetPath);
                }
            }

			if (inCopyFolder == true)
			{
                // Keys stay the device paths, so the copy loop below reads from the device and
                // writes to the chosen local folder.
                DBPaths = newDBPaths;
				try
				{
                    foreach (var item in DBPaths)
                    {
                        // Companion files that are absent on the device are skipped. Their local
                        // path still remains as a value.
                        if (_ipod.FileSystem.FileExists(item.Key))
                        {
                            _ipod.FileSystem.CopyFileFromDevice(item.Key, item.Value);
                        }
                    }

				}
				catch(IOException)
				{
					// Only IOException is caught. Any file after the failing one is not copied,
					// and other exception types propagate to the caller.
					LogMessager.WriteInfo("copy mediaLibrary to temp folder fail");
				}
			}
			else
			{
				string subFolderPath = "";
				// The retry uses the original DBPaths keys, because DBPaths was not replaced on
				// this branch.
				string childFolder = this.GetChildeFolder(folderPath).ToString();
				subFolderPath = Path.Combine(folderPath, childFolder);
				if (!Directory.Exists(subFolderPath))
				{
					Directory.CreateDirectory(subFolderPath);
				}
				CopyFilesToTempFolder(subFolderPath);
			}
		}
		private void CreateLocalTempFolder()
		{
			// Gives one folder per device serial number, so different devices do not overwrite
			// each other's copies.
			_tempFolder = _ipod.Session.TempFilesPath;
            _tempFolder = Path.Combine(_tempFolder, "DataBase");
            _tempFolder = Path.Combine(_tempFolder, _ipod.DeviceInfo.SerialNumber);
			bool isExist = Directory.Exists(_tempFolder);
			if (!isExist)
			{
				Directory.CreateDirectory(_tempFolder);
			}
		}
		private bool DeleteTempFile(string path)
		{
			// Returns true when the file is absent or was deleted, and false if File.Delete throws
			// for any reason, such as the file being in use.
			bool isSuccess = true;
			bool isExist = File.Exists(path);
			if (isExist == false)
			{
				return isSuccess;
			}
			try
			{
				File.Delete(path);
				isSuccess = true;
			}
			catch(Exception)
			{
				isSuccess = false;
			}
			return isSuccess;
		}

		/// <summary>
		/// 获取子文件夹最大名称+1
		/// </summary>
		/// <param name="folderPath"></param>
		/// <returns></returns>
        private long GetChildeFolder(string folderPath)
		{
            // Returns 1 when there are no subdirectories. Otherwise it parses the string-maximum
            // entry from Directory.GetDirectories as a long and adds one, falling back to the
            // current local time as a 14-digit yyyyMMddHHmmss number when parsing throws.
            string[] folders = Directory.GetDirectories(folderPath);
            bool canGet = false;
            if (folders != null && folders.Count() != 0)
            {
                canGet = true;
            }
            if (canGet == false)
			{
                return 1;
			}
            string maxChildFolderName = folders.Max();
            long childFolderName = 0;
			try
			{
                childFolderName = long.Parse(maxChildFolderName) + 1;
			}
			catch(Exception)
			{
				DateTime currentTime = DateTime.Now;
                childFolderName = long.Parse(currentTime.ToString("yyyyMMddHHmmss"));
			}
            return childFolderName;
		}

        /// <summary>
        /// 根据类型获取文件夹名称
        /// </summary>
        public void GetDBFilePath()
        {
            // Rebuilding resets every value to empty, discarding any local paths from an earlier
            // run.
            if (DBPaths.Count > 0)
            {
                DBPaths.Clear();
            }
            switch (_extractType)
            {
                // No paths are added for this type, so StartExtract finds DBPaths empty and leaves
                // NativeDbPath and MediaDBPath unchanged.
                case ExtractType.iTunesCDB:
                    break;
                case ExtractType.MediaLibrary:
                    // The main database is added first because StartExtract checks only the first
                    // key and reports only the first value.
                    DBPaths.Add("/iTunes_Control/iTunes/MediaLibrary.sqlitedb", "");
                    DBPaths.Add("/iTunes_Control/iTunes/MediaLibrary.sqlitedb-shm", "");
                    DBPaths.Add("/iTunes_Control/iTunes/MediaLibrary.sqlitedb-wal", "");
                    break;
                case ExtractType.PhotoData:
                    DBPaths.Add("/PhotoData/Photos.sqlite", "");
                    DBPaths.Add("/PhotoData/Photos.sqlite-shm", "");
                    DBPaths.Add("/PhotoData/Photos.sqlite-wal", "");
                    break;
                case ExtractType.Books:
                    DBPaths.Add("/Books/Photos.sqlite", "");
                    DBPaths.Add("/Books/Photos.sqlite-shm", "");
                    DBPaths.Add("/Books/Photos.sqlite-wal", "");
                    break;
                default:
                    break;
            }
        }
        
        public void StartExtract()
        {
            if (_ipod == null)
            {
                _ipod.MediaDBPath = null;
                return;
            }
            GetDBFilePath();
            if (DBPaths != null && DBPaths.Count > 0)
            {
                _deviceName = _ipod.DeviceInfo.DeviceName;
                string first = DBPaths.Keys.ToList().First();
                // When the main file is missing, only the MediaLibrary flags are updated. Nothing
                // is copied, and NativeDbPath keeps whatever value it already had.
                if (CheckDeviceDBFile(first) == false)
                {
                    if (_extractType == ExtractType.MediaLibrary)
                    {
                        LogMessager.WriteInfo("Device Name:" + _deviceName + ", MediaLibrary.sqlitedb not exist");
                        IsMediaLibraryExist = false;
                        if (!IsDeviceMediaLibraryExist.ContainsKey(_ipod.DeviceInfo.SerialNumber))
                        {
                            IsDeviceMediaLibraryExist.Add(_ipod.DeviceInfo.SerialNumber, false);
                        }
                        else
                        {
                            IsDeviceMediaLibraryExist[_ipod.DeviceInfo.SerialNumber] = false;
                        }
                    }
                }
                else
                {
                    if (_extractType == ExtractType.MediaLibrary)
                    {
                        IsMediaLibraryExist = true;
                        if (!IsDeviceMediaLibraryExist.ContainsKey(_ipod.DeviceInfo.SerialNumber))
                        {
                            IsDeviceMediaLibraryExist.Add(_ipod.DeviceInfo.SerialNumber, true);
                        }
                        else
                        {
                            IsDeviceMediaLibraryExist[_ipod.DeviceInfo.SerialNumber] = true;
                        }
                    }
                    // After this call each value holds the local target path, whether or not that
                    // file was actually copied.
                    CopyFilesToTempFolder(_tempFolder);
                    if (DBPaths.Values != null)
                    {
                        List<string> filePath = DBPaths.Values.ToList();
                        if (filePath != null && filePath.Count > 0)
                        {
                            NativeDbPath = filePath.First();//数据库重名替换本地数据
                            FileInfo fileInfo = new FileInfo(NativeDbPath);
                            // An empty string signals that no usable local database exists, either
                            // because it was never copied or because the copy is zero bytes long.
                            if (!fileInfo.Exists || fileInfo.Length == 0)//如果数据库文件不存，或为空，则返回null，用于定制程序判断是否生成数据库文件。
                            {
                                NativeDbPath = "";
                            }
                        }
                    }

                    if (_extractType == ExtractType.MediaLibrary)
                    {
                        // Only the MediaLibrary type publishes its result on the device object.
                        // Other types expose it solely through NativeDbPath.
                        _ipod.MediaDBPath = NativeDbPath;
                    }
                }
            }
        }

        /// <summary>
        /// 本地临时数据库文件路径
        /// </summary>
        public string NativeDbPath { get; set; }
    }
}
