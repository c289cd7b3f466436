/*
 * Keeps the app-transfer settings (export archive type toward iTunes, PC and device, plus the
 * import-data-only, upgrade and downgrade flags) in a binary plist stored on the device under its
 * control folder. The constructor builds matching device and local temp paths and, when a device
 * is given, immediately copies any existing device plist down and loads it into the properties.
 * CreateConfigFile goes the other way: it serializes its arguments to the local temp plist,
 * replaces the device copy with it, then removes the local file. Both directions share the
 * "calriVioAppConfig" root key and the six entry names, so a value written by CreateConfigFile is
 * read back by ParseConfigFile on the next construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IPhoneConnector;
using VelraLixTools.SysLog;

namespace LormeMex.ConfigerPlists
{
    /// <summary>
    /// 应用传输初始化配置，包括传输方向，传输类型（ALL，Application only），升级或者降级。
    /// </summary>
    public class AppConfigPlist
    {
        /// <summary>
        /// Device connection; when it is null no paths are built, nothing is parsed and
        /// CreateConfigFile skips the device copy.
        /// </summary>
        private IPod ipod;
        private ArchiveTypeEnum _appExportToDeviceType;
        private ArchiveTypeEnum _appExportToiTunesType;
        private ArchiveTypeEnum _appExportToPCType;
        private bool _isAppDowngrade;
        /// <summary>
        /// Defaults that stay in effect when no device plist exists or parsing stops early:
        /// import-data-only and upgrade start true, downgrade starts false.
        /// </summary>
        private bool _isAppImportJustData = true;
        private bool _isAppUpgrade = true;
        /// <summary>
        /// Full device path of the plist, built in the constructor as
        /// IPodControlPath/calriVioConfig/calriVioAppConfig.plist; stays "" when no device is
        /// given.
        /// </summary>
        private string configDevicePath = "";
        /// <summary>
        /// Full local temp path of the plist, built as
        /// TempFilesPath/calriVioConfig/calriVioAppConfig.plist; used as the staging copy in both
        /// reading and writing.
        /// </summary>
        private string configLocalPath = "";

        readonly string ConfigName = "calriVioAppConfig.plist";
        readonly string DeviceConfigPath = "calriVioConfig";
        public AppConfigPlist(IPod pod)
        {
            ipod = pod;

            if (ipod != null)
            {
                // The device folder is created before the file name is appended, so the later copy
                // to the device has an existing parent directory.
                configDevicePath = System.IO.Path.Combine(ipod.FileSystem.IPodControlPath, DeviceConfigPath);
                if (!ipod.FileSystem.DirectoryExists(configDevicePath))
                {
                    ipod.FileSystem.CreateDirectory(configDevicePath);
                }
                configDevicePath = System.IO.Path.Combine(configDevicePath, ConfigName);
                // Same two-step build on the PC side: create the temp subfolder if needed, then
                // append the file name.
                configLocalPath = System.IO.Path.Combine(ipod.Session.TempFilesPath,DeviceConfigPath);
                if (!System.IO.Directory.Exists(configLocalPath))
                {
                    System.IO.Directory.CreateDirectory(configLocalPath);
                }
                configLocalPath = System.IO.Path.Combine(configLocalPath, ConfigName);

                // Runs only after both paths are complete, because parsing copies from
                // configDevicePath to configLocalPath.
                this.ParseConfigFile();
            }

        }
        public ArchiveTypeEnum AppExportToDeviceType
        {
            get { return _appExportToDeviceType; }
            set { _appExportToDeviceType = value; }
        }

        public ArchiveTypeEnum AppExportToiTunesType
        {
            get { return _appExportToiTunesType; }
            set { _appExportToiTunesType = value; }
        }

        public ArchiveTypeEnum AppExportToPCType
        {
            get { return _appExportToPCType; }
            set { _appExportToPCType = value; }
        }

        public bool IsAppDowngrade
        {
            get { return _isAppDowngrade; }
            set { _isAppDowngrade = value; }
        }

        public bool IsAppImportJustData
        {
            get { return _isAppImportJustData; }
            set { _isAppImportJustData = value; }
        }

        public bool IsAppUpgrade
        {
            get { return _isAppUpgrade; }
            set { _isAppUpgrade = value; }
        }

        /// <summary>
        /// 生成配置文件
        /// </summary>
        public void CreateConfigFile(ArchiveTypeEnum ExportToiTunesType, ArchiveTypeEnum ExportToPCType, ArchiveTypeEnum ExportToDeviceType, bool IsImportJustData, bool IsUpgrade, bool IsDowngrade)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            Dictionary<string, object> rootDic = new Dictionary<string, object>();

            // Enum and bool values are stored as their ToString text, e.g. "ApplicationOnly" or
            // "True", which ParseConfigFile matches case-insensitively.
            rootDic.Add("AppExportToiTunesType", ExportToiTunesType.ToString());
            rootDic.Add("AppExportToPCType", ExportToPCType.ToString());
            rootDic.Add("AppExportToDeviceType", ExportToDeviceType.ToString());
            rootDic.Add("IsAppImportJustData", IsImportJustData.ToString());
            rootDic.Add("IsAppUpgrade", IsUpgrade.ToString());
            rootDic.Add("IsAppDowngrade", IsDowngrade.ToString());

            // Wraps the settings under the same root key that ParseConfigFile looks up; changing
            // it here without changing it there makes saved settings unreadable.
            dic.Add("calriVioAppConfig", rootDic);

            VelraLixTools.Plist.PListReadWrite.writeBinary(dic, configLocalPath);

            if (ipod != null)
            {
                System.IO.FileInfo file = new System.IO.FileInfo(configLocalPath);
                // An absent or empty local plist ends the method before the existing device copy
                // is deleted, so the device keeps its previous settings.
                if (!file.Exists || file.Length <= 0)
                {
                    return;
                }
                // The existing device plist is deleted first so that the copy replaces it.
                if (ipod.FileSystem.FileExists(configDevicePath))
                {
                    ipod.FileSystem.DeleteFile(configDevicePath);
                }
                ipod.FileSystem.CopyFileToDevice(configLocalPath, configDevicePath);

                try
                {
                    // The temp copy is removed once it is on the device; a failure to delete it is
                    // ignored.
                    System.IO.File.Delete(configLocalPath);
                }
                catch
                {
                }
            }
            System.GC.Collect();

        }



        private void ParseConfigFile()
        {
            // No device plist means the field defaults stay as they are. The copy on the next line
            // sits outside the try, so an error copying from the device reaches the constructor's
            // caller.
            if (!ipod.FileSystem.FileExists(configDevicePath))
            {
                return;
            }
            ipod.FileSystem.CopyFileFromDevice(configDevicePath, configLocalPath);
            try
            {
                // Any read or cast failure below lands in the empty catch, leaving properties
                // assigned up to that point and the rest at their defaults.
                Dictionary<string, object> dic = VelraLixTools.Plist.PListReadWrite.readPlist(configLocalPath) as Dictionary<string, object>;
                if (dic == null || dic.Count <= 0)
                {
                    return;
                }
                Dictionary<string, object> rootDic = null;
                if (dic.ContainsKey("calriVioAppConfig"))
                {

                    rootDic = dic["calriVioAppConfig"] as Dictionary<string, object>;
                }
                if (rootDic == null || rootDic.Count <= 0)
                {
                    return;
                }
                string strValue = "";

                // Matching is by substring on the lowered text: "ApplicationOnly" becomes
                // "applicationonly", which lacks "all", so it maps to ApplicationOnly. Any text
                // containing neither substring maps to DocumentsOnly, and a missing key maps to
                // All. The same rule repeats for the PC and device entries.
                if (rootDic.ContainsKey("AppExportToiTunesType"))
                {
                    strValue = rootDic["AppExportToiTunesType"].ToString().ToLower();
                    if (strValue.Contains("all"))
                    {
                        this.AppExportToiTunesType = ArchiveTypeEnum.All;
                    }
                    else if (strValue.Contains("applicationonly"))
                    {
                        this.AppExportToiTunesType = ArchiveTypeEnum.ApplicationOnly;
                    }
                    else
                    {
                        this.AppExportToiTunesType = ArchiveTypeEnum.DocumentsOnly;
                    }
                }
                else
                {
                    this.AppExportToiTunesType = ArchiveTypeEnum.All;
                }

                if (rootDic.ContainsKey("AppExportToPCType"))
                {
                    strValue = rootDic["AppExportToPCType"].ToString().ToLower();
                    if (strValue.Contains("all"))
                    {
                        this.AppExportToPCType = ArchiveTypeEnum.All;
                    }
                    else if (strValue.Contains("applicationonly"))
                    {
                        this.AppExportToPCType = ArchiveTypeEnum.ApplicationOnly;
                    }
                    else
                    {
                        this.AppExportToPCType = ArchiveTypeEnum.DocumentsOnly;
                    }
                }
                else
                {
                    this.AppExportToPCType = ArchiveTypeEnum.All;
                }

                if (rootDic.ContainsKey("AppExportToDeviceType"))
                {
                    strValue = rootDic["AppExportToDeviceType"].ToString().ToLower();
                    if (strValue.Contains("all"))
                    {
                        this.AppExportToDeviceType = ArchiveTypeEnum.All;
                    }
                    else if (strValue.Contains("applicationonly"))
                    {
                        this.AppExportToDeviceType = ArchiveTypeEnum.ApplicationOnly;
                    }
                    else
                    {
                        this.AppExportToDeviceType = ArchiveTypeEnum.DocumentsOnly;
                    }
                }
                else
                {
                    this.AppExportToDeviceType = ArchiveTypeEnum.All;
                }

                if (rootDic.ContainsKey("IsAppImportJustData"))
                {
                    // A stored "True" lowers to "true" and sets the flag; any other text clears
                    // it, and a missing key sets it back to true.
                    if (rootDic["IsAppImportJustData"].ToString().ToLower().Contains("true"))
                    {
                        this.IsAppImportJustData = true;
                    }
                    else
                    {
                        this.IsAppImportJustData = false;
                    }
                }
                else
                {
                    this.IsAppImportJustData = true;
                }

                if (rootDic.ContainsKey("IsAppUpgrade"))
                {
                    if (rootDic["IsAppUpgrade"].ToString().ToLower().Contains("true"))
                    {
                        this.IsAppUpgrade = true;
                    }
                    else
                    {
                        this.IsAppUpgrade = false;
                    }
                }
                else
                {
                    // A missing IsAppUpgrade entry falls back to true.
                    this.IsAppUpgrade = true;
                }

                if (rootDic.ContainsKey("IsAppDowngrade"))
                {
                    if (rootDic["IsAppDowngrade"].ToString().ToLower().Contains("true"))
                    {
                        this.IsAppDowngrade = true;
                    }
                    else
                    {
                        this.IsAppDowngrade = false;
                    }
                }
                else
                {
                    // A missing IsAppDowngrade entry falls back to false, unlike the two flags
                    // above.
                    this.IsAppDowngrade = false;
                }

            }
            catch
            {
            }
        }


    }
}
