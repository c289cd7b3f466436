/*
 * Reads voicemail entries from a SQLite database, taken either live from a connected device or
 * from a backup folder, and attaches each entry's audio file. GetVoicemail first calls
 * GetVoicemailDataBase, which fills _dataBasePath through the file relay route (read type 0) or
 * the backup route (any other value) and, on success, points the inherited dbPath at it.
 * GetVoicemail then opens the connection and maps each row of the voicemail table. The live route
 * extracts an archive into _relayTempPath and the backup route fills _fileRecords; the row loop
 * uses whichever matches the read type to find each .amr file. devicePod must be set before either
 * route, and BackupDevicePath before a backup read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelraLixTools.Tool;
using System.IO;
using IPhoneConnector;
using LormeMex.Parsers.Backup;
using VelraLixTools;
using System.Data.SQLite;
using LormeMex.Parsers.Information.Model;
using SysLog = VelraLixTools.SysLog;

namespace LormeMex.Parsers.Information
{
    public class VoiceMailManager : SqliteBase, LormeMex.Parsers.Information.Interface.IVoiceMail
    {
        /// <summary>
        /// Manifest records for the Voicemail files in HomeDomain, filled only by
        /// GetBackupDataBase; the backup branch of GetVoicemail searches them for each entry's
        /// .amr.
        /// </summary>
        private List<MBFileRecord> _fileRecords = null;
        private IPod _ipod = null;
        /// <summary>
        /// Backup folder whose Manifest.mbdb is read and under which files are stored by record
        /// key; its last folder name also names the temp folder used for the database copy.
        /// </summary>
        private string _backupPath = "";
        private ManifestManage _manifestManager;
        /// <summary>
        /// Location of the local database copy, set by either fetch route only when that route
        /// succeeds.
        /// </summary>
        private string _dataBasePath = "";
        /// <summary>
        /// Folder the relay archive is extracted into; live reads look for audio files under it.
        /// </summary>
        private string _relayTempPath = "";

        /// <summary>
        /// Returns an empty FileRelay folder under the session temp path and deletes any old one
        /// first. If that delete throws, for example because a file is still in use, it uses a
        /// FileRelay folder inside a new folder named by the current time to the second, so old
        /// contents are left aside.
        /// </summary>
        public string CreateFileRelayPath()
        {
            string tempPath = _ipod.Session.TempFilesPath;
            string ret = Path.Combine(tempPath, "FileRelay");
            if (Directory.Exists(ret))
            {
                try
                {
                    Directory.Delete(ret, true);
                }
                catch
                {
                    ret = Path.Combine(Path.Combine(tempPath, DateTime.Now.ToString("yyyyMMddHHmmss")), "FileRelay");
                }
            }
            // CreateDirectory also succeeds when the folder already exists, and it creates the
            // timestamp parent folder along the way.
            Directory.CreateDirectory(ret);
            return ret;
        }

        /// <summary>
        /// Copies the voicemail database out of the backup into the program temp area, so the
        /// backup file itself is never opened. Returns false at the first missing piece: the backup
        /// folder, manifest records, a .db record, the temp folder or the stored file. It also
        /// returns false if the copy fails, and sets _dataBasePath only on success.
        /// </summary>
        private bool GetBackupDataBase()
        {
            if (Directory.Exists(_backupPath))
            {
                string manifestPath = Path.Combine(_backupPath, "Manifest.mbdb");
                _manifestManager = new ManifestManage(_ipod, _backupPath, manifestPath);
                // The records are kept in the field because GetVoicemail later looks up each
                // entry's audio in them.
                this._fileRecords = _manifestManager.GetBackupFiles(@"Voicemail", @"HomeDomain");
                if (_fileRecords == null || _fileRecords.Count == 0)
                {
                    return false;
                }
                // The first record whose path ends in ".db" is taken as the voicemail database; with
                // none, Find gives an empty record with no key.
                MBFileRecord record = this._fileRecords.Find(f => f.Path.EndsWith(".db"));
                if (string.IsNullOrEmpty(record.key))
                {
                    return false;
                }
                string tempPath = this.GetVoiceMailTempPath();
                if (string.IsNullOrEmpty(tempPath))
                {
                    return false;
                }
                // Backup files are stored under their record key, not their device path, so the
                // stored file is the backup folder joined with the key.
                string filePath = Path.Combine(_backupPath, record.key);
                if (!File.Exists(filePath))
                {
                    return false;
                }
                string copyPath = Path.Combine(tempPath, "voicemail.db");
                // File.Copy without overwrite throws when the target exists, so an old copy is
                // deleted first. If the delete fails, the copy goes into a timestamp subfolder
                // instead.
                if (File.Exists(copyPath))
                {
                    try
                    {
                        File.Delete(copyPath);
                    }
                    catch (Exception)
                    {
                        string dateTempPath = Path.Combine(tempPath, DateTime.Now.ToString("yyyyMMddHHmmss"));
                        if (!Directory.Exists(dateTempPath))
                        {
                            Directory.CreateDirectory(dateTempPath);
                        }
                        copyPath = Path.Combine(dateTempPath, "voicemail.db");
                    }
                }
                try
                {
                    File.Copy(filePath, copyPath);
                    this._dataBasePath = copyPath;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Pulls the Voicemail set from the connected device as an archive through the file relay
        /// service, extracts it into a fresh relay folder and points _dataBasePath at the
        /// voicemail.db inside. Returns false if the device object is missing, the service can't be
        /// created, the transfer fails or extraction fails. The archive is deleted afterwards in
        /// every outcome.
        /// </summary>
        private bool GetDeviceDataBaseFileRelay()
        {
            IPhone phoneObj = _ipod.iPhoneObject;
            if (phoneObj == null)
            {
                return false;
            }
            // GetVoicemail also reads _relayTempPath to find each entry's .amr in the extracted
            // tree, so it must be set here before that loop runs.
            this._relayTempPath = this.CreateFileRelayPath();
            string zipPath = Path.Combine(this._relayTempPath, "VoiceMail.zip");
            FileRelayService relayObj = phoneObj.CreateFileRelay();
            // Service creation is retried once before the method gives up.
            if(relayObj == null)
            {
                relayObj = phoneObj.CreateFileRelay();
            }
            if (relayObj == null)
            {
                SysLog.LogMessager.WriteInfo(@"Create File Relay Service Is Error.");
                return false;
            }
            bool bRes = relayObj.GetFiles("Voicemail", zipPath);
            // The service is stopped right after the transfer and before the result is checked, so
            // it stops on success and on failure alike.
            relayObj.StopFileRelayService();
            if (bRes)
            {
                if (File.Exists(zipPath))
                {
                    if (Com7zHelpers.getInstence().DeCompress(zipPath, this._relayTempPath, 2))
                    {
                        // The database path is set without checking that the file was actually in
                        // the archive.
                        this._dataBasePath = Path.Combine(this._relayTempPath,@"var\mobile\Library\Voicemail\voicemail.db");
                        bRes = true;
                    }
                    else
                    {
                        bRes = false;
                    }
                }
                else
                {
                    bRes = false;
                    SysLog.LogMessager.WriteInfo(@"UserDataBase.cpio.gz File Not Exist.");
                }
            }
            else
            {
                bRes = false;
                SysLog.LogMessager.WriteInfo(@"FileRelayService GetFiles Error.");
            }
            if (File.Exists(zipPath))
            {
                try
                {
                    File.Delete(zipPath);
                }
                catch
                {
                    SysLog.LogMessager.WriteInfo(@"Delete Cache File Error.");
                }
            }
            return bRes;
        }

        /// <summary>
        /// 读取语音邮件信息
        /// </summary>
        /// <param name="ReadType">读取类型(0:实时;1:备份)</param>
        /// <returns>语音邮件信息列表</returns>
        public List<VoiceMail> GetVoicemail(int ReadType)
        {
            List<VoiceMail> ret = null;
            // No result comes back from this call; if the fetch failed, dbPath keeps whatever
            // value it had before.
            this.GetVoicemailDataBase(ReadType);
            if (this.OpenDBCon())
            {
                ret = new List<VoiceMail>();
                string cmdText = @"select * from voicemail";
                using (SQLiteCommand command = new SQLiteCommand(cmdText, this.dbConnection))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Predicate < MBFileRecord > pre = null;
                        VoiceMail model = new VoiceMail
                        {
                            Sender = reader["sender"] == null ? "" : reader["sender"].ToString(),
                            RemoteUid = reader["remote_uid"] == null ? "" : reader["remote_uid"].ToString(),
                            Flags = reader["flags"] == null ? "" : reader["flags"].ToString(),
                            Token = reader["token"] == null ? "" : reader["token"].ToString(),
                        };
                        if (reader["callback_num"] != null && !string.IsNullOrEmpty(reader["callback_num"].ToString()))
                        {
                            model.CallbackNum = reader["callback_num"].ToString();
                        }
                        if (reader["date"] != null && !string.IsNullOrEmpty(reader["date"].ToString()))
                        {
                            model.Date = Convert.ToDouble(reader["date"]);
                        }
                        if (reader["duration"] != null && !string.IsNullOrEmpty(reader["duration"].ToString()))
                        {
                            model.Duration = Convert.ToDouble(reader["duration"]);
                        }
                        if (reader["trashed_date"] != null && !string.IsNullOrEmpty(reader["trashed_date"].ToString()))
                        {
                            model.TrashedDate = Convert.ToDouble(reader["trashed_date"]);
                        }
                        if (reader["expiration"] != null && !string.IsNullOrEmpty(reader["expiration"].ToString()))
                        {
                            model.Expiration = Convert.ToDouble(reader["expiration"]);
                        }
                        // With RemoteUid 17, a live read checks
                        // var\mobile\Library\Voicemail\17.amr under _relayTempPath. Any other read
                        // type takes the first manifest record whose path ends in 17.amr.
                        if (ReadType == 0)
                        {
                            string amrPath = string.Format(@"var\mobile\Library\Voicemail\{0}.amr", model.RemoteUid);
                            amrPath = Path.Combine(this._relayTempPath, amrPath);
                            if (File.Exists(amrPath))
                            {
                                FileInfo info = new FileInfo(amrPath);
                                model.FilePath = amrPath;
                                model.FileSize = info.Length;
                            }
                        }
                        else
                        {
                            if (this._fileRecords != null && this._fileRecords.Count > 0)
                            {
                                if (pre == null)
                                {
                                    // The predicate captures this row's model, and pre is declared
                                    // inside the loop, so each row matches against its own
                                    // RemoteUid.
                                    pre = f => { return f.Path.EndsWith(model.RemoteUid + ".amr"); };
                                }
                                MBFileRecord record = this._fileRecords.Find(pre);
                                if (!string.IsNullOrEmpty(record.key))
                                {
                                    string fielPath = Path.Combine(this._backupPath, record.key);
                                    if (File.Exists(fielPath))
                                    {
                                        FileInfo info = new FileInfo(fielPath);
                                        model.FilePath = fielPath;
                                        model.FileSize = info.Length;
                                    }
                                }
                            }
                        }
                        // An entry is added even when no audio was found; FilePath and FileSize
                        // then stay unset.
                        ret.Add(model);
                    }
                }
                this.CloseDBCon();
            }
            return ret;
        }

        /// <summary>
        /// 获取语音邮件数据库
        /// </summary>
        /// <param name="ReadType">读取类型(0:实时;1:备份)</param>
        private void GetVoicemailDataBase(int ReadType)
        {
            if (ReadType == 0)
            {
                if (this.GetDeviceDataBaseFileRelay())
                {
                    this.dbPath = this._dataBasePath;
                }
            }
            else
            {
                if (this.GetBackupDataBase())
                {
                    this.dbPath = this._dataBasePath;
                }
            }
        }

        /// <summary>
        /// Builds a VoiceMail folder in the program temp area keyed by the backup folder's last
        /// name, creating the folder if needed. Returns an empty string when building the path
        /// throws.
        /// </summary>
        private string GetVoiceMailTempPath()
        {
            string VoiceMailPath = "";
            try
            {
                VoiceMailPath = System.IO.Path.Combine(CommonTools. GetProgramTempPath(Path.GetFileName(this._backupPath)), "VoiceMail");
            }
            catch
            {
                VoiceMailPath = "";
            }
            if(string.IsNullOrEmpty(VoiceMailPath))
            {
                return "";
            }
            if (!Directory.Exists(VoiceMailPath))
            {
                Directory.CreateDirectory(VoiceMailPath);
            }
            return VoiceMailPath;
        }

        public string BackupDevicePath
        {
            get
            {
                return this._backupPath;
            }
            set
            {
                this._backupPath = value;
            }
        }

        /// <summary>
        /// Both fetch routes use this value, and the live route and CreateFileRelayPath dereference
        /// it, so it must be set before GetVoicemail is called.
        /// </summary>
        public IPod devicePod
        {
            get
            {
                return this._ipod;
            }
            set
            {
                this._ipod = value;
            }
        }
    }
}
