/*
 * Copies the voice-recording SQLite database from a connected device into the session temp folder,
 * reads its ZRECORDING rows into RecordingEntry objects, and deletes chosen recordings from both
 * the database and the device. CheckRecordingDB must run first: it fills _fileList from the
 * device's /Recordings listing and sets DestinationPath to the local database copy. Every later
 * read or delete works on that local path. DeleteRecording removes rows inside a sync session,
 * sends the -shm and -wal files back, then updates Z_PRIMARYKEY and removes each recording's files
 * from the device.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using IPhoneConnector;
using VelraLixTools.SysLog;

namespace LormeMex.Parsers.Recordings
{
    public class RecordingFile
    {
        /// <summary>
        /// 从设备拷贝的Recording文件列表
        /// </summary>
        private List<IPhoneFileInfo> _fileList;
        /// <summary>
        /// Recording数据库是否存在
        /// </summary>
        public bool CheckRecordingDB()
        {
            // Returns false without touching the device when the IPod supplied no IPhone object.
            bool isParent;
            if (_iphone == null)
            {
                isParent = false;
            }
            else
            {
                if (_iphone.ItemExists(_recordingPath))
                {
                    // Reached only when /Recordings exists on the device; the copy also fills
                    // _fileList and DestinationPath, which GetRecordingFile and DeleteRecording
                    // rely on.
                    isParent = CopyRecordingsDataBase();
                }
                else
                {
                    isParent = false;
                }
            }
            return isParent;
        }
        /// <summary>
        /// 从设备拷贝Recordings数据库文件到本地
        /// </summary>
        /// <returns></returns>
        private bool CopyRecordingsDataBase()
        {
            // The whole listing is kept in _fileList so that RecordSize can later look up .m4a
            // sizes without asking the device again.
            _fileList = _iphone.GetItemsInDirectory(_recordingPath, DirectoryItems.All);
            if (_fileList != null && _fileList.Count > 0)
            {
                foreach (IPhoneFileInfo file in _fileList)
                {
                    // Every name ending in .db is copied, and DestinationPath ends up pointing at
                    // the last one in listing order; the -shm and -wal files are matched by exact
                    // name and their local paths are not stored.
                    if (file.Name.EndsWith(".db"))
                    {
                        DestinationPath = System.IO.Path.Combine(_ipod.Session.TempFilesPath, file.Name);
                        // A leftover local copy is deleted first; if that deletion throws,
                        // DeleteFileAndCreateFolder returns a path inside a new timestamped folder
                        // so the copy still has a target.
                        if (File.Exists(DestinationPath))
                        {
                            DestinationPath = DeleteFileAndCreateFolder(DestinationPath, file.Name);
                        }
                        _iphone.CopyFileFromDevice(file.Path, DestinationPath);
                    }
                    else if ("Recordings.db-shm".Equals(file.Name))
                    {
                        string DestinationPath2 = System.IO.Path.Combine(_ipod.Session.TempFilesPath, file.Name);
                        if (File.Exists(DestinationPath2))
                        {
                            DestinationPath2 = DeleteFileAndCreateFolder(DestinationPath2, file.Name);
                        }
                        _iphone.CopyFileFromDevice(file.Path, DestinationPath2);
                    }
                    else if ("Recordings.db-wal".Equals(file.Name))
                    {
                        string DestinationPath3 = System.IO.Path.Combine(_ipod.Session.TempFilesPath, file.Name);
                        if (File.Exists(DestinationPath3))
                        {
                            DestinationPath3 = DeleteFileAndCreateFolder(DestinationPath3, file.Name);
                        }
                        _iphone.CopyFileFromDevice(file.Path, DestinationPath3);
                    }
                }
            }
            // Success is judged only by whether DestinationPath holds a path, not by checking the
            // copied files.
            if (string.IsNullOrEmpty(DestinationPath))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 生成where条件
        /// </summary>
        /// <param name="Dic_Z_PK"></param>
        /// <returns></returns>
        private string CreateDeleteWhereSql(Dictionary<int, string> Dic_Z_PK)
        {
            // Joins the dictionary keys into a comma list for an SQL IN clause, for example keys 3
            // and 7 give "3,7"; null or empty input gives an empty string.
            string whereSql = "";
            if (Dic_Z_PK != null && Dic_Z_PK.Count > 0)
            {
                foreach (KeyValuePair<int, string> item in Dic_Z_PK)
                {
                    whereSql += item.Key + ",";
                }
                // The loop always leaves exactly one trailing comma, and this removes that last
                // character.
                int lastIndex = whereSql.LastIndexOf(",");
                if (lastIndex == (whereSql.Length - 1))
                {
                    whereSql = whereSql.Remove(lastIndex, 1);
                }
            }

            return whereSql;
        }
        /// <summary>
        /// 删除本地文件及手机上文件
        /// </summary>
        /// <param name="dic_z_pk"></param>
        private void DeleteFile(Dictionary<int, string> Dic_Z_PK)
        {
            // Each value is treated as a device path to an .m4a file; the sibling .waveform and
            // .composition items are derived by text replacement, so X:Recordings/a.m4a also
            // removes X:Recordings/a.waveform and X:Recordings/a.composition.
            if (Dic_Z_PK != null && Dic_Z_PK.Count > 0)
            {
                foreach (KeyValuePair<int, string> item in Dic_Z_PK)
                {
                    if (_ipod.FileSystem.FileExists(item.Value))
                    {
                        _ipod.FileSystem.DeleteFile(item.Value);
                    }
                    // Replace swaps every ".m4a" in the string, not only the extension at the end.
                    string waveFormPath = item.Value.Replace(".m4a", ".waveform");
                    if (_ipod.FileSystem.FileExists(waveFormPath))
                    {
                        _ipod.FileSystem.DeleteFile(waveFormPath);
                    }
                    string CompositionPath = item.Value.Replace(".m4a", ".composition");
                    // The composition item is removed through DeleteItem with no existence check,
                    // unlike the two files above.
                    _ipod.FileSystem.DeleteItem(CompositionPath);
                }
            }
        }
        /// <summary>
        /// 删除文件并重新组织路径
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string DeleteFileAndCreateFolder(string filePath, string fileName)
        {
            string outPath;
            // Deleting the old file lets the same name be reused; any exception falls back to a
            // folder named by the current time to the second, so calls within the same second
            // share one folder.
            try
            {
                File.Delete(filePath);
                outPath = filePath;
            }
            catch
            {
                string TempPath = _ipod.Session.TempFilesPath;
                string folderPath = Path.Combine(TempPath, DateTime.Now.ToString("yyyyMMddHHmmss"));
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                outPath = Path.Combine(folderPath, fileName);
            }
            return outPath;
        }
        /// <summary>
        /// Recording文件删除
        /// </summary>
        /// <param name="Dic_Z_PK"></param>
        /// <returns></returns>
        public int DeleteRecording(IPhone iPhone, Dictionary<int, string> Dic_Z_PK)
        {
            int recordingDeleteCount = 0;
            // Nothing is deleted and 0 is returned unless CheckRecordingDB has already placed a
            // local database copy.
            if (!string.IsNullOrEmpty(DestinationPath) && File.Exists(DestinationPath))
            {
                //开启同步
                _ipod.StartSync();
                // StartSync is paired with EndSync in the finally block, so the sync session is
                // closed even when the SQL or a file copy throws.
                try
                {
                //生成SQL条件
                string deleteWhereSql = CreateDeleteWhereSql(Dic_Z_PK);
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DestinationPath + ";Version=3;"))
                {
                    conn.Open();
                    // The IN list is built only from integer keys, so it holds numbers and commas
                    // only; ExecuteNonQuery returns the rows actually removed, which can be fewer
                    // than the keys passed.
                    using (SQLiteCommand cmd = new SQLiteCommand("delete from ZRECORDING where Z_PK in (" + deleteWhereSql + ")", conn))
                    {
                        recordingDeleteCount = cmd.ExecuteNonQuery();
                    }
                    var ipodDBPath = _ipod.FileSystem.DriveLetter + "Recordings/Recordings.db";
                    // The -shm and -wal files are copied under new names while the connection is
                    // still open, then those copies are sent to the device. A "1" file from an
                    // earlier run is overwritten, and only the log files are sent
                    // back, not Recordings.db itself.
                    if (File.Exists(Path.Combine(_ipod.Session.TempFilesPath, "Recordings.db-shm")))
                    {
                        File.Copy(Path.Combine(_ipod.Session.TempFilesPath, "Recordings.db-shm"), Path.Combine(_ipod.Session.TempFilesPath, "Recordings.db-shm1"), true);
                        _ipod.FileSystem.CopyFileToDevice(Path.Combine(_ipod.Session.TempFilesPath, "Recordings.db-shm1"), _ipod.FileSystem.DriveLetter + "Recordings/Recordings.db-shm");
                    }
                    if (File.Exists(Path.Combine(_ipod.Session.TempFilesPath, "Recordings.db-wal")))
                    {
                        File.Copy(Path.Combine(_ipod.Session.TempFilesPath, "Recordings.db-wal"), Path.Combine(_ipod.Session.TempFilesPath, "Recordings.db-wal1"), true);
                        _ipod.FileSystem.CopyFileToDevice(Path.Combine(_ipod.Session.TempFilesPath, "Recordings.db-wal1"), _ipod.FileSystem.DriveLetter + "Recordings/Recordings.db-wal");
                    }
                    conn.Close();
                    // Removing the temporary copies is best effort; a failure here is ignored and
                    // does not change the returned count.
                    try
                    {
                        File.Delete(Path.Combine(_ipod.Session.TempFilesPath, "Recordings.db-shm1"));
                        File.Delete(Path.Combine(_ipod.Session.TempFilesPath, "Recordings.db-wal1"));
                    }
                    catch (Exception)
                    {
                    }
                    // The max-key update and the device file removal run only when at least one
                    // row was deleted, so a key list that matched nothing leaves device files
                    // untouched.
                    if (recordingDeleteCount > 0)
                    {
                        //更改primarykey中的Max_Z_PK
                        QueryMax_Z_PK();
                        DeleteFile(Dic_Z_PK);
                    }
                }
                }
                finally
                {
                //关闭同步
                _ipod.EndSync();
                }
            }
            // Returns the number of database rows deleted, or 0 when no local copy existed.
            return recordingDeleteCount;
        }
        private string FormatPath(string Path)
        {
            // Only the part from the last slash onward is kept and rebased under Recordings, e.g.
            // /a/b/Recordings/x.m4a becomes /x.m4a, then /Recordings/x.m4a, then DriveLetter plus
            // Recordings/x.m4a.
            if (string.IsNullOrEmpty(Path))
            {
                return "";
            }
            // A path with no slash gives index -1 and makes Substring throw; inside ReadRecording
            // that is caught, logged, and ends the read.
            int index = Path.LastIndexOf("/");
            StringBuilder sb = new StringBuilder();
            sb.Append("/Recordings");
            sb.Append(Path.Substring(index, Path.Length - index));
            Path = sb.ToString();
            // The leading slash is removed so that the result joins directly onto DriveLetter.
            if (Path.StartsWith("/"))
            {
                Path = Path.Remove(0, 1);
            }
            Path = _ipod.FileSystem.DriveLetter + Path;
            return Path;
        }
        /// <summary>
        /// 转换录音时间
        /// </summary>
        /// <param name="RecordLength"></param>
        /// <returns></returns>
        private string FormatTime(object RecordLength)
        {
            if (RecordLength == DBNull.Value)
            {
                return "0:00";
            }
            double time = Convert.ToDouble(RecordLength);
            if (time == -1)
            {
                return "0:00";
            }
            else if (time < 10)
            {
                return string.Format("0:0{0}", Math.Floor(time));
            }
            else if (time > 9 && time < 60)
            {
                return string.Format("0:{0}", Math.Floor(time));
            }
            else
            {
                double second = Math.Round(time / 60, 2);
                return second.ToString();
            }
        }
        /// <summary>
        /// 转换录音时间戳
        /// </summary>
        /// <param name="Date"></param>
        /// <returns></returns>
        public string GetDate(decimal date)
        {
            string Date = "";
            // A zero timestamp yields an empty string rather than a date; any other value is
            // converted by the helper and formatted as yyyy-MM-dd HH:mm:ss.
            if (date != 0)
            {
                DateTime finalDate = Helpers.GetDateTimeFromTimeStamp2001((double)date);
                Date = finalDate.ToString("yyyy-MM-dd HH:mm:ss");
            }
            return Date;
        }
        /// <summary>
        /// 获取Recording实体集合
        /// </summary>
        /// <param name="isReadDate">是否修改时间戳</param>
        /// <returns></returns>
        public List<RecordingEntry> GetRecordingFile(bool isReadDate)
        {
            // With isReadDate false the result is null, not an empty list, so callers must check
            // for null.
            List<RecordingEntry> recordingList = null;
            if (isReadDate)
            {
                // Before CheckRecordingDB runs, DestinationPath is empty, the file check in
                // ReadRecording fails and an empty list comes back.
                recordingList = ReadRecording(DestinationPath, _fileList);
                if (recordingList != null && recordingList.Count > 0)
                {
                    // Only the first entry carries the local database path, as ExportPath.
                    recordingList[0].ExportPath = DestinationPath;
                }
            }
            return recordingList;
        }

        /// <summary>
        /// 获取录音文件名称
        /// </summary>
        /// <param name="Path">路径</param>
        /// <param name="Zcustomlabel">Zcustomlabels</param>
        /// <returns></returns>
        private string GetRecordName(string Path, string Zcustomlabel)
        {
            // A non-empty custom label wins; otherwise the name is the file name with its last
            // extension dropped, e.g. DriveLetter plus Recordings/a.b.m4a gives a.b.
            if (!string.IsNullOrEmpty(Zcustomlabel))
            {
                return Zcustomlabel;
            }
            string fileName = Path.Replace(_ipod.FileSystem.DriveLetter + "Recordings/", "");
            if (fileName.Contains("."))
            {
                fileName = fileName.Substring(0, fileName.LastIndexOf("."));
            }
            return fileName;
        }
        /// <summary>
        /// 查询Z_PK最大值
        /// </summary>
        /// <returns></returns>
        private int QueryMax_Z_PK()
        {
            // Writes the highest remaining Z_PK into Z_MAX of the Z_PRIMARYKEY row with the
            // smallest Z_ENT, using the local copy after the delete connection has closed.
            int intRow = 0;
            int Z_PK = 0;
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DestinationPath + ";Version=3;"))
            {
                conn.Open();
                object objZ_PK = null;
                using (SQLiteCommand cmd = new SQLiteCommand("select Max(Z_PK) from ZRECORDING", conn))
                {
                    objZ_PK = cmd.ExecuteScalar();
                }
                // An empty ZRECORDING table makes MAX return DBNull, so Z_MAX is set to 0.
                if (objZ_PK != DBNull.Value)
                {
                    Z_PK = Convert.ToInt32(objZ_PK);
                }
                using (SQLiteCommand cmd = new SQLiteCommand("UPDATE Z_PRIMARYKEY SET Z_MAX =" + Z_PK + " WHERE Z_ENT =(SELECT MIN(Z_ENT) FROM Z_PRIMARYKEY)", conn))
                {
                    intRow = cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
            // Returns the number of Z_PRIMARYKEY rows the update changed.
            return intRow;
        }

        /// <summary>
        /// 读取Recording数据库
        /// </summary>
        /// <param name="DestinationPath"></param>
        /// <param name="FileList"></param>
        /// <returns></returns>
        private List<RecordingEntry> ReadRecording(string DestinationPath, List<IPhoneFileInfo> FileList)
        {
            // A missing database file gives an empty list, never null.
            List<RecordingEntry> RecordList = new List<RecordingEntry>();
            if (File.Exists(DestinationPath))
            {
                try
                {
                    using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DestinationPath + ";Version=3;"))
                    {
                        conn.Open();
                        // Rows come back in Z_PK order, so the entry that GetRecordingFile tags
                        // with ExportPath is the one with the lowest key.
                        using (SQLiteCommand cmd = new SQLiteCommand("select Z_PK,ZITUNESPERSISTENTID,ZCUSTOMLABEL,ZPATH,ZDURATION,ZDATE from ZRECORDING order by Z_PK", conn))
                        {
                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    RecordingEntry entry = new RecordingEntry()
                                    {
                                        Z_PK = ((reader["Z_PK"] == DBNull.Value) ? (0) : (Convert.ToInt32(reader["Z_PK"]))),
                                    };
                                    string Name = (reader["ZCUSTOMLABEL"] == DBNull.Value) ? ("") : (reader["ZCUSTOMLABEL"].ToString());
                                    entry.Path = ((reader["ZPATH"] == DBNull.Value) ? ("") : (FormatPath(reader["ZPATH"].ToString())));
                                    // The unboxing cast needs the column value to be a 64-bit
                                    // integer; any other stored type throws and ends the read.
                                    entry.Pid = ((reader["ZITUNESPERSISTENTID"] == DBNull.Value) ? (0) : ((long)reader["ZITUNESPERSISTENTID"]));
                                    decimal time = reader.GetDecimal(reader.GetOrdinal("ZDATE"));
                                    // ZDATE is read with GetDecimal and no DBNull check, so a null
                                    // date throws and the catch below ends the read.
                                    entry.Recorded = reader.GetDecimal(reader.GetOrdinal("ZDATE"));
                                    entry.Timelength = ((reader["ZDURATION"] == DBNull.Value) ? (0) : (Convert.ToDouble(reader["ZDURATION"])));
                                    entry.Name = GetRecordName(entry.Path, Name);
                                    // The size comes from the device directory listing, not from
                                    // the database.
                                    entry.Sizelength = RecordSize(entry.Path, FileList);
                                    RecordList.Add(entry);
                                }
                            }
                        }
                        conn.Close();
                    }
                }
                catch (SQLiteException errsql)
                {
                    LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}",errsql.StackTrace,errsql.Message),LogMessager.LogMessageType.Error);
                }
                catch (Exception errlib)
                {
                    LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", errlib.StackTrace, errlib.Message), LogMessager.LogMessageType.Error);
                }
            }
            return RecordList;
        }

        /// <summary>
        /// 获取某一录音文件的大小
        /// </summary>
        /// <param name="Path">录音文件所在路径</param>
        /// <param name="FileList">录音文件集合</param>
        /// <returns></returns>
        private long RecordSize(string Path, List<IPhoneFileInfo> FileList)
        {
            // Strips the drive letter and Recordings/ prefix and matches the bare name, such as
            // a.m4a, against listing entries whose names contain .m4a; no match, an empty path or
            // a missing listing gives 0.
            if (!string.IsNullOrEmpty(Path) && FileList != null && FileList.Count > 0)
            {
                string correntPath = Path.Replace(_ipod.FileSystem.DriveLetter + "Recordings/", "");
                foreach (IPhoneFileInfo phone in FileList.Where(p => p.Name.Contains(".m4a")))
                {
                    if (correntPath == phone.Name)
                    {
                        return phone.Size;
                    }
                }
            }
            return 0;
        }

        #region private members
        /// <summary>
        /// Recording数据库所在文件路径
        /// </summary>
        private string _recordingPath = "/Recordings";
        /// <summary>
        /// 数据库拷贝到本地的路径
        /// </summary>
        private string DestinationPath = "";
        /// <summary>
        /// 录音文件路径
        /// </summary>
        private string RecordingPath = "";
        /// <summary>
        /// IPhone对象
        /// </summary>
        private IPhone _iphone;
        /// <summary>
        /// Ipod对象
        /// </summary>
        private IPod _ipod;
        #endregion

        #region Constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ipod"></param>
        public RecordingFile(IPod ipod)
        {
            // The IPhone object is taken once here; if it is null, CheckRecordingDB reports that
            // no database exists.
            _ipod = ipod;
            _iphone = _ipod.iPhoneObject;
        }
        #endregion
    }
}
