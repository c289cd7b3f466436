/*
 * Looks up records in a backup's file list by domain and a path substring. The list comes from
 * mbdb.ReadMBDB on the backup folder on first use and is then cached in MbFileList for later
 * calls. Most lookups run only when the manifest path names an existing file. Only GetDBFilePath
 * catches and logs exceptions.
 */
namespace LormeMex.Parsers.Backup
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class ManifestManage
    {
        private IPod _ipod;
        public string _backUpFolder = "";
        private string _deviceUUID = "";
        private string _manifestPath = "";
        /// <summary>
        /// A count of 0 is treated as "not loaded yet", so a backup that yields no records is read
        /// again on every lookup.
        /// </summary>
        private System.Collections.Generic.List<MBFileRecord> MbFileList = new System.Collections.Generic.List<MBFileRecord>();

        public ManifestManage(IPod ipod, string backupPath, string manifestPath)
        {
            this._ipod = ipod;
            if (this._ipod != null)
            {
                // With a null ipod the device id stays an empty string.
                this._deviceUUID = this._ipod.DeviceInfo.SerialNumberForHashing;
            }
            this._backUpFolder = backupPath;
            this._manifestPath = manifestPath;
        }

        private MBFileRecord CommonGetDBFileRecord(string filename, string DomainName)
        {
            MBFileRecord record = default(MBFileRecord);
            // The manifest file only gates the lookup. The records themselves are read from the
            // backup folder.
            if (string.IsNullOrEmpty(this._manifestPath) ? false : File.Exists(this._manifestPath))
            {
                if (this.MbFileList.Count == 0)
                {
                    this.MbFileList = mbdb.ReadMBDB(this._backUpFolder);
                }
                if (this.MbFileList.Count > 0)
                {
                    // Find returns the first match in list order. The match is on a substring, so
                    // a filename of "sms.db" also matches a path ending "sms.db-wal".
                    record = this.MbFileList.Find(m => (m.Domain == DomainName) && m.Path.Contains(filename));
                }
            }
            return record;
        }

        public List<MBFileRecord> GetBackupFiles(string fileIdentify, string DomainName)
        {
            // Returns null when the manifest is missing, but an empty list when it exists and
            // nothing matches, so callers must handle both cases.
            List<MBFileRecord> list = null;
            if (string.IsNullOrEmpty(this._manifestPath) ? false : File.Exists(this._manifestPath))
            {
                list = new List<MBFileRecord>();
                if (this.MbFileList.Count == 0)
                {
                    this.MbFileList = mbdb.ReadMBDB(this._backUpFolder);
                }
                if (this.MbFileList.Count > 0)
                {
                    list = this.MbFileList.FindAll(m => (m.Domain == DomainName) && m.Path.Contains(fileIdentify));
                }
            }
            return list;
        }

        /// <summary>
        /// Searches only HomeDomain, with dbName as a path substring.
        /// </summary>
        public MBFileRecord GetContactDataBaseFile(string dbName)
        {
            MBFileRecord record = default(MBFileRecord);
            if (string.IsNullOrEmpty(this._manifestPath) ? false : File.Exists(this._manifestPath))
            {
                if (this.MbFileList.Count == 0)
                {
                    this.MbFileList = mbdb.ReadMBDB(this._backUpFolder);
                }
                if (this.MbFileList.Count > 0)
                {
                    record = this.MbFileList.Find(m => (m.Domain == "HomeDomain") && m.Path.Contains(dbName));
                }
            }
            return record;
        }

        public MBFileRecord GetDBFilePath(string filename, string DomainName)
        {
            MBFileRecord record = default(MBFileRecord);
            try
            {
                record = this.CommonGetDBFileRecord(filename, DomainName);
            }
            catch (Exception exception)
            {
                // A failure while reading or matching is logged with its stack trace, and the
                // default record is returned.
                VelraLixTools.SysLog.LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", exception.StackTrace, exception.Message), VelraLixTools.SysLog.LogMessager.LogMessageType.Error);
            }
            return record;
        }

        public List<MBFileRecord> GetFilesRecordList()
        {
            // Unlike the other lookups, this does not check the manifest path before reading the
            // backup folder.
            if (this.MbFileList.Count == 0)
            {
                this.MbFileList = mbdb.ReadMBDB(this._backUpFolder);
            }
            return this.MbFileList;
        }

        public MBFileRecord GetSMSDataBasePath()
        {
            MBFileRecord record = default(MBFileRecord);
            if (string.IsNullOrEmpty(this._manifestPath) ? false : File.Exists(this._manifestPath))
            {
                if (this.MbFileList.Count == 0)
                {
                    this.MbFileList = mbdb.ReadMBDB(this._backUpFolder);
                }
                if (this.MbFileList.Count > 0)
                {
                    // Uses a fixed domain and path fragment. The first record whose path contains
                    // "/SMS/sms.db" wins.
                    record = this.MbFileList.Find(m => (m.Domain == "HomeDomain") && m.Path.Contains("/SMS/sms.db"));
                }
            }
            return record;
        }
    }
}
