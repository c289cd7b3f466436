/*
 * Reads SMS and iMessage conversations from an iOS sms.db and adds contact names and thumbnails
 * from the AddressBook databases. It works in three modes, chosen by the constructor. In device
 * mode, GetDeviceMessageInfo goes through GetMessageDataBasePath and GetDeviceBackups, which fill
 * MessageList from recent backup folders. GetSMSDataBaseBackup then copies or decrypts sms.db and
 * the contact databases into a temp folder. In the two path modes, the given sms.db is read
 * directly. QueryData picks the older or newer database layout by iOS major version, builds the
 * chat list, and fills in contact names through QueryContactInfo. Much of the state is shared
 * through fields (_smsDBPath, _manifestManager, messageItem, _dbConnection), so the order of calls
 * matters. Progress and errors are reported as string ids through ExtractMessageDataEvent.
 */
using LormeMex.Parsers.Backup;
using IPhoneConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data.SQLite;
using LormeMex.Parsers.Backup.Decryption;
using VelraLixTools;
using VelraLixTools.Tool;
using VelraLixTools.SysLog;
using VelraLixTools.MediaInfo;
using VelraLixTools.Plist;
using SysLog = VelraLixTools.SysLog;
using Tool = VelraLixTools.Tool;

namespace LormeMex.Parsers.Information
{
    /// <summary>
    /// Get Message Data
    /// </summary>
    public class MessageManager
    {
        #region 字段
        /// <summary>
        /// Only GetSMSDataBaseFileRelay sets this, to the Attachments folder it extracts.
        /// MatchAttachmentManifestDB uses it as a fallback source of attachment files when no
        /// manifest manager exists.
        /// </summary>
        private string _attachmentsPath;
        /// <summary>
        /// Its meaning depends on the mode. In device mode its subfolders are scanned for
        /// per-device backups. In the local backup mode, Manifest.plist and Manifest.mbdb are read
        /// directly inside it. The iCloud constructor leaves it unset.
        /// </summary>
        private string _backupPath;
        /// <summary>
        /// Path of the AddressBook database that QueryContactInfo opens. It is set by a constructor
        /// or by the backup or relay extraction. When it is empty or the file is missing, the
        /// contact lookup is skipped.
        /// </summary>
        private string _contactdb;
        /// <summary>
        /// Path of the AddressBook images database used by QueryContactImage. In device mode it is
        /// filled lazily if it is still empty when the first thumbnail is needed.
        /// </summary>
        private string _contactImageDb;
        /// <summary>
        /// One connection to sms.db shared by the query methods. OpenDBCon replaces it and
        /// CloseDBCon disposes it. The attachment queries run on it while the chat readers are
        /// still open, so it must stay open for the whole read.
        /// </summary>
        private SQLiteConnection _dbConnection;
        /// <summary>
        /// Taken from the device's SerialNumberForHashing and empty in the path constructors.
        /// GetDeviceBackups matches it as a substring of backup folder names, and
        /// MatchAttachmentManifestDB uses it as a subfolder name under _backupPath.
        /// </summary>
        private string _deviceUUID;
        private string _iosVersion;
        /// <summary>
        /// Set only by the device constructor. GetMessageTempPath checks it for null and falls back
        /// to a program temp path; the relay and backup code reads its session and device info
        /// directly.
        /// </summary>
        private IPod _ipod;
        private bool _isBackupSms;
        /// <summary>
        /// True in both path constructors. It makes GetDeviceMessageInfo skip backup discovery, and
        /// it changes where CheckDeviceIsIos5 looks for the version.
        /// </summary>
        private bool _isFromBackup;
        /// <summary>
        /// Set only by the iCloud constructor. CheckDeviceIsIos5 then uses the _iosVersion passed
        /// in instead of reading Manifest.plist.
        /// </summary>
        private bool _isiCloud;
        /// <summary>
        /// Copied from GetDeviceMessageInfo's argument. When true, GetMessageDataBasePath skips its
        /// first attempt and goes straight to a fresh backup scan.
        /// </summary>
        private bool _isRefresh;
        /// <summary>
        /// Created by GetSMSDataBaseBackup or, lazily, by GetBackupContactDBPath. Whether it is
        /// null decides which branch MatchAttachmentManifestDB takes, and
        /// CopyDataBaseFromBackupToTemp needs it to be set.
        /// </summary>
        private ManifestManage _manifestManager;
        /// <summary>
        /// Date of a backup folder that was accepted as recent. ParseManifestPlistDate overwrites
        /// it for each accepted folder, so after a scan it holds the last one processed.
        /// </summary>
        private DateTime? _smsDateTime;
        /// <summary>
        /// Working copy of sms.db that every query opens. It is empty until a constructor or an
        /// extraction step sets it. While it is empty or the file is missing, OpenDBCon fails and
        /// no chats are read.
        /// </summary>
        public string _smsDBPath;
        /// <summary>
        /// Set by ParseManifestPlistDate when the accepted backup is less than one whole day old.
        /// Like SmsDateTime, it reflects the last accepted folder processed.
        /// </summary>
        public bool IsToday;
        /// <summary>
        /// The backup chosen by GetDeviceBackups. CopyDataBaseFromBackupToTemp and
        /// MatchAttachmentManifestDB read its IsEncrypted flag and its Decription object to decide
        /// between copying and decrypting.
        /// </summary>
        private MessageTempModel messageItem;
        /// <summary>
        /// Candidate backups appended by ParseManifestPlistDate. It is not cleared before a scan,
        /// so entries from earlier scans stay in it and take part in the minimum-day choice.
        /// </summary>
        private List<MessageTempModel> MessageList;
        /// <summary>
        /// Result of the last successful GetDeviceMessageInfo. It can be null when QueryData finds
        /// no chats, even though that call returns 0.
        /// </summary>
        public List<SMSChatModel> SMSContactList;
        #endregion

        #region 构造函数
        /// <summary>
        /// Device mode. The backups are found later by matching the device's hashing serial against
        /// the folder names under backupPath, and temp files go into the device session's temp
        /// folder.
        /// </summary>
        public MessageManager(IPod ipod, string backupPath)
        {
            _deviceUUID = "";
            _smsDBPath = "";
            _contactdb = "";
            _contactImageDb = "";
            _attachmentsPath = "";
            _iosVersion = "";
            MessageList = new List<MessageTempModel>();
            _ipod = ipod;
            _deviceUUID = ipod.DeviceInfo.SerialNumberForHashing;
            _backupPath = backupPath;
            _isFromBackup = false;
            _smsDateTime = null;
            SMSContactList = new List<SMSChatModel>();
        }
        
        /// <summary>
        /// Local backup mode. The sms.db and AddressBook paths are given directly. backupPath is
        /// read for Manifest.plist (the iOS version) and for Manifest.mbdb (contact images and
        /// attachments).
        /// </summary>
        public MessageManager(string smsPath,string contactPath,string backupPath)
        {
            _deviceUUID = "";
            _smsDBPath = "";
            _contactdb = "";
            _contactImageDb = "";
            _attachmentsPath = "";
            _iosVersion = "";
            MessageList = new List<MessageTempModel>();
            _smsDBPath = smsPath;
            _contactdb = contactPath;
            _backupPath = backupPath;
            _isFromBackup = true;
            _smsDateTime = null;
            SMSContactList = new List<SMSChatModel>();
        }

        /// <summary>
        /// iCloud mode. The database paths and the iOS version string are supplied, and neither a
        /// device nor a backup folder is used.
        /// </summary>
        public MessageManager(string smsPath, string contactPath, bool icloud, string version)
        {
            _deviceUUID = "";
            _smsDBPath = "";
            _contactdb = "";
            _contactImageDb = "";
            _attachmentsPath = "";
            _iosVersion = "";
            MessageList = new List<MessageTempModel>();
            _smsDBPath = smsPath;
            _contactdb = contactPath;
            _iosVersion = version;
            _isiCloud = true;
            _isFromBackup = true;
            _smsDateTime = null;
            SMSContactList = new List<SMSChatModel>();
        }
        #endregion

        #region 事件
        /// <summary>
        /// Raised with true when a device backup completes and with false after a backup error.
        /// </summary>
        public delegate void BackupCompleteHandler(bool isSuccess);
        /// <summary>
        /// Int Data to Form or Other.
        /// </summary>
        public event BackupCompleteHandler BackupCompleteEvent;
        /// <summary>
        /// Raised for encrypted backups. It gets the backup model, with MBRecord already pointing
        /// at sms.db, and the temp path. GetSMSDataBaseBackup then assumes sms.db is at that path,
        /// so the decrypted file must be written there before the handler returns.
        /// </summary>
        public delegate void EncryptedPassHandler(MessageTempModel messageModel, string tempPath);
        /// <summary>
        /// Int Data to Form or Other.
        /// </summary>
        public event EncryptedPassHandler EncryptedPassEvent;
        /// <summary>
        /// Message Lisiter Process Data.
        /// </summary>
        /// <param name="messID"></param>
        /// <param name="parms"></param>
        public delegate void ExtractMessageDataHandler(string messID, params object[] parms);
        /// <summary>
        /// Int Data to Form or Other.
        /// </summary>
        public event ExtractMessageDataHandler ExtractMessageDataEvent;
        #endregion

        #region 属性
        /// <summary>
        /// Set to true once a usable sms.db has been taken from a backup in device mode.
        /// </summary>
        public bool IsBackupSms
        {
            get
            {
                return _isBackupSms;
            }
            set
            {
                _isBackupSms = value;
            }
        }
        /// <summary>
        /// Date of the accepted backup, as parsed from Manifest.plist. It stays null when no backup
        /// within seven days was found.
        /// </summary>
        public DateTime? SmsDateTime
        {
            get
            {
                return _smsDateTime;
            }
            set
            {
                _smsDateTime = value;
            }
        }
        #endregion

        #region 总控函数 
        /// <summary>
        /// Returns 0 once an sms.db path is available and the query has run, and -1 when no path
        /// could be found. A 0 result can still leave SMSContactList null if the database holds no
        /// chats.
        /// </summary>
        public int GetDeviceMessageInfo(bool isRefresh)
        {
            // The event is raised directly, so a handler must be subscribed before this method is
            // called.
            ExtractMessageDataEvent("Message_id_1");
            _isRefresh = isRefresh;
            // The path constructors already supplied sms.db, so only a non-empty path is required
            // here. Whether the file exists is checked later by OpenDBCon.
            if (_isFromBackup == true)
            {
                if (!string.IsNullOrEmpty(_smsDBPath))
                {
                    ExtractMessageDataEvent("DeviceView_id_23");
                    SMSContactList = this.QueryData();
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                // Device mode must first locate and copy sms.db out of a recent backup. Both the
                // returned flag and the resulting path must be set for the query to run.
                bool getPath = GetMessageDataBasePath();
                if (string.IsNullOrEmpty(_smsDBPath) == false && getPath == true)
                {
                    ExtractMessageDataEvent("DeviceView_id_23");
                    SMSContactList = this.QueryData();
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
        }
        #endregion

        #region 数据库解密相关
        /// <summary>
        /// Makes up to two attempts to get sms.db from a recent backup. The first uses a backup
        /// found now, unless this is a refresh. The second rescans and tries again if the first did
        /// not produce an existing file. Returns true only when _smsDBPath names an existing file.
        /// </summary>
        private bool GetMessageDataBasePath()
        {
            bool isSuccess = false;
            // Without an existing backup root there is nothing to scan, so the method fails before
            // touching any other state.
            if (string.IsNullOrEmpty(this._backupPath) || Directory.Exists(this._backupPath) == false)
            {
                SysLog.LogMessager.WriteInfo("Backup Path Is null.");
                return isSuccess;
            }
            else
            {
                bool isFinish = false;
                // On a refresh, messageItem is forced to null. isFinish is then set, and the
                // backup is rescanned in the second block, so the method scans once instead of
                // twice.
                if (_isRefresh == false)
                {
                    messageItem = GetDeviceBackups();
                }
                else
                {
                    messageItem = null;
                }
                // An entry whose Lockdown dictionary was missing or empty has no BackupPath, so it
                // is passed over here and the second attempt runs.
                if (messageItem != null && string.IsNullOrEmpty(messageItem.BackupPath) == false)
                {
                    GetSMSDataBaseBackup(messageItem);
                    if (string.IsNullOrEmpty(this._smsDBPath) == false && File.Exists(this._smsDBPath))
                    {
                        IsBackupSms = true;
                        isSuccess = true;
                    }
                    else
                    {
                        isFinish = true;
                    }
                }
                else
                {
                    isFinish = true;
                }
                // The second attempt rescans. Because MessageList keeps the earlier entries, the
                // minimum-day choice can return the same backup again.
                if (isFinish)
                {
                    messageItem = this.GetDeviceBackups();
                    if (messageItem != null)
                    {
                        GetSMSDataBaseBackup(messageItem);
                        if (string.IsNullOrEmpty(this._smsDBPath) == false && File.Exists(this._smsDBPath))
                        {
                            IsBackupSms = true;
                            isSuccess = true;
                        }
                        else
                        {
                            isFinish = true;
                        }
                    }
                }
                return isSuccess;
            }
        }

        /// <summary>
        /// Pulls the UserDatabases archive from the connected device through the file relay service
        /// and unpacks it as CPIO into a FileRelay temp folder. It then points the SMS, AddressBook
        /// and image database paths and the attachments folder at the unpacked files. Returns false
        /// when there is no device object or the service cannot be created, and otherwise the
        /// result of the transfer and checks.
        /// </summary>
        private bool GetSMSDataBaseFileRelay()
        {
            if (this._ipod.iPhoneObject == null)
            {
                return false;
            }
            bool GetValue = false;
            string tempPath = this._ipod.Session.TempFilesPath;
            string newTempFolder = Path.Combine(tempPath, "FileRelay");
            // An old FileRelay folder is removed so that stale files are not mistaken for the new
            // extraction. If it is locked, a timestamped subfolder is used instead.
            if (Directory.Exists(newTempFolder))
            {
                try
                {
                    Directory.Delete(newTempFolder, true);
                }
                catch
                {
                    newTempFolder = Path.Combine(Path.Combine(tempPath, DateTime.Now.ToString("yyyyMMddHHMMss")), "FileRelay");
                }
            }
            Directory.CreateDirectory(newTempFolder);
            string filePath = Path.Combine(newTempFolder, "UserDataBase.zip");

            IPhone _iPhone = this._ipod.iPhoneObject;
            var fileService = _iPhone.CreateFileRelay();
            // Creating the relay service is tried a second time before the method gives up.
            if (fileService == null)
            {
                fileService = _iPhone.CreateFileRelay();
            }
            if (fileService == null)
            {
                LogMessager.WriteInfo("Create File Relay Service Is Error.");
                return false;
            }
            GetValue = fileService.GetFiles("UserDatabases", filePath);
            // The service is stopped whatever the transfer returned, before the result is
            // examined.
            fileService.StopFileRelayService();
            if (GetValue)
            {
                if (File.Exists(filePath))
                {
                    bool flag = Com7zHelpers.getInstence().DeCompress(filePath, newTempFolder, Tool.SevenZip.CompressType.CPIO);
                    if (flag)
                    {
                        // These paths follow the device's var/mobile/Library layout inside the
                        // unpacked archive. They are assigned whether or not each file turns out
                        // to exist.
                        this._attachmentsPath = Path.Combine(newTempFolder, @"var\mobile\Library\SMS\Attachments");
                        this._smsDBPath = Path.Combine(newTempFolder, @"var\mobile\Library\SMS\sms.db");
                        this._contactdb = Path.Combine(newTempFolder, @"var\mobile\Library\AddressBook\AddressBook.sqlitedb");
                        this._contactImageDb = Path.Combine(newTempFolder, @"var\mobile\Library\AddressBook\AddressBookImages.sqlitedb");
                        if (File.Exists(this._smsDBPath))
                        {
                            GetValue = true;
                        }
                    }
                    else
                    {
                        GetValue = false;
                        this._smsDBPath = "";
                        SysLog.LogMessager.WriteInfo("DeCompree DataBase Error.");
                    }
                }
                else
                {
                    GetValue = false;
                    SysLog.LogMessager.WriteInfo("UserDataBase.cpio.gz File Not Exist.");
                }
            }
            else
            {
                SysLog.LogMessager.WriteInfo("FileRelayService GetFiles Error.");
            }
            // The downloaded archive is removed in every branch, and a failure to delete it is
            // only logged.
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch
                {
                    SysLog.LogMessager.WriteInfo("Delete Cache File Error.");
                }
            }
            return GetValue;
        }
        /// <summary>
        /// Reads Manifest.mbdb in the chosen backup to find the hashed record key of sms.db. It
        /// puts a working copy in the SMS Temp folder, by plain copy or by the EncryptedPassEvent
        /// handler for encrypted backups, and then copies both AddressBook databases next to it.
        /// _smsDBPath changes only when a copy path was taken.
        /// </summary>
        private void GetSMSDataBaseBackup(MessageTempModel messageItem)
        {
            #region 解密短信数据库 [解密Manifest.mbdb]
            String mbdbPath = Path.Combine(messageItem.BackupPath, "Manifest.mbdb");
            if (File.Exists(mbdbPath))
            {
                // The manager is kept in a field because CopyDataBaseFromBackupToTemp and
                // MatchAttachmentManifestDB look up further records through it later.
                this._manifestManager = new ManifestManage(this._ipod, messageItem.BackupPath, mbdbPath);
                MBFileRecord mbfileRecord = this._manifestManager.GetSMSDataBasePath();
                // An empty key means sms.db is not listed in the manifest. Nothing is copied, and
                // _smsDBPath keeps its previous value.
                if (string.IsNullOrEmpty(mbfileRecord.key) == false)
                {
                    #region 确认要复制的文件位置和名称
                    string messageTempPath = GetMessageTempPath();
                    string tempSMSFile = System.IO.Path.Combine(messageTempPath, "sms.db");
                    // File.Copy without an overwrite flag fails if the target exists, so a
                    // previous copy is deleted first. If it is locked, a timestamped subfolder
                    // name is used instead.
                    if (File.Exists(tempSMSFile))
                    {
                        try
                        {
                            File.Delete(tempSMSFile);
                        }
                        catch (Exception e)
                        {
                            tempSMSFile = System.IO.Path.Combine(Path.Combine(messageTempPath, DateTime.Now.ToString("yyyyMMddHHMMss")), "sms.db");
                        }
                    }
                    #endregion
                    // Encrypted backups are handled only when an EncryptedPassEvent handler is
                    // attached. With no handler, _smsDBPath is not set here, though the contact
                    // databases are still copied.
                    if (messageItem.IsEncrypted == true)
                    {
                        if (EncryptedPassEvent != null)
                        {
                            messageItem.MBRecord = mbfileRecord;
                            this.EncryptedPassEvent(messageItem, tempSMSFile);
                            this._smsDBPath = tempSMSFile;
                        }
                    }
                    else
                    {
                        string fileFullPath = Path.Combine(messageItem.BackupPath, mbfileRecord.key);
                        if(File.Exists(fileFullPath))
                        {
                            try
                            {
                                FileInfo finfo = new FileInfo(fileFullPath);
                                // A zero-length database file ends the method early, so the
                                // contact databases are not copied either.
                                if (finfo.Length > 0)
                                {
                                    File.Copy(fileFullPath, tempSMSFile);
                                    this._smsDBPath = tempSMSFile;
                                }
                                else
                                {
                                    return;
                                }
                            }
                            catch
                            {
                                LogMessager.WriteInfo("copy sms.db path is error.");
                            }
                        }
                        else
                        {
                            // If the hashed file is missing from the backup folder, the method
                            // returns before copying the contact databases.
                            return;
                        }
                    }
                    // Each call returns null when the database is absent from the manifest or the
                    // copy fails. QueryContactInfo and QueryContactImage treat that as having no
                    // contacts or images.
                    this._contactdb = CopyDataBaseFromBackupToTemp(messageItem.BackupPath, "AddressBook.sqlitedb");
                    this._contactImageDb = CopyDataBaseFromBackupToTemp(messageItem.BackupPath, "AddressBookImages.sqlitedb");
                }
            }
            #endregion
            else
            {
                LogMessager.WriteInfo("mbdb file not exist.");
            }
        }
        #endregion

        #region 备份手机文件
        /// <summary>
        /// 备份手机
        /// </summary>
        public void BackupDeviceData()
        {
            // Starts a device backup for the connected device's hashing serial. Progress,
            // completion and errors come back through the three handlers and are turned into
            // ExtractMessageDataEvent and BackupCompleteEvent calls.
            DeviceBackUp bkup = new DeviceBackUp(_ipod.DeviceInfo.SerialNumberForHashing, PipeType.BackUp);
            bkup.ProgressErrorEvent += new DeviceBackUp.ProgressErrorHandler(ProgressErrorEvent);
            bkup.ProgressValueEvent += new DeviceBackUp.ProgressValueHandler(ProgressValueEvent);
            bkup.ProgressCompleteEvent += new DeviceBackUp.ProgressCompleteHandler(ProgressCompleteEvent);
            bkup.PrepareBackUp();
        }
        #endregion

        #region 读取Backup文件路径
        /// <summary>
        /// Parses every backup subfolder whose name contains the device's hashing serial, then
        /// returns the candidate with the smallest Day value, that is the most recent backup. For
        /// example, folders dated 3 days ago and 1 day ago give Day values 3 and 1, and the 1-day
        /// one is returned. Ties go to the first such entry in MessageList.
        /// </summary>
        private MessageTempModel GetDeviceBackups()
        {
            string[] backupDirArray= Directory.GetDirectories(_backupPath);
            if (backupDirArray == null || backupDirArray.Count() == 0)
            {
                return null;
            }
            foreach (string backupDir in backupDirArray)
            {
                if(backupDir.Contains(_deviceUUID))
                {
                    // ParseManifestPlistDate adds an entry to MessageList only for readable
                    // manifests whose date is accepted and that have a Lockdown key. Other folders
                    // leave no trace.
                    ParseManifestPlistDate(backupDir);
                }
            }
            if (MessageList == null || MessageList.Count <= 0)
            {
                return null;
            }
            // With candidates present, the minimum is taken over every entry, including entries
            // left from earlier scans.
            int min = MessageList.Min(p => p.Day);
            MessageTempModel result = MessageList.Find(m => m.Day == min);
            return result;
        }
        /// <summary>
        /// Read Manifest.plist File.
        /// </summary>
        private int ParseManifestPlistDate(string backupPath)
        {
            // Reads one backup folder's Manifest.plist. If the backup date is accepted and a
            // Lockdown key is present, a MessageTempModel is appended to MessageList holding the
            // age in whole days, the folder path, and the encryption details. The caller learns
            // the outcome only through MessageList.
            string mainfestPath = Path.Combine(backupPath, "Manifest.plist");
            if (!File.Exists(mainfestPath))
            {
                return -1;
            }
            DateTime nowTime = DateTime.Now;
            object item = null;
            try
            {
                item = PListReadWrite.readPlist(mainfestPath);
            }
            catch (Exception e)
            {
                item = null;
                VelraLixTools.SysLog.LogMessager.WriteInfo("Read manifest Plist Is Failed. Exception:" + e.Message);
            }
            if (item == null || !(item is Dictionary<string, object>))
            {
                return -1;
            }
            Dictionary<string, object> mainDictionary = item as Dictionary<string, object>;
            if (mainDictionary == null)
            {
                return -1;
            }
            // Holds the backup's age in days, or -1 to reject the folder. It stays 0 when the
            // manifest has no Date key, so such a backup is treated as made today.
            int MyProperty = 0;
            #region Parse Backup Date
            if (mainDictionary.ContainsKey("Date"))
            {
                DateTime? itemDate = null;
                try
                {
                    itemDate = mainDictionary["Date"] as DateTime?;
                    // A null date converts to DateTime.MinValue, which gives a very large age. The
                    // folder is then rejected, and the null check below logs it.
                    TimeSpan ts = nowTime.Subtract(Convert.ToDateTime(itemDate));
                    // TimeSpan.Days truncates. An age of 7 days and 20 hours gives 7 and is
                    // accepted, while 8 days is rejected. A date 2 hours in the future gives 0 and
                    // is accepted as today. A date 30 hours ahead gives -1, which fails the check
                    // before the entry is added.
                    if (ts.Days <= 7)
                    {
                        SmsDateTime = itemDate;
                        if (ts.Days == 0)
                        {
                            IsToday = true;
                        }
                        else
                        {
                            IsToday = false;
                        }
                        MyProperty = ts.Days;
                    }
                    else
                    {
                        MyProperty = -1;
                    }
                }
                catch
                {
                    itemDate = null;
                }
                if (itemDate == null)
                {
                    VelraLixTools.SysLog.LogMessager.WriteInfo("Get Backup Date Is Failed.");
                    MyProperty = -1;
                }
            }
            #endregion

            #region  Add To Dictionary Name.
            // The entry is added even when Lockdown is not a non-empty dictionary, but then only
            // Day is set and BackupPath stays unset.
            if (MyProperty >= 0 && mainDictionary.ContainsKey("Lockdown") && mainDictionary["Lockdown"] != null)
            {
                MessageTempModel mtm = new MessageTempModel();
                mtm.Day = MyProperty;
                MessageTempModel messageItem = mtm;
                var item2 = mainDictionary["Lockdown"] as Dictionary<string, object>;
                if (item2 != null && item2.Count > 0)
                {
                    messageItem.BackupPath = backupPath;
                    if (mainDictionary.ContainsKey("BackupKeyBag"))
                    {
                        // The presence of BackupKeyBag alone sets IsModel4. Together with
                        // IsEncrypted, this picks which decryption class is created below.
                        messageItem.IsModel4 = true;
                    }
                    if (mainDictionary.ContainsKey("IsEncrypted") && mainDictionary["IsEncrypted"] != null)
                    {
                        try
                        {
                            // A value that cannot be converted leaves the backup marked as not
                            // encrypted, so its files are later copied as they are.
                            messageItem.IsEncrypted = Convert.ToBoolean(mainDictionary["IsEncrypted"]);
                        }
                        catch
                        {
                            messageItem.IsEncrypted = false;
                        }
                    }
                    if (messageItem.IsEncrypted == true)
                    {
                        if (messageItem.IsModel4 == true)
                        {
                            messageItem.Decription = new DecriptionAbove4(backupPath);
                        }
                        else
                        {
                            messageItem.Decription = new DecriptionBelow4(backupPath);
                        }
                    }
                }
                MessageList.Add(messageItem);
            }
            #endregion
            return -1;
        }
        /// <summary>
        /// Parse Manifest.plist File.
        /// </summary>
        /// <returns></returns>
        private string ParseManifestPlistDeviceVersion()
        {
            // Returns the ProductVersion from the Lockdown dictionary of Manifest.plist in
            // _backupPath. It falls back to "5.0.0" when the file is missing, unreadable, not a
            // dictionary or has no Lockdown key. It returns "" on a parse error and null when the
            // value is null. CheckDeviceIsIos5 treats "5.0.0", "" and null all as the older
            // layout.
            string version = "5.0.0";
            string mainfestPath = Path.Combine(_backupPath, "Manifest.plist");
            if (File.Exists(mainfestPath))
            {
                DateTime nowTime = DateTime.Now;
                object item = null;
                try
                {
                    item = PListReadWrite.readPlist(mainfestPath);
                }
                catch (Exception e)
                {
                    item = null;
                    VelraLixTools.SysLog.LogMessager.WriteInfo("Read manifest Plist Is Failed. Exception:" + e.Message);
                }
                if (item == null || !(item is Dictionary<string, object>))
                {
                    return version;
                }
                Dictionary<string, object> manifestDictionary = item as Dictionary<string, object>;
                if (manifestDictionary == null)
                {
                    return "";
                }
                if (manifestDictionary.ContainsKey("Lockdown") == false)
                {
                    return version;
                }
                try
                {
                    // If Lockdown is not a dictionary, item2 is null. The exception that follows
                    // is caught below and gives "".
                    var item2 = manifestDictionary["Lockdown"] as Dictionary<string, object>;
                    if (item2.ContainsKey("ProductVersion"))
                    {
                        version = item2["ProductVersion"] == null ? null : item2["ProductVersion"].ToString();
                    }
                }
                catch
                {
                    VelraLixTools.SysLog.LogMessager.WriteInfo("Parse Manifest Plist Device Version Is Error.");
                    version = "";
                }
            }
            return version;
        }
        #endregion

        #region 获取短信数据(5.0或5.1)
        /// <summary>
        /// Ios 5
        /// </summary>
        /// <returns></returns>
        private List<SMSChatModel> Get5ChatInfor()
        {
            // Reads the older sms.db layout. Conversations come from group_member grouped by
            // group_id, and each group's messages come from message. Read and sent state is
            // derived from flags and the madrid date columns, and attachment rows are found
            // through keys parsed from the madrid_attachmentInfo blob. Returns null if the
            // database cannot be opened, and an empty list if the group query fails.
            List<SMSChatModel> chatList = null;
            if (OpenDBCon())
            {
                #region 获取会话组Group_member
                // min(address) picks one member address per group as the conversation identifier.
                // A group with members "b@x" and "a@x" is identified as "a@x".
                string strQuery = "select group_id, min(address) as address from group_member group by group_id";
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(strQuery, this._dbConnection))
                    {
                        using (SQLiteDataReader sqliteReader = cmd.ExecuteReader())
                        {
                            chatList = new List<SMSChatModel>();
                            while (sqliteReader.Read())
                            {
                                SMSChatModel cm = new SMSChatModel()
                                {
                                    RowId = sqliteReader["group_id"] == null ? 0 : Convert.ToInt32(sqliteReader["group_id"]),
                                    ChatIdentifier = sqliteReader["address"] == null ? "" : sqliteReader["address"].ToString()
                                };
                                chatList.Add(cm);
                            }
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    LogMessager.WriteInfo("Query Message error:" + ex.StackTrace.ToString());
                }
                #endregion
                // The connection stays open through this loop because
                // QueryMessageAttachmentJoinTable runs its own queries on the same connection for
                // each message.
                if (chatList != null && chatList.Count > 0)
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(this._dbConnection))
                    {
                        foreach (SMSChatModel chatModel in chatList)
                        {
                            chatModel.MsgModelList = new List<MessageModel>();
                            string chatIdentifier = chatModel.ChatIdentifier;
                            #region  SQL
                            StringBuilder sbself = new StringBuilder();
                            // group_id comes from the database as an integer, so the value
                            // appended here is always numeric.
                            sbself.Append("SELECT ROWID,text,subject,date,madrid_date_read,madrid_date_delivered,madrid_attachmentInfo,flags FROM message where group_id =");
                            sbself.Append(chatModel.RowId);
                            #endregion
                            try
                            {
                                cmd.CommandText = sbself.ToString();
                                using (SQLiteDataReader sqliteReader = cmd.ExecuteReader())
                                {
                                    while (sqliteReader.Read())
                                    {
                                        MessageModel msgModel = new MessageModel()
                                        {
                                            RowId = sqliteReader["ROWID"] == null ? 0 : Convert.ToInt32(sqliteReader["ROWID"]),
                                            MsgText = sqliteReader["text"] == null ? "" : sqliteReader["text"].ToString(),
                                            Subject = sqliteReader["subject"] == null ? "" : sqliteReader["subject"].ToString(),
                                            MsgDate = (sqliteReader["date"] == DBNull.Value ? 0 : long.Parse(sqliteReader["date"].ToString())),
                                            MadridDateRead = (sqliteReader["madrid_date_read"] == DBNull.Value ? 0 : long.Parse(sqliteReader["madrid_date_read"].ToString())),
                                            MadridDateDelivered = (sqliteReader["madrid_date_delivered"] == DBNull.Value ? 0 : long.Parse(sqliteReader["madrid_date_delivered"].ToString()))
                                        };
                                        // This query has no ORDER BY, so the first row SQLite
                                        // returns sets LastMsgDate, and QueryData sorts on that
                                        // value.
                                        if (chatModel.LastMsgDate == 0)
                                        {
                                            chatModel.LastMsgDate = msgModel.MsgDate;
                                        }
                                        // Text made up only of the placeholder character in the
                                        // Replace call does not count as text, so IsTextMedia is
                                        // set only when some other character remains.
                                        if (!string.IsNullOrEmpty(msgModel.MsgText) && !string.IsNullOrEmpty(msgModel.MsgText.Replace("￼", "")))
                                        {
                                            msgModel.IsTextMedia = true;
                                        }
                                        // IsFinished is set when exactly one of the read and
                                        // delivered dates is non-zero. When both are zero or both
                                        // are set, it keeps its default.
                                        if (msgModel.MadridDateRead == 0 && msgModel.MadridDateDelivered > 0)
                                        {
                                            msgModel.IsFinished = true;
                                        }
                                        else if (msgModel.MadridDateRead > 0 && msgModel.MadridDateDelivered == 0)
                                        {
                                            msgModel.IsFinished = true;
                                        }
                                        Int32 flags = sqliteReader["flags"] == null ? 0 : Convert.ToInt32(sqliteReader["flags"].ToString());
                                        // Flags value 2 is read as a received, read message and 3
                                        // as a sent one. Value 0 is decided by the madrid dates
                                        // below. Any other value leaves IsRead and IsSent at their
                                        // defaults.
                                        switch (flags)
                                        {
                                            case 2:
                                                msgModel.IsRead = true;
                                                msgModel.IsSent = false;
                                                break;
                                            case 3:
                                                msgModel.IsSent = true;
                                                msgModel.IsRead = false;
                                                break;
                                            default:
                                                // With flags 0, a delivered date marks the message
                                                // as sent. A read date without a delivered date
                                                // marks it as read, and the second check wins if
                                                // both would apply.
                                                if (flags == 0)
                                                {
                                                    //已发送、已读   
                                                    if (msgModel.MadridDateDelivered > 0)
                                                    {
                                                        msgModel.IsSent = true;
                                                        msgModel.IsRead = false;
                                                    }
                                                    if (msgModel.MadridDateRead > 0 && msgModel.MadridDateDelivered == 0)
                                                    {
                                                        msgModel.IsRead = true;
                                                        msgModel.IsSent = false;
                                                    }
                                                }
                                                break;
                                        }
                                        #region Message Attachment
                                        var AttachmentObj = sqliteReader["madrid_attachmentInfo"];
                                        // Parse errors are caught for each message, so a malformed
                                        // blob loses only that message's attachments and reading
                                        // continues.
                                        if (AttachmentObj != null && !string.IsNullOrEmpty(AttachmentObj.ToString()))
                                        {
                                            try
                                            {
                                                Dictionary<string, object> AttDictionary = AnalyzeAttachmentInfoData(AttachmentObj);
                                                if (AttDictionary.Count > 0)
                                                {
                                                    msgModel.AttachmentInfoDic = AttDictionary;
                                                    // The keys parsed from the blob become a quoted IN
                                                    // list. When no key qualifies, the string is empty
                                                    // and no attachment query runs.
                                                    string MsgSQLStr = CreateSelectAttachmentWhereSQL(AttDictionary);
                                                    if (!string.IsNullOrEmpty(MsgSQLStr))
                                                    {
                                                        msgModel.AttachmentList = QueryMessageAttachmentJoinTable(MsgSQLStr, msgModel.RowId);
                                                    }
                                                }
                                            }
                                            catch(Exception e)
                                            {
                                                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}",e.StackTrace,e.Message), LogMessager.LogMessageType.Error);
                                            }
                                        }
                                        #endregion
                                        chatModel.MsgModelList.Add(msgModel);
                                    }
                                }
                            }
                            catch (SQLiteException ex)
                            {
                                LogMessager.WriteInfo("query Message error:" + ex.StackTrace.ToString());
                            }
                        }
                    }
                }
                CloseDBCon();
            }
            return chatList;
        }
        /// <summary>
        /// Ios 6
        /// </summary>
        /// <returns></returns>
        private List<SMSChatModel> Get6ChatInfor()
        {
            // Reads the newer sms.db layout. Each chat row gives one conversation, joined to the
            // handle row with the same ROWID for HandleId. Messages come through
            // chat_message_join, newest first, and attachments are loaded when
            // cache_has_attachments is set. Returns null if the database cannot be opened. Unlike
            // the older-layout method, query errors here are not caught in this method.
            List<SMSChatModel> chatList = null;
            if (OpenDBCon())
            {
                #region 获取会话组Chat
                string strQuery = "select a.ROWID,a.guid,b.id,a.service_name,a.chat_identifier from chat as a left join handle as b on a.ROWID=b.ROWID";
                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, this._dbConnection))
                {
                    using (SQLiteDataReader sqliteReader = cmd.ExecuteReader())
                    {
                        chatList = new List<SMSChatModel>();
                        while (sqliteReader.Read())
                        {
                            SMSChatModel cm = new SMSChatModel();
                            cm.RowId = 0;
                            if (sqliteReader["ROWID"] != null)
                            {
                                try
                                {
                                    cm.RowId = Convert.ToInt32(sqliteReader["ROWID"]);
                                }
                                catch
                                {
                                    cm.RowId = 0;
                                }
                            }
                            cm.ChatGuid = sqliteReader["guid"] == null ? "" : sqliteReader["guid"].ToString();
                            cm.HandleId = sqliteReader["id"] == null ? "" : sqliteReader["id"].ToString();
                            cm.HandleService = sqliteReader["service_name"] == null ? "" : sqliteReader["service_name"].ToString();
                            cm.ChatIdentifier = sqliteReader["chat_identifier"] == null ? "" : sqliteReader["chat_identifier"].ToString();
                            // The identifier serves as the display name until QueryContactInfo
                            // finds a matching contact.
                            cm.ContactName = cm.ChatIdentifier;
                            chatList.Add(cm);
                        }
                    }
                }
                #endregion
                if (chatList != null && chatList.Count > 0)
                {
                    #region 获取聊天信息
                    using (SQLiteCommand cmd = new SQLiteCommand(this._dbConnection))
                    {
                        foreach (SMSChatModel chatModel in chatList)
                        {
                            chatModel.MsgModelList = new List<MessageModel>();
                            int Chat_Rowid = chatModel.RowId;
                            StringBuilder sbself = new StringBuilder();
                            sbself.Append("select");
                            sbself.Append(" ROWID,text,handle_id,subject,date,date_read,is_delivered,is_finished,cache_has_attachments,is_read,is_sent ");
                            // Ordering by date descending makes the first row read the newest
                            // message, so LastMsgDate holds the latest date in the chat.
                            sbself.Append("from Message where ROWID in (select message_id from chat_message_join where chat_id=");
                            sbself.Append(Chat_Rowid);
                            sbself.Append(") order by date desc");
                            cmd.CommandText = sbself.ToString();
                            using (SQLiteDataReader sqliteReader = cmd.ExecuteReader())
                            {
                                if (sqliteReader.HasRows)
                                {
                                    while (sqliteReader.Read())
                                    {
                                        MessageModel msgModel = new MessageModel()
                                        {
                                            RowId = sqliteReader["ROWID"] == null ? 0 : Convert.ToInt32(sqliteReader["ROWID"]),
                                            MsgText = sqliteReader["text"] == null ? "" : sqliteReader["text"].ToString(),
                                            Subject = sqliteReader["subject"] == null ? "" : sqliteReader["subject"].ToString(),
                                            MsgDate = (sqliteReader["date"] == null ? 0 : long.Parse(sqliteReader["date"].ToString())),
                                            MsgReadDate = (sqliteReader["date_read"] == null ? 0 : long.Parse(sqliteReader["date_read"].ToString())),
                                            IsDelivered = sqliteReader["is_delivered"] == null ? false : Convert.ToBoolean(sqliteReader["is_delivered"]),
                                            IsFinished = sqliteReader["is_finished"] == null ? false : Convert.ToBoolean(sqliteReader["is_finished"]),
                                            IsAttachments = sqliteReader["cache_has_attachments"] == null ? false : Convert.ToBoolean(sqliteReader["cache_has_attachments"]),
                                            IsRead = sqliteReader["is_read"] == null ? false : Convert.ToBoolean(sqliteReader["is_read"]),
                                            IsSent = sqliteReader["is_sent"] == null ? false : Convert.ToBoolean(sqliteReader["is_sent"])
                                        };
                                        if (chatModel.LastMsgDate == 0)
                                        {
                                            chatModel.LastMsgDate = msgModel.MsgDate;
                                        }
                                        if (!string.IsNullOrEmpty(msgModel.MsgText) && !string.IsNullOrEmpty(msgModel.MsgText.Replace("￼", "")))
                                        {
                                            msgModel.IsTextMedia = true;
                                        }
                                        // A message flagged both read and sent is kept as sent
                                        // only. For example, is_read 1 with is_sent 1 ends up with
                                        // IsRead false.
                                        if (msgModel.IsRead == true && msgModel.IsSent == true)
                                        {
                                            msgModel.IsRead = false;
                                        }
                                        if (msgModel.IsAttachments)
                                        {
                                            // Runs on the shared connection while this reader is
                                            // still open, which is why CloseDBCon comes only after
                                            // the whole loop.
                                            msgModel.AttachmentList = QueryMessageAttachmentJoinTable(msgModel.RowId);
                                        }
                                        chatModel.MsgModelList.Add(msgModel);
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
                CloseDBCon();
            }
            return chatList;
        }
        /// <summary>
        /// Attachment info
        /// </summary>
        /// <param name="MsgID"></param>
        /// <returns></returns>
        private List<AttachmentModel> QueryMessageAttachmentJoinTable(int MsgID)
        {
            // Loads the newer-layout attachment rows linked to one message through
            // message_attachment_join. MatchAttachmentManifestDB then attaches the actual files.
            // It needs _dbConnection to be open and does not open it itself.
            List<AttachmentModel> AttList = new List<AttachmentModel>();
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT * FROM attachment where ROWID in (select attachment_id from message_attachment_join where message_id=");
            sbSql.Append(MsgID);
            sbSql.Append(")");
            using (SQLiteCommand cmd = new SQLiteCommand(sbSql.ToString(), this._dbConnection))
            {
                using (SQLiteDataReader sqliteReader = cmd.ExecuteReader())
                {
                    while (sqliteReader.Read())
                    {
                        AttachmentModel AttItem = new AttachmentModel()
                        {
                            MsgID = MsgID,
                            RowID = (sqliteReader["ROWID"] == null ? 0 : Convert.ToInt32(sqliteReader["ROWID"])),
                            AttGUID = (sqliteReader["guid"] == DBNull.Value ? "" : sqliteReader["guid"].ToString()),
                            CreateDate = (sqliteReader["created_date"] == null ? 0 : long.Parse(sqliteReader["created_date"].ToString())),
                            StartDate = (sqliteReader["start_date"] == null ? 0 : long.Parse(sqliteReader["start_date"].ToString())),
                            FileName = (sqliteReader["filename"] == null ? "" : sqliteReader["filename"].ToString()),
                            UtiName = (sqliteReader["uti"] == null ? "" : sqliteReader["uti"].ToString()),
                            MimeType = (sqliteReader["mime_type"] == null ? "" : sqliteReader["mime_type"].ToString()),
                            TransferState = (sqliteReader["transfer_state"] == null ? 0 : Convert.ToInt32(sqliteReader["transfer_state"])),
                            IsOutgoing = (sqliteReader["is_outgoing"] == null ? false : Convert.ToBoolean(sqliteReader["is_outgoing"]))
                        };
                        AttList.Add(AttItem);
                    }
                }
            }
            // Called after the reader is disposed, so the file lookup and copying happen with no
            // reader pending on the attachment query.
            MatchAttachmentManifestDB(AttList);
            return AttList;
        }
        /// <summary>
        /// Older-layout counterpart. whereSql must already be a comma-separated list of quoted
        /// keys, as built by CreateSelectAttachmentWhereSQL. It reads madrid_attachment over the
        /// open shared connection. Unlike the other overload, it does not match files and does not
        /// set IsOutgoing.
        /// </summary>
        private List<AttachmentModel> QueryMessageAttachmentJoinTable(string whereSql, int MsgID)
        {
            List<AttachmentModel> AttList = new List<AttachmentModel>();
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT ROWID,attachment_guid,created_date,start_date,filename,uti_type,mime_type,transfer_state" +
                " FROM madrid_attachment WHERE attachment_guid in (");
            sbSql.Append(whereSql);
            sbSql.Append(")");
            using (SQLiteCommand cmd = new SQLiteCommand(sbSql.ToString(), this._dbConnection))
            {
                using (SQLiteDataReader sqliteReader = cmd.ExecuteReader())
                {
                    while (sqliteReader.Read())
                    {
                        AttachmentModel AttItem = new AttachmentModel()
                        {
                            MsgID = MsgID,
                            RowID = (sqliteReader["ROWID"] == null ? 0 : Convert.ToInt32(sqliteReader["ROWID"])),
                            AttGUID = (sqliteReader["attachment_guid"] == DBNull.Value ? "" : sqliteReader["attachment_guid"].ToString()),
                            CreateDate = (sqliteReader["created_date"] == null ? 0 : long.Parse(sqliteReader["created_date"].ToString())),
                            StartDate = (sqliteReader["start_date"] == null ? 0 : long.Parse(sqliteReader["start_date"].ToString())),
                            FileName = (sqliteReader["filename"] == null ? "" : sqliteReader["filename"].ToString()),
                            UtiName = (sqliteReader["uti_type"] == null ? "" : sqliteReader["uti_type"].ToString()),
                            MimeType = (sqliteReader["mime_type"] == null ? "" : sqliteReader["mime_type"].ToString()),
                            TransferState = (sqliteReader["transfer_state"] == null ? 0 : Convert.ToInt32(sqliteReader["transfer_state"]))
                        };
                        AttList.Add(AttItem);
                    }
                }
            }
            return AttList;
        }
        /// <summary>
        /// Handled list.
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, string> QueryMessageHandler()
        {
            // Builds a map from handle rowid to handle id, skipping rows with an empty id. It
            // opens and closes the shared connection itself, so it must not be called while
            // another query is using it.
            Dictionary<int, string> UserDictionary = new Dictionary<int, string>();
            if (OpenDBCon())
            {
                string sql = "select rowid,id from handle";
                using (SQLiteCommand cmd = new SQLiteCommand(sql, this._dbConnection))
                {
                    using (SQLiteDataReader sqliteReader = cmd.ExecuteReader())
                    {
                        while (sqliteReader.Read())
                        {
                            int handleId = (sqliteReader["rowid"] == null ? 0 : Convert.ToInt32(sqliteReader["rowid"]));
                            string userName = sqliteReader["id"] == null ? "" : sqliteReader["id"].ToString();
                            if (!string.IsNullOrEmpty(userName))
                            {
                                UserDictionary.Add(handleId, userName);
                            }
                        }
                    }
                }
                CloseDBCon();
            }
            return UserDictionary;
        }

        #endregion

        #region 数据库领域代码
        /// <summary>
        /// Creates a new connection to _smsDBPath, stores it in _dbConnection, and opens it.
        /// Returns false without connecting when the path is empty or the file is missing, and
        /// false after disposing the connection when opening fails.
        /// </summary>
        protected bool OpenDBCon()
        {
            if (string.IsNullOrEmpty(_smsDBPath))
            {
                return false;//Load Error.
            }
            if (File.Exists(_smsDBPath) == false)
            {
                return false;
            }
            try
            {
                this._dbConnection = new System.Data.SQLite.SQLiteConnection("Data Source=" + this._smsDBPath + ";Version=3;");
                _dbConnection.Open();
                return true;
            }
            catch
            {
                LogMessager.WriteInfo("Open Database Is Error.DataBase Path:" + _smsDBPath);
                this._dbConnection.Dispose();
                this._dbConnection = null;
                return false;
            }
        }
        protected void CloseDBCon()
        {
            // The disposed connection stays in the field until the next OpenDBCon replaces it.
            if (_dbConnection != null)
            {
                this._dbConnection.Close();
                _dbConnection.Dispose();
            }
        }
        /// <summary>
        /// message process event
        /// </summary>
        /// <param name="messID"></param>
        /// <param name="parms"></param>
        private void ProgressMessageEvent(string messID, params object[] parms)
        {
            // Passes the id and parameters through to subscribers unchanged.
            ExtractMessageDataEvent(messID, parms);
        }
        private void ProgressValueEvent(int progressValue)
        {
            // Backup progress is reported under the fixed id Message_id_3, with the value as its
            // only parameter.
            ExtractMessageDataEvent("Message_id_3", progressValue);
        }
        private void ProgressCompleteEvent()
        {
            // The BackupCompleteEvent null check means backups can run without a completion
            // subscriber.
            if (BackupCompleteEvent != null)
            {
                BackupCompleteEvent(true);
            }
        }
        private void ProgressErrorEvent(string messID, params object[] parms)
        {
            // The backup's own message id is replaced by Message_id_2 and only its parameters are
            // forwarded. A completion with false follows.
            ExtractMessageDataEvent("Message_id_2", parms);
            if (BackupCompleteEvent != null)
            {
                BackupCompleteEvent(false);
            }
        }
        /// <summary>
        /// //查询联系人
        /// </summary>
        /// <param name="isIos5"></param>
        private void QueryContactInfo(List<SMSChatModel> chatList,bool isIos5)
        {
            // For each chat, looks up the first AddressBook row whose phone value contains the
            // chat identifier and copies the first, last and middle names and the thumbnail into
            // the chat. The older layout joins ABMultiValue to ABPerson, and the newer one
            // searches ABPersonFullTextSearch_content. Chats without a match fall back to the
            // identifier as the display name.
            if (chatList == null || chatList.Count == 0)
            {
                LogMessager.WriteInfo("Lost SMS Chat Source Data.");
                return;
            }
            if (string.IsNullOrEmpty(this._contactdb) || !File.Exists(this._contactdb))
            {
                LogMessager.WriteInfo("Not Found AddressBook.sqlitedb");
                return;
            }
            // A separate connection to the contacts database is used, so this runs independently
            // of the sms.db connection, which the chat readers have already closed.
            using (var con=new SQLiteConnection("Data Source=" + _contactdb + ";Version=3;"))
            {
                  con.Open();  
                  StringBuilder sqlstr = new StringBuilder();
                  using (SQLiteCommand cmd=new SQLiteCommand(con))
                  {
                        foreach (SMSChatModel chatItem in chatList)
                        {
                            sqlstr.Clear();
                            if (isIos5)
                            {
                                sqlstr.Append("select ROWID, First as c0First,Last as c1last,Middle as c2Middle from ABMultiValue,ABPerson where value like ");
                                sqlstr.Append("@identifier and ABMultiValue.record_id=ABPerson.ROWID");
                            }
                            else
                            {
                                sqlstr.Append("select docid, c0First,c1last,c2Middle from ABPersonFullTextSearch_content where c15Phone like ");
                                sqlstr.Append("@identifier");
                            }
                            cmd.CommandText = sqlstr.ToString();
                            cmd.Parameters.Clear();
                            // The identifier is wrapped in % wildcards and bound as a parameter.
                            // For example, "12345" matches any stored value that contains "12345"
                            // anywhere.
                            cmd.Parameters.AddWithValue("@identifier", "%" + chatItem.ChatIdentifier + "%");
                            try
                            {
                                  using (SQLiteDataReader sqliteReader = cmd.ExecuteReader())
                                  {
                                      // Only the first matching row is used, so an identifier that
                                      // appears in several contacts takes whichever row SQLite
                                      // returns first.
                                      if (sqliteReader.Read())
                                      {
                                          int dbid = -1;
                                          if (isIos5)
                                          {
                                              dbid = Convert.ToInt32(sqliteReader["ROWID"]);
                                          }
                                          else
                                          {
                                              dbid = Convert.ToInt32(sqliteReader["docid"]);
                                          }
                                          if (dbid != -1)
                                          {
                                              chatItem.FirstName = sqliteReader["c0First"] == null ? "" : sqliteReader["c0First"].ToString();
                                              chatItem.LastName = sqliteReader["c1last"] == null ? "" : sqliteReader["c1last"].ToString();
                                              chatItem.MiddName = sqliteReader["c2Middle"] == null ? "" : sqliteReader["c2Middle"].ToString();
                                              chatItem.ImageBytes = QueryContactImage(dbid);
                                              // The display name is first and last name joined by
                                              // one space. For example, "Ann" and "Lee" give "Ann
                                              // Lee", and the middle name is not included.
                                              chatItem.ContactName = chatItem.FirstName + " " + chatItem.LastName;
                                          }
                                      }
                                      // The older-layout chats start without a ContactName, so
                                      // this gives them their identifier when no contact matched.
                                      if (string.IsNullOrEmpty(chatItem.ContactName))
                                      {
                                          chatItem.ContactName = chatItem.ChatIdentifier;
                                      }
                                  }
                            }
                            catch (SQLiteException ex)
                            {
                                LogMessager.WriteInfo("Message error:" + ex.StackTrace.ToString());
                            }
                        }
                  }
                  con.Close();
            }
        }
        /// <summary>
        /// Returns the thumbnail bytes from ABThumbnailImage for the given contact row, using only
        /// format 0. Returns null when there is no image database, no row or a null value. Errors
        /// are logged and also give null.
        /// </summary>
        private byte[] QueryContactImage(int dbid)
        {
            byte[] imageBytes = null;
            try
            {
                // In device mode, a missing images database triggers a copy from the backup. Each
                // call tries again while the path stays empty.
                if (string.IsNullOrEmpty(_contactImageDb) && _isFromBackup == false)
                {
                    GetBackupContactDBPath();
                }
                if (string.IsNullOrEmpty(_contactImageDb))
                {
                    return null;
                }
                using (SQLiteConnection con = new SQLiteConnection("Data Source=" + _contactImageDb + ";Version=3;"))
                {
                    con.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        cmd.CommandText = "select record_id,data from ABThumbnailImage where format=0 and record_id=" + dbid;
                        using (SQLiteDataReader sqliteReader = cmd.ExecuteReader())
                        {
                            if (sqliteReader.Read())
                            {
                                if (sqliteReader["data"] != DBNull.Value)
                                {
                                    var item = sqliteReader["data"];
                                    imageBytes = (byte[])item;
                                }
                            }
                            else
                            {
                                LogMessager.WriteInfo("dbid not exist or image is empty");
                            }
                        }
                    }
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("reader contact image in Message error:" + ex.StackTrace.ToString());
            }
            return imageBytes;
        }
        /// <summary>
        /// Uses the manifest to find the named database's hashed file in the backup and puts a copy
        /// under the same name in SMS Temp. The copy is decrypted if the chosen backup is
        /// encrypted. Returns the new path only if the file exists afterwards, and null in every
        /// other case. Errors in the copy or decryption are suppressed.
        /// </summary>
        private string CopyDataBaseFromBackupToTemp(string backupPath, string databaseName)
        {
            MBFileRecord mbfileRecord = this._manifestManager.GetContactDataBaseFile(databaseName);
            if (string.IsNullOrEmpty(mbfileRecord.key) == false)
            {
                string fullPath = Path.Combine(backupPath, mbfileRecord.key);
                if (!File.Exists(fullPath))
                {
                    return null;
                }
                string tempPath = this.GetMessageTempPath();
                string newDatabasePath = Path.Combine(tempPath, databaseName);
                // A previous copy is deleted first because File.Copy does not overwrite. If it is
                // locked, a timestamped subfolder name is used instead.
                if (File.Exists(newDatabasePath))
                {
                    try
                    {
                        File.Delete(newDatabasePath);
                    }
                    catch (Exception ex)
                    {
                        newDatabasePath = Path.Combine(Path.Combine(tempPath, DateTime.Now.ToString("yyyyMMddHHMMss")), databaseName);
                    }
                }
                try
                {
                    // The encryption state comes from messageItem, the backup chosen in device
                    // mode. When it is null, as in the path modes, a plain copy is made.
                    if (this.messageItem != null && this.messageItem.IsEncrypted == true)
                    {
                        messageItem.Decription.DecryptSingleFile(mbfileRecord, backupPath, newDatabasePath);
                    }
                    else
                    {
                        File.Copy(fullPath, newDatabasePath);
                    }
                    if (File.Exists(newDatabasePath))
                    {
                        return newDatabasePath;
                    }
                }
                catch
                {

                }
            }
            return null;
        }
        /// <summary>
        /// Used when a thumbnail is needed but no images database has been copied. It creates the
        /// manifest manager from Manifest.mbdb in _backupPath if none exists yet, then copies
        /// AddressBookImages.sqlitedb.
        /// </summary>
        private void GetBackupContactDBPath()
        {
            if (string.IsNullOrEmpty(this._backupPath))
            {
                LogMessager.WriteInfo("Get Backup Contact DataBase Failed. Backup Path Is Null");
            }
            else
            {
                #region Manifest.mbdb Read
                if (this._manifestManager == null)
                {
                    string mbdbPath = System.IO.Path.Combine(this._backupPath, "Manifest.mbdb");
                    this._manifestManager = new ManifestManage(this._ipod, this._backupPath, mbdbPath);
                }
                #endregion
                if (this._manifestManager != null)
                {
                    this._contactImageDb = CopyDataBaseFromBackupToTemp(this._backupPath, "AddressBookImages.sqlitedb");
                }
            }
        }
        #endregion 

        #region 匹配附件，解析附件中的语音附件时间
        /// <summary>
        /// Temp folder for SMS data.
        /// </summary>
        /// <returns></returns>
        private string GetMessageTempPath()
        {
            // Returns the SMS Temp folder and creates it if needed. With a device, it lives under
            // the session's temp path. Without one, CommonTools is given a new GUID string with
            // its hyphens removed on every call.
            string tempPath = "";
            if (this._ipod == null)
            {
                tempPath = CommonTools.GetProgramTempPath(Guid.NewGuid().ToString().Replace("-", ""));
            }
            else
            {
                tempPath = this._ipod.Session.TempFilesPath;
            }
            tempPath = System.IO.Path.Combine(tempPath, "SMS Temp");
            if (!System.IO.Directory.Exists(tempPath))
            {
                System.IO.Directory.CreateDirectory(tempPath);
            }
            return tempPath;
        }
        /// <summary>
        /// Attachment file
        /// </summary>
        /// <returns></returns>
        private string GetMessageAttTempPath()
        {
            // Attachments go in an Attachments subfolder of the device session's SMS Temp folder.
            // Both levels are created as needed.
            string tempPath = System.IO.Path.Combine(_ipod.Session.TempFilesPath, "SMS Temp");
            if (!System.IO.Directory.Exists(tempPath))
            {
                System.IO.Directory.CreateDirectory(tempPath);
            }
            tempPath = System.IO.Path.Combine(tempPath, "Attachments");
            if (!System.IO.Directory.Exists(tempPath))
            {
                System.IO.Directory.CreateDirectory(tempPath);
            }
            return tempPath;
        }
        private bool CheckDeviceIsIos5()
        {
            // Chooses the version source: the supplied string for iCloud, Manifest.plist for the
            // local backup mode, and the device info otherwise. Returns true for the older
            // database layout.
            string deviceVersion = "";
            if (_isFromBackup)
            {
                if (_isiCloud)
                {
                    deviceVersion = _iosVersion;
                }
                else
                {
                    deviceVersion = ParseManifestPlistDeviceVersion();
                }
            }
            else
            {
                if (this._ipod != null && this._ipod.DeviceInfo != null)
                {
                    deviceVersion = this._ipod.DeviceInfo.Version;
                }
            }
            int verInt = 0;
            try
            {
                if (!string.IsNullOrEmpty(deviceVersion))
                {
                    // Only the major version before the first dot is read. "5.1.1" gives 5 and
                    // "10.3" gives 10. An empty or unparsable version gives 0, which selects the
                    // iOS 5 path.
                    verInt = Convert.ToInt32(deviceVersion.Split('.')[0]);
                }
            }
            catch
            {
                verInt = 0;
            }
            // Versions up to 5 use the older layout. For example, "5.1.1" gives 5 and returns
            // true, while "6.1.3" gives 6 and returns false.
            return verInt <= 5;  //5.0.0

        }

        /// <summary>
        /// Attachment type by file extension.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private AttachmentType CheckAttachemntType(string fileName)
        {
            // Classifies an attachment by file name after lowercasing it. Endings are checked in
            // this order: "amr", then "mov", then the image extensions. Anything else is a File.
            // For example, "IMG_1.JPG" becomes "img_1.jpg", which is an Image, and "voice.amr" is
            // a Recording.
            if (string.IsNullOrEmpty(fileName))
            {
                return AttachmentType.Unkown;
            }
            fileName = fileName.ToLower();
            if (fileName.EndsWith("amr"))
            {
                return AttachmentType.Recording;
            }
            if (fileName.EndsWith("mov"))
            {
                return AttachmentType.Video;
            }
            if (CheckAttachmentIsImage(fileName))
            {
                return AttachmentType.Image;
            }
            return AttachmentType.File;
        }
        private bool CheckAttachmentIsImage(string fileName)
        {
            // Compares against lowercase extensions only, so callers must lowercase the name
            // first, as the callers in this class do.
            if (fileName.EndsWith(".png") || fileName.EndsWith(".jpg") || fileName.EndsWith(".jpeg") ||
                fileName.EndsWith(".gif") || fileName.EndsWith(".bmp"))
            {
                return true;
            }
            return false;
        }
        private bool CheckIsPerviewImage(AttachmentModel item, string fileName)
        {
            // For image and video attachments, a file counts as a preview only if its name
            // contains "preview_". For other types, any image file counts. For example,
            // "preview_1.jpg" under a Video attachment is a preview and "1.jpg" is not, while
            // "1.jpg" under a File attachment is.
            bool isPerview = false;
            if (item.AttachmentType == AttachmentType.Image || item.AttachmentType == AttachmentType.Video)
            {
                if (fileName.Contains("preview_"))
                {
                    isPerview = true;
                }
            }
            else if (CheckAttachmentIsImage(fileName))
            {
                isPerview = true;
            }
            return isPerview;
        }
        /// <summary>
        /// Matching Attachment File.
        /// </summary>
        /// <param name="AttachmentList"></param>
        private void MatchAttachmentManifestDB(List<AttachmentModel> AttachmentList)
        {
            // Fills each attachment's AttachDetailList with local file details. With a manifest
            // manager, matching files are copied or decrypted out of the backup into the
            // Attachments temp folder. Otherwise, files are read in place from the relay-extracted
            // Attachments folder. Attachments with no files found keep their detail list unset.
            if (this._manifestManager != null)
            {
                #region 理论上的解密账户附件
                string attachmentPath = GetMessageAttTempPath();
                // Backup files are looked up under a device-serial subfolder of _backupPath, not
                // under the chosen backup's own path.
                string backupPath = Path.Combine(this._backupPath, this._deviceUUID);
                foreach (AttachmentModel item in AttachmentList)
                {
                    if (item != null)
                    {
                        item.IsFromBackup = true;
                        item.AttachmentType = CheckAttachemntType(item.FileName);
                        // The same SMS MediaDomain record list is fetched again for every
                        // attachment.
                        List<MBFileRecord> mbfileList = this._manifestManager.GetBackupFiles("SMS", "MediaDomain");
                        if (mbfileList != null && mbfileList.Count != 0)
                        {
                            if (item.AttachmentType != AttachmentType.File && item.AttachmentType != AttachmentType.Recording)
                            {
                                // Images and videos are shown as media. Recordings and everything
                                // else are treated as files.
                                item.IsFile = false;
                            }
                            else
                            {
                                item.IsFile = true;
                            }
                            // A manifest record belongs to this attachment when its device path
                            // contains the attachment GUID, so one attachment can collect several
                            // files, such as a full image and its preview.
                            Predicate<MBFileRecord> match= f => f.Path.Contains(item.AttGUID);
                            List<MBFileRecord> listMb = mbfileList.FindAll(match);
                            if (listMb != null && listMb.Count > 0)
                            {
                                List<AttachDetailModel> resultDetail = new List<AttachDetailModel>();
                                foreach (MBFileRecord mbItem in listMb)
                                {
                                    string fileFull = Path.Combine(backupPath, mbItem.key);
                                    if (File.Exists(fileFull))
                                    {
                                        #region Decript Attachment
                                        AttachDetailModel adm = new AttachDetailModel();
                                        string tempDataPath = "";
                                        try
                                        {
                                            string[] stringArray = mbItem.Path.Split('/');
                                            // Only the lowercased last path segment names the temp
                                            // copy. Same-named files from different attachments
                                            // share one path, and the existing file is deleted
                                            // before each copy.
                                            string fileName = stringArray[stringArray.Length - 1].ToLower();
                                            adm.FileName = fileName;
                                            tempDataPath = Path.Combine(attachmentPath, fileName);
                                            if (File.Exists(tempDataPath))
                                            {
                                                File.Delete(tempDataPath);
                                            }
                                            if (this.messageItem.IsEncrypted == true)
                                            {
                                                messageItem.Decription.DecryptSingleFile(mbItem, fileFull, tempDataPath);
                                            }
                                            else
                                            {
                                                File.Copy(fileFull, tempDataPath);
                                            }
                                            adm.IsImageFile = CheckAttachmentIsImage(fileName);
                                            adm.IsPerviewImage = CheckIsPerviewImage(item, fileName);
                                        }
                                        catch
                                        {
                                            // Any failure while copying or decrypting clears the
                                            // path, so that file is left out of the details rather
                                            // than recorded without data.
                                            tempDataPath = "";
                                        }
                                        if (!string.IsNullOrEmpty(tempDataPath) && File.Exists(tempDataPath))
                                        {
                                            #region Add Attachment Detail
                                            FileInfo fileinfo = new FileInfo(tempDataPath);
                                            adm.FileSize = fileinfo.Length;
                                            // Duration is measured only for non-image files of
                                            // Recording attachments.
                                            if (adm.IsImageFile == false && item.AttachmentType == AttachmentType.Recording)
                                            {
                                                // 1.获取音频文件的时间长度
                                                adm.Duration = this.GetRecordingDuration(tempDataPath);
                                            }
                                            adm.AttachFilePath = tempDataPath;
                                            adm.BackFileName = mbItem.key;
                                            resultDetail.Add(adm);
                                            #endregion
                                        }
                                        #endregion
                                    }
                                }
                                item.AttachDetailList = resultDetail;
                            }
                        }
                    }
                }
                #endregion
            }
            else if (!string.IsNullOrEmpty(this._attachmentsPath) && Directory.Exists(this._attachmentsPath))
            {
                #region 真实解密附件
                foreach (AttachmentModel item in AttachmentList)
                {
                    // Only names under ~/Library/SMS/ are mapped. For example,
                    // "~/Library/SMS/Attachments/ab/01/G/a.jpg" becomes _attachmentsPath +
                    // "\ab\01\G\a.jpg".
                    if (string.IsNullOrEmpty(item.FileName) == false && item.FileName.StartsWith("~/Library/SMS/") == true)
                    {
                        String temAttachmentPath = item.FileName.Replace("~/Library/SMS/Attachments", this._attachmentsPath).Replace("/", "\\");
                        if (File.Exists(temAttachmentPath))
                        {
                            item.AttachmentType = CheckAttachemntType(temAttachmentPath);
                            if (item.AttachmentType != AttachmentType.File && item.AttachmentType != AttachmentType.Recording)
                            {
                                item.IsFile = false;
                            }
                            else
                            {
                                item.IsFile = true;
                            }
                            #region Attachment Detail
                            List<AttachDetailModel> resultDetail=new List<AttachDetailModel>();
                            // Every file in the attachment's folder becomes a detail entry, which
                            // picks up preview files stored next to the main file.
                            string[] fileArray=Directory.GetFiles(Path.GetDirectoryName(temAttachmentPath));
                            for (int i = 0; i < fileArray.Length; i++)
                            {
                                string file=fileArray[i];
                                FileInfo fileinfo = new FileInfo(file);
                                string fileName=string.IsNullOrEmpty(fileinfo.Name) ? "" :fileinfo.Name.ToLower() ;
                                AttachDetailModel adm = new AttachDetailModel();
                                adm.IsPerviewImage = CheckIsPerviewImage(item, fileName);
                                adm.IsImageFile = this.CheckAttachmentIsImage(fileName);
                                if (adm.IsImageFile == false && item.AttachmentType == AttachmentType.Recording)
                                {
                                    // 1.获取音频文件的时间长度
                                    adm.Duration = this.GetRecordingDuration(file);
                                }
                                adm.FileName = fileName;
                                adm.FileSize = fileinfo.Length;
                                adm.AttachFilePath = file;
                                resultDetail.Add(adm);
                            }
                            item.AttachDetailList = resultDetail;
                            #endregion
                        }
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Parse recording file data time
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private uint GetRecordingDuration(string filePath)
        {
            // Asks the media-info library for the audio stream's Duration. If the library reports
            // an empty version string, it returns 0 without opening the file. The value is rounded
            // to two decimals and then cast to uint, which drops the fraction, so "3456.7" gives
            // 3456. Any error while opening or parsing leaves 0.
            uint duration = 0;
            MediaTypeDll mtd = new MediaTypeDll();
            string msg = mtd.Option("Info_Version", "");  // 判断版本
            if (msg.Length == 0)
            {
                return 0;
            }
            mtd.Option("Info_Parameters");
            mtd.Option("Info_Codecs");
            try
            {
                // 加载要分析的音频文件
                mtd.Open(filePath);
                duration = (uint)Math.Round(Convert.ToDouble(mtd.Get(StreamKind.Audio, 0, "Duration")), 2);

            }
            catch{ }
            mtd.Close();
            return duration;
        }
        #endregion

        #region SMS Query 
        /// <summary>
        /// Picks the database layout from the iOS version, reads all chats, and fills in contact
        /// details. It returns the chats with the latest LastMsgDate first, or null when none were
        /// read. It needs _smsDBPath to point at an existing file.
        /// </summary>
        public List<SMSChatModel> QueryData()
        {
            List<SMSChatModel> chatList = null;
            List<MessageModel> msgModel = new List<MessageModel>();
            bool isIos5 = CheckDeviceIsIos5();
            if (isIos5)
            {
                LogMessager.WriteInfo("---------Query SMS DataBase Ios5 Datas----------");
                chatList = Get5ChatInfor();
            }
            else
            {
                LogMessager.WriteInfo("---------Query SMS Datas----------");
                chatList = Get6ChatInfor();
            }
            if (chatList == null || chatList.Count <= 0)
            {
                return null;
            }
            //查询联系人信息
            LogMessager.WriteInfo("Query SMS Contact Datas");
            QueryContactInfo(chatList, isIos5);
            LogMessager.WriteInfo("---------Query SMS Datas End----------");
            // Chats with LastMsgDate 900 and 500 come out in that order. Chats with no messages
            // keep 0 and sort last.
            return chatList.OrderByDescending(m => m.LastMsgDate).ToList();
        }
        /// <summary>
        /// Parse madrid_attachmentInfo data.
        /// </summary>
        /// <param name="attchmentObj"></param>
        /// <returns></returns>
        private Dictionary<string, object> AnalyzeAttachmentInfoData(object attchmentObj)
        {
            // Splits the attachment blob by fixed offsets. If the byte at offset 66 is "$", the
            // header is 66 bytes, otherwise 103. After the header, the blob alternates between
            // 38-byte ASCII keys, with "$" and "?" removed, and 4-byte spacers stored as "spac-"
            // plus the key. The blob must end exactly one byte after a key, and that byte is
            // stored as "f".
            byte[] attachmentBytes = (byte[])attchmentObj;
            Dictionary<string, object> resultDictionary = new Dictionary<string, object>();
            string flagText = Encoding.ASCII.GetString(new byte[] { attachmentBytes[66] });
            int headLength = 0;
            if (flagText == "$")
            {
                headLength = 66;
            }
            else
            {
                headLength = 103;
            }
            byte[] headBytes = new byte[headLength];
            int index = 0;
            // The header bytes are kept under "head". index then points at the first key.
            while (index != headLength)
            {
                headBytes[index] = attachmentBytes[index];
                index++;
            }
            resultDictionary.Add("head", headBytes);
            string lastKey = "";
            while (true)
            {
                byte[] keyBytes = new byte[38];
                for (int k = 0; k < 38; k++)
                {
                    keyBytes[k] = attachmentBytes[index];
                    index++;
                }
                string key = Encoding.ASCII.GetString(keyBytes);
                if (!string.IsNullOrEmpty(key))
                {
                    key = key.Replace("$", "").Replace("?", "");
                    resultDictionary.Add(key, keyBytes);
                    lastKey = key;
                }
                // Worked case: a 147-byte blob with "$" at offset 66 reads the header from 0 to
                // 65, a key from 66 to 103, a spacer from 104 to 107 and a key from 108 to 145. It
                // then stops at index 146, the last byte. A blob that does not fit this layout
                // reads past the end or repeats a key and throws. The caller's catch logs that.
                if (index == attachmentBytes.Length - 1)
                {
                    resultDictionary.Add("f", new byte[] { attachmentBytes[index] });
                    return resultDictionary;
                }
                byte[] spaceBytes = new byte[4];
                for (int k = 0; k < 4; k++)
                {
                    spaceBytes[k] = attachmentBytes[index];
                    index++;
                }
                resultDictionary.Add("spac-" + lastKey, spaceBytes);
            }
        }
        /// <summary>
        /// Builds the IN list for the older-layout attachment query from the dictionary keys that
        /// are longer than ten characters and contain a hyphen. Single quotes are doubled, and each
        /// key is wrapped in quotes. For example, keys "head", "K-1234567890", "spac-K-1234567890"
        /// and "f" give "'K-1234567890','spac-K-1234567890'".
        /// </summary>
        private string CreateSelectAttachmentWhereSQL(Dictionary<string, object> AttDictionary)
        {
            string MsgSQLStr = "";
            StringBuilder sbWhere = new StringBuilder();
            foreach (var item in AttDictionary)
            {
                if (item.Key.Length > 10 && item.Key.Contains("-"))
                {
                    sbWhere.Append("'");
                    sbWhere.Append(item.Key.Replace("'", "''"));
                    sbWhere.Append("',");
                }
            }
            if (sbWhere.Length > 0)
            {
                MsgSQLStr = sbWhere.ToString();
                if (!string.IsNullOrEmpty(MsgSQLStr))
                {
                    // The trailing comma is removed. When no key qualifies, the result stays empty
                    // and the caller skips the query.
                    MsgSQLStr = MsgSQLStr.Remove(MsgSQLStr.Length - 1, 1);
                }
            }
            return MsgSQLStr;
        }
        #endregion
    }
}
