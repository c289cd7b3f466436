/*
 * Manages the apps on one connected device. It can list them, back one up to a local .ipa, install
 * one from a local package or from another device, reinstall it in place and uninstall it. Most
 * operations look the app up by AppKey in DeviceApplist, prepare the device folders they need,
 * then work the device through the IPhone connector and copy files through the IPod file system.
 * Each proxy call sits between setting IsFinish to false, which opens an install proxy and fills
 * socket_fd, and setting it back to true, which closes the proxy. Results and progress reach
 * callers through the public events and through SuccessResult and ConfirmResult, which are
 * instance fields that each operation overwrites.
 */
namespace LormeMex.Applications
{
    using LormeMex.ConfigerPlists;
    using LormeMex.IPodDevice.FileSystems;
    using VelraLixTools.Plist;
    using VelraLixTools.SysLog;
    using VelraLixTools.Tool;
    using ICSharpCode.SharpZipLib.Zip;
    using LormeMex.Parsers.Application;
    using IPhoneConnector;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Works on one device through its IPod and IPhone objects. InstallAppBetweenIPod also reaches
    /// into the source device's AppObject, reading its protected _iPhone and _ipod, so that object
    /// must be an AppManager or a type derived from it.
    /// </summary>
    public class AppManager
    {
        /// <summary>
        /// Get or Set device application list
        /// </summary>
        private List<ApplicationEntry> _deviceApplist = new List<ApplicationEntry>();

        public AutoResetEvent _EventSemaphore = new AutoResetEvent(false);

        /// <summary>
        /// Starts true, meaning no proxy session is open. Only the IsFinish setter changes it,
        /// after it has started or stopped the proxy.
        /// </summary>
        private bool _isFinish = true;

        /// <summary>
        /// Taken from the IPod at construction. Every call into the managed device's apps goes
        /// through it.
        /// </summary>
        protected IPhone _iPhone;

        /// <summary>
        /// current source device internal
        /// </summary>
        protected IPod _ipod;

        /// <summary>
        /// Holds the source device's app list during InstallAppBetweenIPod and is kept between
        /// calls until OnReleaseData clears it.
        /// </summary>
        private List<ApplicationEntry> _sourceAppList = new List<ApplicationEntry>();

        /// <summary>
        /// Decides whether an install over an installed app goes ahead. The install methods set it
        /// from the version comparison, the config flags and, in InstallApplication, the confirm
        /// handler's return value, and then read it to decide whether to install.
        /// </summary>
        public bool ConfirmResult;

        private long copiedSize;

        /// <summary>
        /// Set just before each device-to-device file copy so that DocumentFilesCopyProgress can
        /// put the file's name in its message.
        /// </summary>
        private string copyFileName = "";

        /// <summary>
        /// Holds the label of the current step. InstallAppBetweenIPod passes it to AppMessageEvent
        /// at each stage.
        /// </summary>
        private string progressStatus = "";

        /// <summary>
        /// A local scratch folder named App under the session temp path, created in the
        /// constructor. Extracted metadata files and app containers are written below it.
        /// </summary>
        private string tempPath = "";

        /// <summary>
        /// The service handle returned when IsFinish opens a proxy. It is kept so the setter can
        /// stop that same service later.
        /// </summary>
        private int service;

        private long singleFileSurplusSize;

        /// <summary>
        /// The proxy socket filled when IsFinish is set to false, and 0 when no proxy is open. The
        /// archive, compress, install and uninstall calls all receive it.
        /// </summary>
        public int socket_fd;

        /// <summary>
        /// True only while a proxy started by IsFinish reported success with a positive socket_fd.
        /// </summary>
        public bool StartServiceStatus;

        /// <summary>
        /// Holds the outcome of the latest operation, which the public operations return.
        /// </summary>
        private bool SuccessResult;

        /// <summary>
        /// Running byte total of an extracted container. RecCalcuSize adds to it before the data
        /// copy and CopyDocumentToDevice resets it to 0 afterwards.
        /// </summary>
        private long totalSize;

        /// <summary>
        /// The IPod must already carry its iPhoneObject. The scratch folder is created here, so
        /// extraction later has somewhere to write.
        /// </summary>
        public AppManager(IPod iPod)
        {
            this._ipod = iPod;
            this._iPhone = this._ipod.iPhoneObject;
            // Must run after _ipod is set, because it reads the session temp path from it.
            this.CreateAppTempPath();
        }

        /// <summary>
        /// Backup Application
        /// </summary>
        public bool BackupApplication(ArchiveTypeEnum archiveType, string AppKey, string AppName, string localPath, out string CurrAppExportPath, bool isLastDate)
        {
            //Check Application here
            Func<ApplicationEntry, bool> func = null;
            // Clears the counters shared by every operation so that sizes from an earlier run do
            // not carry over.
            copiedSize = 0L;
            totalSize = 0L;
            singleFileSurplusSize = 0L;
            CurrAppExportPath = "";
            ApplicationEntry currentApp = null;
            // Finds the app by AppKey. With a null list or no match currentApp stays null, and the
            // method ends with MSG_App_Not_Exist and false.
            if (this.DeviceApplist != null)
            {
                if (func == null)
                {
                    func = p => p.AppKey == AppKey;
                }
                var queryEntry = DeviceApplist.Where(func);
                if ((queryEntry != null) && (queryEntry.ToList().Count > 0))
                {
                    currentApp = queryEntry.First();
                }
                else
                {
                    currentApp = null;
                }
            }
            else
            {
                currentApp = null;
            }

            // Gets the drive that holds localPath so its free space can be checked before copying.
            // For example, C:\Out gives the root C:\. localPath must be rooted, because an empty
            // root makes the DriveInfo constructor throw.
            DriveInfo hardDiskInfo = new DriveInfo(Path.GetPathRoot(localPath).ToString());
            if (currentApp != null)
            {
                //Create files
                var existFlag = _iPhone.CheckAppDirExsit(AppKey, "/Documents");
                // A missing Documents folder in the app container is created. Library and tmp are
                // handled the same way below, so all three exist before compression.
                if (existFlag == false)
                {
                    _iPhone.CreateAppDir(AppKey, "/Documents");
                }

                existFlag = _iPhone.CheckAppDirExsit(AppKey, "/Library");
                if (existFlag == false)
                {
                    _iPhone.CreateAppDir(AppKey, "/Library");
                }

                existFlag = _iPhone.CheckAppDirExsit(AppKey, "/tmp");
                if (existFlag == false)
                {
                    _iPhone.CreateAppDir(AppKey, "/tmp");
                }

                //Create application archives directory
                existFlag = _ipod.FileSystem.DirectoryExists("/ApplicationArchives");
                // The device archive folder is created when absent, because the zip is written to
                // /ApplicationArchives/<AppKey>.zip.
                if (existFlag == false)
                {
                    _ipod.FileSystem.CreateDirectory("/ApplicationArchives");
                }

                string appArchiverPath = string.Format(@"/ApplicationArchives/{0}.zip", AppKey);
                // A second lookup by AppKey gives the entry whose name and version go into the
                // output file name.
                ApplicationEntry currEntry = null;
                if (this.DeviceApplist != null)
                {
                    if (func == null)
                    {
                        func = p => p.AppKey == AppKey;
                    }
                    var queryEntry = DeviceApplist.Where(func);
                    if (((queryEntry != null) && (queryEntry.ToList().Count > 0)))
                    {
                        currEntry = queryEntry.First();
                    }
                }

                string typeStr = "";
                // All and DocumentsOnly are both labelled "including docs". Every other archive
                // type is labelled "app only".
                if ((archiveType == ArchiveTypeEnum.All) || (archiveType == ArchiveTypeEnum.DocumentsOnly))
                {
                    typeStr = "including docs";
                }
                else
                {
                    typeStr = "app only";
                }

                if (currEntry != null)
                {
                    // Example: name Notes, version 2.1, type All and localPath C:\Out give
                    // C:\Out\Notes(v2.1-including docs).ipa. Only the name is passed through
                    // CorrectFileName; the version is inserted as it is.
                    CurrAppExportPath = Path.Combine(localPath, string.Format("{0}(v{1}-{2}).ipa", currEntry.AppName.CorrectFileName(), currEntry.Version, typeStr));
                }
                else
                {
                    // Used when no entry matches; the caller's AppName is used and no version is
                    // shown.
                    CurrAppExportPath = Path.Combine(localPath, string.Format("{0}({1}).ipa", AppName.CorrectFileName(), typeStr));
                }

                // Attached before any proxy call, so the PercentComplete values from removal and
                // compression reach TransSingleValueEvent.
                _iPhone.AppProxyProgreeEvent += OnAppProxyProgressEvent;
                if (UpdateSingleAppStepEvent != null)
                {
                    UpdateSingleAppStepEvent();
                }

                bool result = false;

                // A zip left from an earlier run is removed first. This removal gets its own
                // IsFinish false/true pair, so compression below opens a new proxy with a new
                // socket_fd.
                if (_ipod.FileSystem.FileExists(appArchiverPath))
                {
                    IsFinish = false;
                    result = _iPhone.RemoveApplicationArchive(AppKey, socket_fd);
                    IsFinish = true;
                }

                IsFinish = false;
                // Only the compress call decides result. The value from the removal above is
                // overwritten here.
                if (_iPhone.CompressApplication(archiveType, AppKey, socket_fd) == false)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }

                IsFinish = true;

                _iPhone.AppProxyProgreeEvent -= OnAppProxyProgressEvent;

                if (result == true)
                {
                    // The compress call's result is confirmed by checking that the zip really
                    // exists on the device.
                    if (_ipod.FileSystem.FileExists(appArchiverPath))
                    {
                        var length = _ipod.FileSystem.GetFileLength(appArchiverPath);
                        // Copying goes ahead only when free local space is strictly greater than
                        // the archive length. Otherwise SuccessResult is false and nothing is
                        // copied.
                        if (hardDiskInfo.AvailableFreeSpace > length)
                        {
                            if (UpdateSingleAppStepEvent != null)
                            {
                                UpdateSingleAppStepEvent();
                            }

                            progressStatus = "Copy application file";

                            // The handler is attached only around this copy. It forwards each
                            // chunk count to TransAppValueEvent.
                            _ipod.FileSystem.FileCopyProgress += OnFileCopyProgress;
                            _ipod.FileSystem.CopyFileFromDevice(appArchiverPath, CurrAppExportPath);
                            _ipod.FileSystem.FileCopyProgress -= OnFileCopyProgress;

                            if (UpdateSingleAppStepEvent != null)
                            {
                                UpdateSingleAppStepEvent();
                            }

                            // The device zip is removed after the copy under a fresh proxy
                            // session. Success is decided afterwards by the local file check, not
                            // by this removal.
                            IsFinish = false;
                            _iPhone.AppProxyProgreeEvent += OnAppProxyProgressEvent;
                            result = _iPhone.RemoveApplicationArchive(AppKey, socket_fd);
                            _iPhone.AppProxyProgreeEvent -= OnAppProxyProgressEvent;
                            IsFinish = true;
                            // Waits a fixed one second before testing whether the local file
                            // exists.
                            Thread.Sleep(1000);

                            // The backup counts as successful only when the .ipa exists locally.
                            // InstallSuccesEvent is raised only in that case.
                            if (File.Exists(CurrAppExportPath))
                            {
                                SuccessResult = true;
                                if (InstallSuccesEvent != null)
                                {
                                    InstallSuccesEvent(SuccessResult);
                                }
                            }
                            else
                            {
                                SuccessResult = false;
                            }

                        }
                        else
                        {
                            SuccessResult = false;
                        }
                    }
                    else
                    {
                        SuccessResult = false;
                    }

                    // Raised whenever compression succeeded, even when the space check or the copy
                    // failed. Handlers have to look at SuccessResult to tell these cases apart.
                    if (AppCompleteEvent != null)
                    {
                        AppCompleteEvent("MSG_App_Backup_Complete", ApplicationMode.Backup.ToString(), AppKey, isLastDate, currentApp.AppName);
                    }
                }
                else
                {
                    // Detaching here is harmless even though the handler was already detached
                    // above, because removing a delegate that is not attached does nothing.
                    SuccessResult = false;
                    _iPhone.AppProxyProgreeEvent -= OnAppProxyProgressEvent;
                    if (AppCompleteEvent != null)
                    {
                        AppCompleteEvent("MSG_App_Backup_Failed", ApplicationMode.Backup.ToString(), AppKey, isLastDate, currentApp.AppName);
                    }
                }
            }
            else
            {
                // The app was not in DeviceApplist, so nothing on the device is touched.
                SuccessResult = false;
                if (AppMessageEvent != null)
                {
                    AppMessageEvent("MSG_App_Not_Exist", AppKey);
                }
            }
            return SuccessResult;
        }

        /// <summary>
        /// Decides from an app's UIDeviceFamily codes whether the app supports this device type. A
        /// null or empty list counts as supporting every family. Code 1 sets both the iPhone and
        /// iPad flags, code 2 sets only iPad, and any other code is ignored. iPhone and iPod touch
        /// read the iPhone flag, iPad reads the iPad flag, and any other device type returns false.
        /// Example: [2] on an iPhone returns false, and [1] on an iPad returns true.
        /// </summary>
        private bool CheckAppAvailable(List<int> DeviceFamilyList)
        {

            //1 The iPhone, iPhone 3G, and iPod touch (first- or second-generation)
            //2 The iPad, iPad Mini and iPad Retina
            bool iPhone = false;
            bool iPod = false;
            bool iPad = false;
            // No family list means no restriction, so every flag is set.
            if ((DeviceFamilyList == null) || (DeviceFamilyList.Count() <= 0))
            {
                iPod = true;
                iPad = true;
                iPhone = true;
            }
            else
            {
                foreach (var deviceFamilyCode in DeviceFamilyList)
                {
                    switch (deviceFamilyCode)
                    {
                        case 1:
                            {
                                iPhone = true;
                                iPad = true;
                                break;
                            }
                        case 2:
                            {
                                iPad = true;
                                break;
                            }
                    }
                }
            }

            // Example: DeviceType iPodTouch with the list [1, 2] returns true, because code 1 set
            // the iPhone flag.
            if ((((_ipod.DeviceInfo.DeviceType == DeviceTypeEnum.iPhone) || (_ipod.DeviceInfo.DeviceType == DeviceTypeEnum.iPodTouch))))
            {
                return iPhone;
            }
            else if ((_ipod.DeviceInfo.DeviceType == DeviceTypeEnum.iPad))
            {
                return iPad;
            }
            return false;
        }

        /// <summary>
        /// Looks currAppInfo.AppKey up in DeviceApplist. existAppInfo receives the first match, or
        /// null, and the result says whether a match was found. currAppInfo must not be null when
        /// the list is set, because the filter reads its AppKey.
        /// </summary>
        private bool CheckAppExist(ApplicationEntry currAppInfo, out ApplicationEntry existAppInfo)
        {
            Func<ApplicationEntry, bool> func = null;
            if (DeviceApplist != null)
            {
                if (func == null)
                {
                    func = p => p.AppKey == currAppInfo.AppKey;
                }

                var queryApp = DeviceApplist.Where(func);
                if ((queryApp != null) && (queryApp.ToList().Count > 0))
                {
                    existAppInfo = queryApp.First();
                }
                else
                {
                    existAppInfo = null;
                }
            }
            else
            {
                existAppInfo = null;
            }

            return existAppInfo != null;
        }

        /// <summary>
        /// Builds a description of a local package from its iTunesMetadata.plist, then looks its
        /// key up in DeviceApplist. currAppInfo is a new entry on every return. When extraction or
        /// parsing fails its fields stay unset, and the lookup still runs with that unset key.
        /// </summary>
        private bool CheckAppExist(string appLocalPath, out ApplicationEntry currAppInfo, out ApplicationEntry existAppInfo)
        {
            Predicate<ApplicationEntry> predicate = null;

            string metaDataFile = "iTunesMetadata.plist";
            string currMetaDataFile = "";
            int systemStatus = 0;

            try
            {
                // Extracts that single entry into tempPath and returns its local path. A throw is
                // logged and leaves currMetaDataFile empty, so the File.Exists test below fails
                // and no parse is tried.
                currMetaDataFile = ZipClass.UnZipExtractMetadata(appLocalPath, metaDataFile, tempPath, "");
            }
            catch
            {
                LogMessager.WriteInfo("Un mark App Is Error.");
            }

            currAppInfo = new ApplicationEntry();

            // systemStatus is still 0 here, so only the presence of the extracted file decides
            // whether the metadata is parsed.
            if ((systemStatus == 0) && (File.Exists(currMetaDataFile)))
            {
                Dictionary<string, object> metaDataDic = null;

                try
                {
                    // A parse failure is logged and leaves metaDataDic null, so the entry keeps no
                    // metadata fields.
                    metaDataDic = (Dictionary<string, object>)PListReadWrite.readPlist(currMetaDataFile);
                }
                catch (Exception ex)
                {
                    LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.ERROR);
                }

                if ((metaDataDic != null) && (metaDataDic.Count > 0))
                {
                    // softwareVersionBundleId becomes AppKey. Any other value is compared against
                    // this key when the install methods decide what is already installed.
                    if (metaDataDic.ContainsKey("softwareVersionBundleId"))
                    {
                        currAppInfo.AppKey = (metaDataDic["softwareVersionBundleId"] == null) ? "" : metaDataDic["softwareVersionBundleId"].ToString();
                    }

                    // playlistName is preferred for the name. itemName is used only when
                    // playlistName is absent.
                    if (metaDataDic.ContainsKey("playlistName"))
                    {
                        currAppInfo.AppName = (metaDataDic["playlistName"] == null) ? "" : metaDataDic["playlistName"].ToString();
                    }
                    else
                    {
                        if (metaDataDic.ContainsKey("itemName"))
                        {
                            currAppInfo.AppName = (metaDataDic["itemName"] == null) ? "" : metaDataDic["itemName"].ToString();
                        }
                    }

                    if (metaDataDic.ContainsKey("bundleVersion"))
                    {
                        currAppInfo.Version = (metaDataDic["bundleVersion"] == null) ? "" : metaDataDic["bundleVersion"].ToString();
                    }

                    bool version = false;

                    // bundleVersion is kept only if System.Version accepts it, which needs two to
                    // four dot-separated numbers. For example, 1.2.3 is kept, while 123 or 1.2b
                    // fails.
                    if (string.IsNullOrEmpty(currAppInfo.Version) == false)
                    {
                        try
                        {
                            new Version(currAppInfo.Version);
                            version = true;
                        }
                        catch
                        {
                            version = false;
                        }
                    }

                    // When bundleVersion is missing or rejected, bundleShortVersionString replaces
                    // it if present. Otherwise the rejected text stays and later comparisons may
                    // throw on it.
                    if (!version && metaDataDic.ContainsKey("bundleShortVersionString"))
                    {
                        currAppInfo.Version = (metaDataDic["bundleShortVersionString"] == null) ? "" : metaDataDic["bundleShortVersionString"].ToString();
                    }
                }
                // The extracted metadata is removed so the scratch folder does not build up. A
                // failure to delete is ignored.
                try
                {
                    File.Delete(currMetaDataFile);
                }
                catch
                {
                }
            }

            string currAppKey = currAppInfo.AppKey;
            // An empty or null device list skips the search and reports the app as not installed.
            if ((DeviceApplist != null) && (DeviceApplist.Count > 0))
            {
                if (predicate == null)
                {
                    // Matches on exact, case-sensitive AppKey equality. List.Find returns the
                    // first match or null.
                    predicate = item => item.AppKey == currAppKey;
                }
                existAppInfo = DeviceApplist.Find(predicate);
            }
            else
            {
                existAppInfo = null;
            }
            return existAppInfo != null;
        }

        /// <summary>
        /// Checks a local Info.plist copy against this device. It reads MinimumOSVersion and
        /// UIDeviceFamily and hands them to CommonVerifyVersionMethod, which also raises the
        /// rejection message. An empty path, a missing file, a parse failure or an empty dictionary
        /// returns false without any message.
        /// </summary>
        private bool CheckDeviceAllowInstall(string infoPlistFile, string AppName)
        {
            if (string.IsNullOrEmpty(infoPlistFile) || (((File.Exists(infoPlistFile) == false))))
            {
                return false;
            }

            Dictionary<string, object> infoDictionary = null;
            try
            {
                infoDictionary = (Dictionary<string, object>)PListReadWrite.readPlist(infoPlistFile);
            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.ERROR);
            }

            if ((infoDictionary != null) && (infoDictionary.Count > 0))
            {
                string MinimumOSVersion = "";
                List<object> deviceFamil = null;
                if (infoDictionary.ContainsKey("MinimumOSVersion"))
                {
                    MinimumOSVersion = (infoDictionary["MinimumOSVersion"] == null) ? "" : infoDictionary["MinimumOSVersion"].ToString();
                }

                if (infoDictionary.ContainsKey("UIDeviceFamily"))
                {
                    // The value must be a plist array, that is a List<object>. Any other type
                    // gives null, and CommonVerifyVersionMethod then rejects the device as
                    // unsupported.
                    deviceFamil = (infoDictionary["UIDeviceFamily"] == null) ? null : infoDictionary["UIDeviceFamily"] as List<object>;
                }

                return this.CommonVerifyVersionMethod(MinimumOSVersion, deviceFamil);
            }
            return false;
        }

        /// <summary>
        /// Reads the major number of the device OS version. Example: "8.1" gives 8 and "10.3" gives
        /// 10, which return true. A non-numeric major number gives 0, which returns false.
        /// </summary>
        private bool CheckDeviceIsOS8(IPod ipod)
        {
            string OsVersion = ipod.DeviceInfo.Version;
            int iOsVersion = 0;

            try
            {
                // Only the text before the first dot is converted. A null version throws on Split,
                // and an empty one fails Convert.ToInt32; both are caught and give 0.
                iOsVersion = Convert.ToInt32(OsVersion.Split('.')[0]);
            }
            catch
            {
                iOsVersion = 0;
            }

            bool ret = iOsVersion > 7;
            return ret;
        }

        /// <summary>
        /// Closes the app container connection opened through OpenAppConnection on this device.
        /// </summary>
        public void CloseAppConnection()
        {
            this._iPhone.CloseAppConnection();
        }

        /// <summary>
        /// Returns true only when both the family check and the OS version check pass. On failure
        /// it raises exactly one message, and the device-support message takes precedence over the
        /// OS message. Example: MinimumOSVersion 9.0 on a device running 12.4 passes, because 9.0
        /// &lt;= 12.4; 13.0 would fail.
        /// </summary>
        private bool CommonVerifyVersionMethod(string MinimumOSVersion, List<object> deviceFamil)
        {
            string version = MinimumOSVersion;

            bool checkAvailalbe = false;

            List<int> DeviceFamilyList = null;

            // A null or empty family list leaves checkAvailalbe false, so such apps are rejected
            // as unsupported. CheckAppAvailable's empty-list default is therefore never reached
            // from here.
            if ((deviceFamil != null) && (deviceFamil.Count > 0))
            {

                // Each plist entry goes through Convert.ToInt32. An entry that cannot be converted
                // throws out of this method, because this line is outside the try.
                DeviceFamilyList = deviceFamil.Select(i => Convert.ToInt32(i)).ToList();

                try
                {
                    checkAvailalbe = CheckAppAvailable(DeviceFamilyList);
                }
                catch
                {
                    checkAvailalbe = false;
                }
            }

            bool verstionCompare = false;
            try
            {
                // Compares with System.Version. An empty or single-number string such as 8 throws,
                // is logged, and leaves the result false. Example: 10.3 <= 10.3.1 holds, because a
                // missing build number compares as lower.
                verstionCompare = new Version(version) <= new Version(this._ipod.DeviceInfo.Version);
            }
            catch
            {
                LogMessager.WriteInfo("CheckDeviceAllowInstall version compare exception");
            }

            LogMessager.WriteInfo("AvailableReslt:" + checkAvailalbe);
            LogMessager.WriteInfo("VersionResult:" + verstionCompare);

            // The family failure is reported first, so an app failing both checks yields only
            // MSG_App_Not_Support_The_Device.
            if (!(checkAvailalbe))
            {
                if (AppMessageEvent != null)
                {
                    AppMessageEvent("MSG_App_Not_Support_The_Device", this._ipod.DeviceInfo.DeviceType.ToString());
                }
                return false;
            }
            else if (!(verstionCompare))
            {
                if (AppMessageEvent != null)
                {
                    AppMessageEvent("MSG_IOS_Not_Support_The_App", null);
                }
                return false;
            }
            else
            {
                return (checkAvailalbe && verstionCompare);
            }
        }

        /// <summary>
        /// Builds the device-side archive of one app without copying it off the device. It removes
        /// any old zip, makes sure the container folders and /ApplicationArchives exist, then
        /// compresses. The return value is the compress result only.
        /// </summary>
        public bool CompressSingleApp(ApplicationEntry appEntity, ArchiveTypeEnum archiveType)
        {
            // Proxy progress from both the removal and the compression goes to
            // TransSingleValueEvent while this handler is attached.
            _iPhone.AppProxyProgreeEvent += OnAppProxyProgressEvent;

            if (UpdateSingleAppStepEvent != null)
            {
                UpdateSingleAppStepEvent();
            }

            bool result = false;

            var appArchiverPath = "/ApplicationArchives/" + appEntity.AppKey + ".zip";
            // Existence is tested through _iPhone.ItemExists here. BackupApplication tests the
            // same path string through the file system instead.
            if (_iPhone.ItemExists(appArchiverPath))
            {
                IsFinish = false;
                result = _iPhone.RemoveApplicationArchive(appEntity.AppKey, socket_fd);
                IsFinish = true;
            }

            // Documents, Library and tmp are created in the app container when missing, the same
            // preparation that BackupApplication does before compressing.
            var existFlag = _iPhone.CheckAppDirExsit(appEntity.AppKey, "/Documents");

            if (existFlag == false)
            {
                _iPhone.CreateAppDir(appEntity.AppKey, "/Documents");
            }

            existFlag = _iPhone.CheckAppDirExsit(appEntity.AppKey, "/Library");

            if (existFlag == false)
            {
                _iPhone.CreateAppDir(appEntity.AppKey, "/Library");
            }

            existFlag = _iPhone.CheckAppDirExsit(appEntity.AppKey, "/tmp");
            if (existFlag == false)
            {
                _iPhone.CreateAppDir(appEntity.AppKey, "/tmp");
            }

            //Create application archives directory
            existFlag = _ipod.FileSystem.DirectoryExists("/ApplicationArchives");
            if (existFlag == false)
            {
                _ipod.FileSystem.CreateDirectory("/ApplicationArchives");
            }

            // Compression runs in its own proxy session, opened by setting IsFinish to false and
            // closed by setting it to true.
            IsFinish = false;
            result = _iPhone.CompressApplication(archiveType, appEntity.AppKey, socket_fd);
            IsFinish = true;

            _iPhone.AppProxyProgreeEvent -= OnAppProxyProgressEvent;
            return result;
        }

        /// <summary>
        /// Copies a local folder tree to the device over an open app connection. Files are copied
        /// first, then each subfolder is created on the device when missing and copied recursively.
        /// A file copy that throws is skipped silently, so the device can receive part of the tree.
        /// Example: a.txt under devicePath / is written as /a.txt.
        /// </summary>
        private void CopyAllFiles(DirectoryInfo rootDir, string devicePath)
        {
            DirectoryInfo[] subDirs = rootDir.GetDirectories();
            FileInfo[] fileInfos = rootDir.GetFiles();

            string destFilePath = "";
            string copyDir = "";

            if (fileInfos != null && fileInfos.Count() > 0)
            {
                foreach (var file in fileInfos)
                {
                    try
                    {
                        destFilePath = Path.Combine(devicePath, file.Name);
                        _iPhone.CopyFileToDevice(file.FullName, destFilePath);
                    }
                    catch
                    {
                    }
                }
            }

            if (subDirs != null && subDirs.Count() > 0)
            {
                foreach (var dir in subDirs)
                {
                    copyDir = Path.Combine(devicePath, dir.Name);

                    // The device folder is created before the recursive call, so the files inside
                    // it have a place to go.
                    if (_iPhone.ItemExists(copyDir) == false)
                    {
                        _iPhone.CreateDirectory(copyDir);
                    }

                    CopyAllFiles(dir, copyDir);
                }
            }
        }

        /// <summary>
        /// Copies one folder tree from the source device's app container to the same path in this
        /// device's container. Subfolders missing here are created and copied recursively. Both
        /// devices must already have an open app connection for the app, as InstallAppBetweenIPod
        /// arranges before calling. Folders are listed through the source AppManager's connector.
        /// </summary>
        private void CopyDocumentToDevice(string ducumentPath, IPod SIPod)
        {
            foreach (var item in SIPod.AppObject._iPhone.GetItemsInDirectory(ducumentPath, DirectoryItems.All))
            {
                if (item.Type == FileType.Folder)
                {
                    if (_iPhone.ItemExists(item.Path) == false)
                    {
                        _iPhone.CreateDirectory(item.Path);
                    }
                    this.CopyDocumentToDevice(item.Path, SIPod);
                }
                else
                {
                    // Stored before the copy so that the progress handler can name the file in its
                    // message.
                    copyFileName = item.Name;
                    _iPhone.FileCopyProgress += DocumentFilesCopyProgress;
                    // Copies directly between the devices, with the same path on both sides, the
                    // two drive letters and the source file system provider. Progress goes to
                    // CopyDocumentFileEvent only while this handler is attached.
                    _iPhone.CopyFileDeviceBetween(item.Path, item.Path, _ipod.DriveLetter, SIPod.DriveLetter, SIPod.FileSystem.GetProvider());
                    _iPhone.FileCopyProgress -= DocumentFilesCopyProgress;
                }
            }
        }

        /// <summary>
        /// Pushes a Container folder extracted from a local package into the installed app's
        /// container, then deletes the whole local extraction folder. It does nothing when
        /// ducumentPath has no Container subfolder. For example, Container\Documents\x.db ends up
        /// at /Documents/x.db on the device.
        /// </summary>
        private void CopyDocumentToDevice(string ducumentPath, string AppKey)
        {
            string containerPath = Path.Combine(ducumentPath, "Container");
            if (Directory.Exists(containerPath))
            {
                // Sums the bytes to be copied into totalSize. The sum is reset to 0 when the
                // method ends.
                RecCalcuSize(containerPath, ref totalSize);

                progressStatus = "Copy document file";

                DirectoryInfo rootDir = new DirectoryInfo(containerPath);

                // Opens the app connection for this copy and closes it afterwards. If opening
                // fails nothing is copied, but the local folder is still deleted below.
                if (_iPhone.AppConnection(AppKey))
                {
                    try
                    {
                        // The container root maps to the device root /, so each top-level folder
                        // in Container becomes a top-level folder in the app container.
                        CopyAllFiles(rootDir, "/");
                    }
                    catch
                    {
                    }

                    _iPhone.CloseAppConnection();
                }
                else
                {
                    LogMessager.WriteInfo("Open Application Connection Error - Copy Documnet to Device.");
                }

                try
                {
                    // Deletes the whole extraction folder, not just Container, so callers must not
                    // rely on ducumentPath existing afterwards.
                    Directory.Delete(ducumentPath, true);
                }
                catch
                {
                }
                totalSize = 0L;
            }
        }

        /// <summary>
        /// Prepares the source device for compressing and staging. It creates the app's Documents,
        /// Library and tmp folders, plus /ApplicationArchives and /PublicStaging on the source file
        /// system. It is static and works only on the objects passed in, not on this instance's
        /// device.
        /// </summary>
        private static void CreateAppNeedDirectory(IPod SourceIPod, string AppKey, IPhone sourcePhone)
        {
            var existFlag = sourcePhone.CheckAppDirExsit(AppKey, "/Documents");
            if (existFlag == false)
            {
                sourcePhone.CreateAppDir(AppKey, "/Documents");
            }

            existFlag = sourcePhone.CheckAppDirExsit(AppKey, "/Library");
            if (existFlag == false)
            {
                sourcePhone.CreateAppDir(AppKey, "/Library");
            }

            existFlag = sourcePhone.CheckAppDirExsit(AppKey, "/tmp");
            if (existFlag == false)
            {
                sourcePhone.CreateAppDir(AppKey, "/tmp");
            }

            //Create application archives directory
            existFlag = SourceIPod.FileSystem.DirectoryExists("/ApplicationArchives");
            if (existFlag == false)
            {
                SourceIPod.FileSystem.CreateDirectory("/ApplicationArchives");
            }

            existFlag = SourceIPod.FileSystem.DirectoryExists("/PublicStaging");
            if (existFlag == false)
            {
                SourceIPod.FileSystem.CreateDirectory("/PublicStaging");
            }
        }

        /// <summary>
        /// Example: TempFilesPath C:\Temp\S gives C:\Temp\S\App. Directory.CreateDirectory also
        /// creates any missing parent folders.
        /// </summary>
        private void CreateAppTempPath()
        {
            tempPath = _ipod.Session.TempFilesPath;
            tempPath = Path.Combine(tempPath, "App");
            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }
        }

        /// <summary>
        /// Deletes each listed device path in order. The first exception stops the loop and returns
        /// false, and deletions already done stay done. A null or empty list returns true.
        /// </summary>
        public bool DeleteFile(List<string> DeletePathList)
        {
            try
            {
                if (DeletePathList != null && DeletePathList.Count > 0)
                {
                    foreach (var item in DeletePathList)
                    {
                        this._iPhone.DeleteFile(item);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes one device item through the connector. Any exception is turned into false.
        /// </summary>
        public bool DeleteFiles(string DeletePath)
        {
            try
            {
                this._iPhone.DeleteItem(DeletePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes everything under the given device folder through the connector. Any exception is
        /// turned into false.
        /// </summary>
        public bool DeleteFolder(string DeletePath)
        {
            try
            {
                this._iPhone.DeleteAllSubDirAndFiles(DeletePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a whole percentage from byte counts, rounding the ratio to two decimals before
        /// scaling. Example: 512 of 2048 bytes gives 0.25, so 25%, and 1536 of 2048 gives 75%. A
        /// zero fileLength with bytes copied gives infinity, which the cap turns into 100, while 0
        /// of 0 gives NaN, which the cap leaves unchanged.
        /// </summary>
        private void DocumentFilesCopyProgress(long fileLength, long bytesCopied, int byteCopy)
        {
            if (CopyDocumentFileEvent != null)
            {
                double perRes = Math.Round((double)bytesCopied / fileLength, 2) * 100;
                if (perRes > 100)
                {
                    perRes = 100;
                }
                string message = string.Format("Copying {0}({1}%)", copyFileName, perRes);
                CopyDocumentFileEvent(message);
            }
        }

        /// <summary>
        /// Pulls one file from an app's container on the given phone to a local path. Any earlier
        /// local file is deleted first, so a leftover copy cannot count as success; if that
        /// deletion fails the old file stays. Returns true only when the target exists with a
        /// length above zero afterwards.
        /// </summary>
        public bool ExportAppFileToPc(IPhone Phone, string AppKey, string sourceFileName, string targetFileName)
        {
            if (File.Exists(targetFileName))
            {
                try
                {
                    File.Delete(targetFileName);
                }
                catch
                {
                }
            }
            Phone.ExportAppFileToPc(AppKey, sourceFileName, targetFileName);

            FileInfo targetFileInfo = new FileInfo(targetFileName);
            bool result = false;
            if (targetFileInfo.Exists)
            {
                result = targetFileInfo.Length > 0;
            }
            return result;
        }

        /// <summary>
        /// Returns null when there is no connector. Otherwise it returns the connector's listing of
        /// that path inside the app's container.
        /// </summary>
        public List<IPhoneFileInfo> GetAppDirectory(string AppKey, string AppPath)
        {
            List<IPhoneFileInfo> Items = null;
            if (_iPhone != null)
            {
                Items = _iPhone.GetAppDirectory(AppKey, AppPath);
            }
            return Items;
        }

        /// <summary>
        /// Extracts a package's Container folder into a folder under tempPath named after the app.
        /// The folder path is returned with a trailing backslash. The ref entry is only read, for
        /// its name.
        /// </summary>
        private void GetAppDocument(string appLocalPath, ref ApplicationEntry currAppInfo, out string ducumentPath)
        {
            string appName = "";
            if (!string.IsNullOrEmpty(currAppInfo.AppName))
            {
                appName = currAppInfo.AppName;

            }
            else
            {
                // A nameless app gets four random numbers from 65 to 89, appended as decimal text,
                // so the folder name has eight digits, such as 70826689.
                Random random = new Random();
                StringBuilder sBuilder = new StringBuilder();
                for (int i = 0; i < 4; i++)
                {
                    sBuilder.Append(random.Next(65, 90));
                }
                appName = sBuilder.ToString();
            }
            // The name passes through CorrectFileName before it becomes a folder name.
            appName = VelraLixTools.Tool.DirectoryNameValidater.CorrectFileName(appName);

            ducumentPath = Path.Combine(tempPath, appName);
            if (!Directory.Exists(ducumentPath))
            {
                Directory.CreateDirectory(ducumentPath);
            }

            // The trailing separator is added so the path always ends in one. CopyDocumentToDevice
            // later combines it with Container.
            if (!ducumentPath.EndsWith("\\"))
            {
                ducumentPath = ducumentPath + "\\";
            }

            try
            {
                // A nonzero status or an exception is only logged. The folder path is still
                // returned, and CopyDocumentToDevice skips it when no Container folder was
                // produced.
                int systemStatus = ZipClass.UnMakeZipFolder(appLocalPath, "Container", ducumentPath, "");
                if (systemStatus != 0)
                {
                    LogMessager.WriteInfo("Un make app container is error.");
                }
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("Un make app container is error. Exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns null when there is no connector or the key is empty. Otherwise it returns this
        /// device's root info for the app.
        /// </summary>
        public AppRootPath GetAppRootInfo(string Appkey)
        {
            AppRootPath rootInfo = null;
            if ((_iPhone != null) && !string.IsNullOrEmpty(Appkey))
            {
                rootInfo = this._iPhone.GetApplicationRootInfo(Appkey);
            }
            return rootInfo;
        }

        /// <summary>
        /// The guard tests this instance's connector, but the query goes to Phone.
        /// InstallAppBetweenIPod uses this overload to ask the source device.
        /// </summary>
        public AppRootPath GetAppRootInfo(IPhone Phone, string Appkey)
        {
            AppRootPath rootInfo = null;
            if ((_iPhone != null) && !string.IsNullOrEmpty(Appkey))
            {
                rootInfo = Phone.GetApplicationRootInfo(Appkey);
            }
            return rootInfo;
        }

        /// <summary>
        /// Moves an app from sourceIPod to this device. The source's AppManager compresses it into
        /// the source's /ApplicationArchives, the zip is copied between devices to
        /// /PublicStaging/&lt;AppKey&gt;.app here and installed. With All, the Documents, Library
        /// and tmp trees are copied across and the source zip is then removed. DocumentsOnly copies
        /// only the three trees into an app already installed here. Fixed progress values 10, 15,
        /// 25, 35, 60 and 80 are sent through TransSingleValueEvent between stages.
        /// </summary>
        public bool InstallAppBetweenIPod(ArchiveTypeEnum archiveType, ApplicationEntry AppEntry, IPod sourceIPod)
        {
            //Check Application
            Func<ApplicationEntry, bool> func = null;
            copiedSize = 0L;
            totalSize = 0L;
            singleFileSurplusSize = 0L;

            LogMessager.WriteDebug(string.Format("InstallAppBetweenIPod Enter, App name is {0}, App key is {1}", AppEntry.AppName, AppEntry.AppKey));

            var AppName = AppEntry.AppName;

            var AppKey = AppEntry.AppKey;
            //SourceDevice

            ApplicationEntry sourceAppEntry = null;
            var sourceIPhone = sourceIPod.AppObject;

            // An empty cached list is loaded from the source device. Otherwise the cache is
            // replaced with the source AppManager's current DeviceApplist.
            if (SourceAppList == null || SourceAppList.Count == 0)
            {
                var sourAppList = sourceIPhone.LoadDeviceApps(false);
                SourceAppList = sourAppList;
            }
            else
            {
                SourceAppList = sourceIPhone.DeviceApplist;
            }

            // The app must exist on the source device. If it does not, the method reports
            // MSG_App_Not_Exist and then still raises MSG_App_Install_Complete.
            if (SourceAppList != null)
            {
                if (func == null)
                {
                    func = p => p.AppKey == AppKey;
                }
                var queryEntry = SourceAppList.Where(func);
                if ((queryEntry != null) && (queryEntry.ToList().Count > 0))
                {
                    sourceAppEntry = queryEntry.First();
                    LogMessager.WriteDebug(string.Format("App name is {0}, App key is {1} -- is exsit in source ipod.", AppEntry.AppName, AppEntry.AppKey));
                }
                else
                {
                    sourceAppEntry = null;
                    LogMessager.WriteDebug(string.Format("App name is {0}, App key is {1} -- is not exsit in source ipod.", AppEntry.AppName, AppEntry.AppKey));
                }
            }
            else
            {
                sourceAppEntry = null;
                LogMessager.WriteDebug(string.Format("App name is {0}, App key is {1} -- is not exsit in source ipod.", AppEntry.AppName, AppEntry.AppKey));
            }

            ApplicationEntry currAppInfo = AppEntry;
            ApplicationEntry existsAppEntry = null;

            if (sourceAppEntry != null)
            {
                LogMessager.WriteDebug(string.Format("install type is {0}", archiveType));

                // Data-only path: nothing is compressed or installed, and only the three data
                // trees are copied.
                if (archiveType == ArchiveTypeEnum.DocumentsOnly)
                {
                    if (UpdateSingleAppStepEvent != null)
                    {
                        UpdateSingleAppStepEvent();
                    }

                    CheckAppExist(currAppInfo, out existsAppEntry);

                    if (currAppInfo != null)
                    {
                        progressStatus = "MSG_App_CopyData";
                        // The copy happens only when the app is already installed here, meaning
                        // its container root exists on this device.
                        if ((_iPhone.CheckAppDirExsit(AppKey, "/") == true))
                        {
                            // Reports 0 bytes to TransAppValueEvent before the copy starts.
                            OnFileCopyProgress(0L, 0L, 0);

                            // The source connection's result is not checked. Only this device's
                            // connection decides whether the copy runs.
                            sourceIPhone._iPhone.AppConnection(AppKey);

                            if (_iPhone.AppConnection(AppKey))
                            {
                                CopyDocumentToDevice("/Documents", sourceIPod);
                                CopyDocumentToDevice("/Library", sourceIPod);
                                CopyDocumentToDevice("/tmp", sourceIPod);

                                LogMessager.WriteInfo("before1 closeAppConnection");
                                sourceIPhone._iPhone.CloseAppConnection();
                                _iPhone.CloseAppConnection();

                                LogMessager.WriteInfo("before2 closeAppConnection");
                                SuccessResult = true;
                                if (InstallSuccesEvent != null)
                                {
                                    InstallSuccesEvent(SuccessResult);
                                }
                                SuccessResult = true;
                                if (InstallSuccesEvent != null)
                                {
                                    InstallSuccesEvent(SuccessResult);
                                }
                            }
                            else
                            {
                                SuccessResult = false;
                            }
                        }
                        else
                        {
                            SuccessResult = false;
                        }
                    }
                    else
                    {
                        SuccessResult = false;

                        if (AppMessageEvent != null)
                        {
                            AppMessageEvent("MSG_App_Not_Exist", AppKey);
                        }

                        if (AppCompleteEvent != null)
                        {
                            AppCompleteEvent("MSG_App_Install_Complete", ApplicationMode.Install.ToString(), AppKey, false, AppName);
                        }
                    }

                    if (TransSingleValueEvent != null)
                    {
                        TransSingleValueEvent(10);
                    }
                }
                else
                {
                    CheckAppExist(currAppInfo, out existsAppEntry);

                    // The source's root info supplies the bundle folder name used to find
                    // Info.plist. If it is missing, the compatibility check is skipped and
                    // StatusFlag stays true.
                    var rootInfo = GetAppRootInfo(sourceIPhone._iPhone, AppKey);

                    bool StatusFlag = true;

                    if (rootInfo != null && rootInfo.AppName != null)
                    {
                        //Check current device is available for install app
                        bool cmpResult = false;

                        CheckDeviceIsOS8(sourceIPhone._ipod);

                        // Uses the family list and minimum OS already held in AppEntry when both
                        // are present. Otherwise it exports the bundle's Info.plist from the
                        // source into the session temp folder and checks that copy. A failed
                        // export counts as a pass.
                        if (AppEntry.UIDeviceFamily.Count > 0 && !string.IsNullOrEmpty(AppEntry.MinimumOSVersion))
                        {
                            cmpResult = CommonVerifyVersionMethod(AppEntry.MinimumOSVersion, AppEntry.UIDeviceFamily);
                        }
                        else
                        {
                            var currentFile = Path.Combine(this._ipod.Session.TempFilesPath, "Info.plist");
                            var infoPlist = Path.Combine(Path.Combine("/", rootInfo.AppName), "Info.plist");
                            if (ExportAppFileToPc(sourceIPhone._iPhone, AppKey, infoPlist, currentFile))
                            {
                                cmpResult = CheckDeviceAllowInstall(currentFile, AppName);
                            }
                            else
                            {
                                cmpResult = true;
                            }
                        }

                        if (cmpResult)
                        {
                            StatusFlag = true;
                        }
                        else
                        {
                            // On rejection, both results are cleared. CommonVerifyVersionMethod or
                            // CheckDeviceAllowInstall has already raised the message saying why.
                            StatusFlag = false;
                            SuccessResult = false;
                            ConfirmResult = false;
                            LogMessager.WriteInfo("Install App Is Cancels - 2.");
                        }

                        if (TransSingleValueEvent != null)
                        {
                            TransSingleValueEvent(10);
                        }
                    }

                    if (StatusFlag)
                    {
                        // An app already installed here goes through a version comparison. Unlike
                        // InstallApplication, the outcome comes only from the config flags; the
                        // confirm event is raised just to notify, and its return value is ignored.
                        if (existsAppEntry != null)
                        {
                            AppConfigPlist config = new AppConfigPlist(_ipod); //Read config configs

                            if ((string.IsNullOrEmpty(currAppInfo.Version) == false) && (string.IsNullOrEmpty(existsAppEntry.Version) == false))
                            {
                                try
                                {
                                    // Example: incoming 2.0 against installed 1.5 is an upgrade,
                                    // allowed only when IsAppUpgrade is set. 1.5 against 2.0 is a
                                    // downgrade, governed by IsAppDowngrade.
                                    if (new Version(currAppInfo.Version) > new Version(existsAppEntry.Version))
                                    {
                                        if (config.IsAppUpgrade)
                                        {
                                            ConfirmResult = true;
                                        }
                                        else
                                        {
                                            ConfirmResult = false;
                                            SuccessResult = false;
                                        }
                                        LogMessager.WriteInfo("Install App Is Upgrade.");
                                        if (AppCofirmMessageEvent != null)
                                        {
                                            AppCofirmMessageEvent("MSG_App_Exist_Upgrade", AppName);
                                        }
                                    }
                                    else if (new Version(currAppInfo.Version) < new Version(existsAppEntry.Version))
                                    {
                                        if (config.IsAppDowngrade)
                                        {
                                            ConfirmResult = true;
                                        }
                                        else
                                        {
                                            ConfirmResult = false;
                                            SuccessResult = false;
                                        }
                                        LogMessager.WriteInfo("Install App Is Downgrade.");
                                        if (AppCofirmMessageEvent != null)
                                        {
                                            AppCofirmMessageEvent("MSG_App_Exist_Downgrade", AppName);
                                        }
                                    }
                                    else
                                    {
                                        // Same version: unless the config allows importing just
                                        // data, an All request is narrowed to ApplicationOnly. The
                                        // data trees are then not copied after the install.
                                        if (!config.IsAppImportJustData && archiveType == ArchiveTypeEnum.All)
                                        {
                                            archiveType = ArchiveTypeEnum.ApplicationOnly;
                                        }
                                        ConfirmResult = true;
                                        LogMessager.WriteInfo("Install App Is Recovery.");

                                        if (AppCofirmMessageEvent != null)
                                        {
                                            AppCofirmMessageEvent("MSG_App_Exist_Recovery", AppName);
                                        }
                                    }
                                }
                                catch
                                {
                                    // A version that System.Version cannot parse, such as 1.0b,
                                    // lands here and cancels the install. SuccessResult is not
                                    // changed in this case.
                                    ConfirmResult = false;
                                    LogMessager.WriteInfo("App version compare exception.");
                                }
                            }
                            else
                            {
                                // With a version missing on either side, an installed entry with a
                                // key is treated like a same-version recovery.
                                if (!string.IsNullOrEmpty(existsAppEntry.AppKey))
                                {
                                    if (!config.IsAppImportJustData && archiveType == ArchiveTypeEnum.All)
                                    {
                                        archiveType = ArchiveTypeEnum.ApplicationOnly;
                                    }
                                    ConfirmResult = true;
                                    LogMessager.WriteInfo("Install App Is Recovery.");

                                    if (AppCofirmMessageEvent != null)
                                    {
                                        AppCofirmMessageEvent("MSG_App_Exist_Recovery", AppName);
                                    }
                                }
                                else
                                {
                                    // Otherwise ConfirmResult keeps whatever value an earlier call
                                    // left in it, and only a false value marks the run as
                                    // cancelled.
                                    if (ConfirmResult == false)
                                    {
                                        SuccessResult = false;
                                        LogMessager.WriteInfo("Install App Is Cancels - 1.");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The app is not installed here, so there is nothing to confirm.
                            ConfirmResult = true;
                        }

                        if (TransSingleValueEvent != null)
                        {
                            TransSingleValueEvent(15);
                        }
                    }

                    // Both the compatibility check and the confirmation must have passed.
                    // Otherwise MSG_App_Install_Faild is raised.
                    if (StatusFlag && ConfirmResult)
                    {
                        var SIPhone = sourceIPhone._iPhone;

                        progressStatus = "MSG_App_Compress";

                        if (AppMessageEvent != null)
                        {
                            AppMessageEvent(progressStatus);
                        }

                        // Proxy progress from the source device is routed to this instance's
                        // handler, and from there to this instance's TransSingleValueEvent.
                        SIPhone.AppProxyProgreeEvent += OnAppProxyProgressEvent;

                        // The source device needs its container folders and staging folders before
                        // compressing. This device needs its own /PublicStaging to receive the
                        // zip.
                        CreateAppNeedDirectory(sourceIPod, AppKey, SIPhone);
                        if (_ipod.FileSystem.DirectoryExists("/PublicStaging") == false)
                        {
                            _ipod.FileSystem.CreateDirectory("/PublicStaging");
                        }

                        string appArchiverPath = string.Format("/ApplicationArchives/{0}.zip", AppKey);
                        // The zip is staged on this device under the name <AppKey>.app, and the
                        // install call below is given that path.
                        string destinPath = "/PublicStaging/" + AppKey + ".app";

                        if (UpdateSingleAppStepEvent != null)
                        {
                            UpdateSingleAppStepEvent();
                        }

                        if (TransSingleValueEvent != null)
                        {
                            TransSingleValueEvent(25);
                        }

                        if (sourceIPod.FileSystem.FileExists(appArchiverPath))
                        {
                            // Removal and compression on the source use the source AppManager's
                            // IsFinish and socket_fd, so the proxy is opened on the source device.
                            sourceIPhone.IsFinish = false;
                            SIPhone.RemoveApplicationArchive(AppKey, sourceIPhone.socket_fd);
                            sourceIPhone.IsFinish = true;
                        }

                        var result = false;

                        sourceIPhone.IsFinish = false;

                        if (SIPhone.CompressApplication(archiveType, AppKey, sourceIPhone.socket_fd) == false)
                        {
                            result = false;
                        }
                        else
                        {
                            result = true;
                        }

                        sourceIPhone.IsFinish = true;

                        SIPhone.AppProxyProgreeEvent -= OnAppProxyProgressEvent;

                        if (result == true)
                        {
                            if (UpdateSingleAppStepEvent != null)
                            {
                                UpdateSingleAppStepEvent();
                            }

                            if (TransSingleValueEvent != null)
                            {
                                TransSingleValueEvent(35);
                            }

                            progressStatus = "MSG_App_Transfer";

                            if (AppMessageEvent != null)
                            {
                                AppMessageEvent(progressStatus);
                            }

                            _ipod.FileSystem.FileCopyProgress += OnFileCopyProgress;
                            // Copies the archive straight from the source device's drive to this
                            // device's staging path. Chunk counts go to TransAppValueEvent.
                            _ipod.FileSystem.CopyFileDeviceBetween(appArchiverPath, destinPath, sourceIPod.DriveLetter, _ipod.DriveLetter, sourceIPod.FileSystem.GetProvider());
                            _ipod.FileSystem.FileCopyProgress -= OnFileCopyProgress;

                            // The transfer is confirmed by checking for the staged file. If it is
                            // missing, the install is skipped and SuccessResult is false.
                            if (_ipod.FileSystem.FileExists(destinPath))
                            {
                                LogMessager.WriteDebug(string.Format("file {0} is exsit in target device", destinPath));

                                if (UpdateSingleAppStepEvent != null)
                                {
                                    UpdateSingleAppStepEvent();
                                }

                                if (TransSingleValueEvent != null)
                                {
                                    TransSingleValueEvent(60);
                                }

                                progressStatus = "MSG_App_Installing";

                                if (AppMessageEvent != null)
                                {
                                    AppMessageEvent(progressStatus, AppName);
                                }

                                IsFinish = false;
                                _iPhone.AppProxyProgreeEvent += OnAppProxyProgressEvent;
                                // The install call's return value is not read. Success is judged
                                // afterwards by whether the app's container root exists.
                                _iPhone.ApplicationInstall(destinPath, socket_fd);
                                _iPhone.AppProxyProgreeEvent -= OnAppProxyProgressEvent;
                                IsFinish = true;

                                var existFlag = _iPhone.CheckAppDirExsit(AppKey, "/");

                                if (existFlag == true)
                                {
                                    if (UpdateSingleAppStepEvent != null)
                                    {
                                        UpdateSingleAppStepEvent();
                                    }

                                    if (TransSingleValueEvent != null)
                                    {
                                        TransSingleValueEvent(80);
                                    }

                                    progressStatus = "MSG_App_CopyData";

                                    if (AppMessageEvent != null)
                                    {
                                        AppMessageEvent(progressStatus);
                                    }

                                    // Data is copied only for All. ApplicationOnly, including a
                                    // request narrowed above, ends after the install.
                                    if (archiveType == ArchiveTypeEnum.All)
                                    {
                                        OnFileCopyProgress(0L, 0L, 0);

                                        sourceIPhone._iPhone.AppConnection(AppKey);

                                        if (_iPhone.AppConnection(AppKey))
                                        {
                                            CopyDocumentToDevice("/Documents", sourceIPod);
                                            CopyDocumentToDevice("/Library", sourceIPod);
                                            CopyDocumentToDevice("/tmp", sourceIPod);

                                            // The source connection is closed only when this
                                            // device's connection opened. This device's close runs
                                            // in either case.
                                            sourceIPhone._iPhone.CloseAppConnection();
                                        }
                                        _iPhone.CloseAppConnection();
                                    }

                                    SuccessResult = true;
                                    if (InstallSuccesEvent != null)
                                    {
                                        InstallSuccesEvent(SuccessResult);
                                    }
                                }
                                else
                                {
                                    SuccessResult = false;
                                }
                            }
                            else
                            {
                                SuccessResult = false;
                            }

                            // The source zip is removed whenever compression succeeded, whatever
                            // the transfer or install outcome was.
                            progressStatus = "MSG_App_Remove";

                            if (AppMessageEvent != null)
                            {
                                AppMessageEvent(progressStatus);
                            }

                            sourceIPhone.IsFinish = false;
                            sourceIPhone._iPhone.AppProxyProgreeEvent += OnAppProxyProgressEvent;
                            result = sourceIPhone._iPhone.RemoveApplicationArchive(AppKey, sourceIPhone.socket_fd);
                            sourceIPhone._iPhone.AppProxyProgreeEvent -= OnAppProxyProgressEvent;
                            sourceIPhone.IsFinish = true;
                        }

                        // Raised whenever the install went ahead, successful or not. Callers tell
                        // the outcome apart by the return value or InstallSuccesEvent.
                        if (AppCompleteEvent != null)
                        {
                            AppCompleteEvent("MSG_App_Install_Complete", ApplicationMode.Install.ToString(), AppKey, false, AppName);
                        }
                    }
                    else
                    {
                        SuccessResult = false;
                        if (AppCompleteEvent != null)
                        {
                            AppCompleteEvent("MSG_App_Install_Faild", ApplicationMode.Install.ToString(), AppKey, false, AppName);
                        }
                    }
                }
            }
            else
            {
                SuccessResult = false;

                if (AppMessageEvent != null)
                {
                    AppMessageEvent("MSG_App_Not_Exist", AppKey);
                }

                if (AppCompleteEvent != null)
                {
                    AppCompleteEvent("MSG_App_Install_Complete", ApplicationMode.Install.ToString(), AppKey, false, AppName);
                }
            }

            var end = DateTime.Now;
            // Logs the finish time using a 12-hour hour field without an AM/PM marker.
            LogMessager.WriteInfo(end.ToString("yyyy-MM-dd hh:mm:ss"));
            return SuccessResult;
        }

        /// <summary>
        /// Installs from a local package file. The package's metadata gives the AppKey, and any
        /// installed entry with that key leads to an upgrade, downgrade or same-version decision in
        /// which the confirm handler's return value decides. The whole package is copied to
        /// /PublicStaging/&lt;AppKey&gt;.app and installed, with flg passed through. With All, the
        /// Container folder extracted from the package is then pushed into the app.
        /// </summary>
        public bool InstallApplication(ArchiveTypeEnum archiveType, LormeMex.Parsers.Application.AppModel AppItem, bool isLastDate, bool flg)
        {
            copiedSize = 0L;
            totalSize = 0L;
            singleFileSurplusSize = 0L;

            var AppName = AppItem.AppName;
            string AppKey = "";
            //Check Application here
            ApplicationEntry currAppInfo = null;
            ApplicationEntry existAppInfo = null;
            // Fills currAppInfo from the package metadata and existAppInfo from DeviceApplist by
            // that key.
            CheckAppExist(AppItem.LocationPath, out currAppInfo, out existAppInfo);
            if (currAppInfo != null)
            {
                AppKey = currAppInfo.AppKey;
                // An empty bundle id falls back to the display name as the key. That key then
                // names the staged file and addresses the app container.
                if (string.IsNullOrEmpty(AppKey))
                {
                    AppKey = AppItem.AppName;
                }
            }
            else
            {
                AppKey = "unknown";
            }

            // Data-only path: the app must already be installed, both in DeviceApplist and as an
            // existing container root.
            if (archiveType == ArchiveTypeEnum.DocumentsOnly)
            {
                if (existAppInfo != null)
                {
                    string ducumentPath = "";
                    GetAppDocument(AppItem.LocationPath, ref currAppInfo, out ducumentPath);
                    // Checks that the app's container root exists on the device before pushing
                    // data into it.
                    if (_iPhone.CheckAppDirExsit(AppKey, "/") == true)
                    {
                        if (!string.IsNullOrEmpty(ducumentPath))
                        {
                            CopyDocumentToDevice(ducumentPath, AppKey);
                        }
                        SuccessResult = true;
                    }
                    else
                    {
                        SuccessResult = false;
                        OnAppMessageEvent("MSG_App_Not_Exist", AppName);
                    }
                }
                else
                {
                    SuccessResult = false;
                    OnAppMessageEvent("MSG_App_Not_Exist", AppName);
                }
            }
            else
            {
                if (currAppInfo == null)
                {
                    OnAppMessageEvent("MSG_App_Not_Exist", AppName);
                    SuccessResult = false;
                }
                else
                {
                    if (existAppInfo != null)
                    {
                        AppConfigPlist config = new AppConfigPlist(_ipod);
                        if ((string.IsNullOrEmpty(currAppInfo.Version) == false) && (string.IsNullOrEmpty(existAppInfo.Version) == false))
                        {
                            try
                            {
                                // Example: 3.1 against installed 3.0.5 is an upgrade, because the
                                // minor number 1 beats 0. It still needs IsAppUpgrade and, when a
                                // handler is attached, its true answer.
                                if (new Version(currAppInfo.Version) > new Version(existAppInfo.Version))
                                {
                                    if (config.IsAppUpgrade)
                                    {
                                        if (AppCofirmMessageEvent != null)
                                        {
                                            ConfirmResult = AppCofirmMessageEvent("MSG_App_Exist_Upgrade", AppName);
                                        }
                                        else
                                        {
                                            ConfirmResult = true;
                                        }
                                    }
                                    else
                                    {
                                        // Upgrades disabled in the config cancel the install
                                        // without asking the handler.
                                        ConfirmResult = false;
                                        SuccessResult = false;
                                    }
                                }
                                else if (new Version(currAppInfo.Version) < new Version(existAppInfo.Version))
                                {
                                    if (config.IsAppDowngrade)
                                    {
                                        if (AppCofirmMessageEvent != null)
                                        {
                                            ConfirmResult = AppCofirmMessageEvent("MSG_App_Exist_Downgrade", AppName);
                                        }
                                        else
                                        {
                                            ConfirmResult = true;
                                        }
                                    }
                                    else
                                    {
                                        ConfirmResult = false;
                                        SuccessResult = false;
                                    }
                                }
                                else
                                {
                                    if (!config.IsAppImportJustData && (archiveType == ArchiveTypeEnum.All))
                                    {
                                        archiveType = ArchiveTypeEnum.ApplicationOnly;
                                    }

                                    // With no handler attached, the install proceeds.
                                    if (AppCofirmMessageEvent != null)
                                    {
                                        ConfirmResult = AppCofirmMessageEvent("MSG_App_Exist_Recovery", AppName);
                                    }
                                    else
                                    {
                                        ConfirmResult = true;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // An unparsable version cancels the install. The exception is
                                // logged.
                                ConfirmResult = false;
                                LogMessager.WriteInfo("Install Application Is Error. Exception:" + ex.Message);
                            }
                        }
                        else
                        {
                            // With a version missing on either side, an entry with a non-null key
                            // is treated as same version. With no handler attached, ConfirmResult
                            // keeps its earlier value here.
                            if (existAppInfo.AppKey != null)
                            {
                                if (!config.IsAppImportJustData && (archiveType == ArchiveTypeEnum.All))
                                {
                                    archiveType = ArchiveTypeEnum.ApplicationOnly;
                                }

                                if (AppCofirmMessageEvent != null)
                                {
                                    ConfirmResult = AppCofirmMessageEvent("MSG_App_Exist_Recovery", AppName);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The app is not installed, so the install proceeds without asking.
                        ConfirmResult = true;
                    }
                }

                if (ConfirmResult)
                {
                    string ducumentPath = "";
                    // The documents are extracted here and copied to the device after a full
                    // install.
                    GetAppDocument(AppItem.LocationPath, ref currAppInfo, out ducumentPath);

                    if (_ipod.FileSystem.DirectoryExists("/PublicStaging") == false)
                    {
                        _ipod.FileSystem.CreateDirectory("/PublicStaging");
                    }
                    string targetFilePath = "/PublicStaging/" + AppKey + ".app";
                    // The whole local package is copied to the device's staging folder. The file
                    // check below decides whether the install is attempted.
                    _ipod.FileSystem.CopyFileToDevice(AppItem.LocationPath, targetFilePath);
                    if (_ipod.FileSystem.FileExists(targetFilePath))
                    {
                        IsFinish = false;
                        _iPhone.AppProxyProgreeEvent += OnAppProxyProgressEvent;
                        // flg is passed to the install call unchanged. The call runs inside a
                        // proxy session that IsFinish opens and closes around it.
                        bool resultInstall = _iPhone.ApplicationInstall(targetFilePath, socket_fd, flg);
                        _iPhone.AppProxyProgreeEvent -= OnAppProxyProgressEvent;
                        IsFinish = true;
                        if (resultInstall)
                        {
                            SuccessResult = true;
                            if ((archiveType == ArchiveTypeEnum.All) && !string.IsNullOrEmpty(ducumentPath))
                            {
                                CopyDocumentToDevice(ducumentPath, AppKey);
                            }
                        }
                        else
                        {
                            // Any install failure is reported as MSG_App_Authentication_Invalid,
                            // whatever the underlying cause.
                            OnAppMessageEvent("MSG_App_Authentication_Invalid", null);
                            SuccessResult = false;
                        }
                    }
                    else
                    {
                        OnAppMessageEvent("MSG_App_Install_Error", null);
                        SuccessResult = false;
                    }

                    try
                    {
                        // Removes the extraction folder if it is still present.
                        // CopyDocumentToDevice may already have deleted it.
                        if (!string.IsNullOrEmpty(ducumentPath) && Directory.Exists(ducumentPath))
                        {
                            Directory.Delete(ducumentPath, true);
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    SuccessResult = false;
                    ConfirmResult = false;
                    // Cancellation is reported through MSG_App_TransInfo_Cancels, not through the
                    // completion event.
                    if (AppMessageEvent != null)
                    {
                        AppMessageEvent("MSG_App_TransInfo_Cancels", AppName);
                    }
                }
            }
            return SuccessResult;
        }

        /// <summary>
        /// Follows the same decisions and steps as InstallApplication except for the install call.
        /// It opens its own proxy with AppStartInstallProxyNew into local fd and service variables,
        /// installs with false instead of flg, and stops that proxy directly instead of through
        /// IsFinish.
        /// </summary>
        public bool InstallApplicationNew(ArchiveTypeEnum archiveType, LormeMex.Parsers.Application.AppModel AppItem, bool isLastDate, bool flg)
        {
            copiedSize = 0L;
            totalSize = 0L;
            singleFileSurplusSize = 0L;

            var AppName = AppItem.AppName;
            string AppKey = "";
            //Check Application here
            ApplicationEntry currAppInfo = null;
            ApplicationEntry existAppInfo = null;
            CheckAppExist(AppItem.LocationPath, out currAppInfo, out existAppInfo);
            if (currAppInfo != null)
            {
                AppKey = currAppInfo.AppKey;
                if (string.IsNullOrEmpty(AppKey))
                {
                    AppKey = AppItem.AppName;
                }
            }
            else
            {
                AppKey = "unknown";
            }

            if (archiveType == ArchiveTypeEnum.DocumentsOnly)
            {
                if (existAppInfo != null)
                {
                    string ducumentPath = "";
                    GetAppDocument(AppItem.LocationPath, ref currAppInfo, out ducumentPath);
                    if (_iPhone.CheckAppDirExsit(AppKey, "/") == true)
                    {
                        if (!string.IsNullOrEmpty(ducumentPath))
                        {
                            CopyDocumentToDevice(ducumentPath, AppKey);
                        }
                        SuccessResult = true;
                    }
                    else
                    {
                        SuccessResult = false;
                        OnAppMessageEvent("MSG_App_Not_Exist", AppName);
                    }
                }
                else
                {
                    SuccessResult = false;
                    OnAppMessageEvent("MSG_App_Not_Exist", AppName);
                }
            }
            else
            {
                if (currAppInfo == null)
                {
                    OnAppMessageEvent("MSG_App_Not_Exist", AppName);
                    SuccessResult = false;
                }
                else
                {
                    if (existAppInfo != null)
                    {
                        AppConfigPlist config = new AppConfigPlist(_ipod);
                        if ((string.IsNullOrEmpty(currAppInfo.Version) == false) && (string.IsNullOrEmpty(existAppInfo.Version) == false))
                        {
                            try
                            {
                                if (new Version(currAppInfo.Version) > new Version(existAppInfo.Version))
                                {
                                    if (config.IsAppUpgrade)
                                    {
                                        if (AppCofirmMessageEvent != null)
                                        {
                                            ConfirmResult = AppCofirmMessageEvent("MSG_App_Exist_Upgrade", AppName);
                                        }
                                        else
                                        {
                                            ConfirmResult = true;
                                        }
                                    }
                                    else
                                    {
                                        ConfirmResult = false;
                                        SuccessResult = false;
                                    }
                                }
                                else if (new Version(currAppInfo.Version) < new Version(existAppInfo.Version))
                                {
                                    if (config.IsAppDowngrade)
                                    {
                                        if (AppCofirmMessageEvent != null)
                                        {
                                            ConfirmResult = AppCofirmMessageEvent("MSG_App_Exist_Downgrade", AppName);
                                        }
                                        else
                                        {
                                            ConfirmResult = true;
                                        }
                                    }
                                    else
                                    {
                                        ConfirmResult = false;
                                        SuccessResult = false;
                                    }
                                }
                                else
                                {
                                    if (!config.IsAppImportJustData && (archiveType == ArchiveTypeEnum.All))
                                    {
                                        archiveType = ArchiveTypeEnum.ApplicationOnly;
                                    }

                                    if (AppCofirmMessageEvent != null)
                                    {
                                        ConfirmResult = AppCofirmMessageEvent("MSG_App_Exist_Recovery", AppName);
                                    }
                                    else
                                    {
                                        ConfirmResult = true;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ConfirmResult = false;
                                LogMessager.WriteInfo("Install Application Is Error. Exception:" + ex.Message);
                            }
                        }
                        else
                        {
                            if (existAppInfo.AppKey != null)
                            {
                                if (!config.IsAppImportJustData && (archiveType == ArchiveTypeEnum.All))
                                {
                                    archiveType = ArchiveTypeEnum.ApplicationOnly;
                                }

                                if (AppCofirmMessageEvent != null)
                                {
                                    ConfirmResult = AppCofirmMessageEvent("MSG_App_Exist_Recovery", AppName);
                                }
                            }
                        }
                    }
                    else
                    {
                        ConfirmResult = true;
                    }
                }

                if (ConfirmResult)
                {
                    string ducumentPath = "";
                    GetAppDocument(AppItem.LocationPath, ref currAppInfo, out ducumentPath);

                    if (_ipod.FileSystem.DirectoryExists("/PublicStaging") == false)
                    {
                        _ipod.FileSystem.CreateDirectory("/PublicStaging");
                    }
                    string targetFilePath = "/PublicStaging/" + AppKey + ".app";
                    _ipod.FileSystem.CopyFileToDevice(AppItem.LocationPath, targetFilePath);
                    if (_ipod.FileSystem.FileExists(targetFilePath))
                    {
                        _iPhone.AppProxyProgreeEvent += OnAppProxyProgressEvent;
                        int fd = 0;
                        // This local service hides the field of the same name, so the IsFinish
                        // setter never sees this handle. AppStopInstallProxy below closes it.
                        int service = 0;
                        _iPhone.AppStartInstallProxyNew(ref fd, ref service);
                        bool resultInstall = _iPhone.ApplicationInstall(targetFilePath, fd, false);
                        _iPhone.AppStopInstallProxy(service);
                        _iPhone.AppProxyProgreeEvent -= OnAppProxyProgressEvent;
                        // Setting IsFinish to true clears socket_fd and stops the instance proxy
                        // only if one is open. The local proxy was already stopped above.
                        IsFinish = true;
                        if (resultInstall)
                        {
                            SuccessResult = true;
                            if ((archiveType == ArchiveTypeEnum.All) && !string.IsNullOrEmpty(ducumentPath))
                            {
                                CopyDocumentToDevice(ducumentPath, AppKey);
                            }
                        }
                        else
                        {
                            OnAppMessageEvent("MSG_App_Authentication_Invalid", null);
                            SuccessResult = false;
                        }
                    }
                    else
                    {
                        OnAppMessageEvent("MSG_App_Install_Error", null);
                        SuccessResult = false;
                    }

                    try
                    {
                        if (!string.IsNullOrEmpty(ducumentPath) && Directory.Exists(ducumentPath))
                        {
                            Directory.Delete(ducumentPath, true);
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    SuccessResult = false;
                    ConfirmResult = false;
                    if (AppMessageEvent != null)
                    {
                        AppMessageEvent("MSG_App_TransInfo_Cancels", AppName);
                    }
                }
            }
            return SuccessResult;
        }

        /// <summary>
        /// Rebuilds DeviceApplist in two passes. ParseAppList gives one entry per app key, then
        /// AgentReadAppsInfo supplies sizes, name, version, minimum OS and family for keys present
        /// in both sources. Keys missing from either source are dropped, and the list follows the
        /// agent dictionary's order. It returns null without touching DeviceApplist when there is
        /// no connector or either source fails.
        /// </summary>
        public List<ApplicationEntry> LoadDeviceApps(bool isLoadName)
        {
            var appNameList = new List<ApplicationEntry>();

            List<ApplicationEntry> resuls = null;

            if (_iPhone == null)
            {
                return null;
            }

            appNameList = ParseAppList();

            if (appNameList == null)
            {
                LogMessager.WriteInfo("Read Device Apps XML Is Error.");
                return null;
            }

            Dictionary<string, object> byteData = null;
            try
            {
                byteData = _iPhone.AgentReadAppsInfo();
            }
            catch (Exception ex)
            {
                byteData = null;
                LogMessager.WriteInfo("Read Device Application Exception. Exception:" + ex.Message);
            }

            if (byteData == null)
            {
                LogMessager.WriteInfo("Read Device Apps Dictionary Is Error.");
                return null;
            }

            // The list is emptied only after both sources have been read, so a failed read keeps
            // the previous list.
            this.DeviceApplist.Clear();

            foreach (var item in byteData)
            {
                var keyItem = appNameList.Find(a => a.AppKey == item.Key);

                if (keyItem != null)
                {
                    if (item.Value is Dictionary<string, object>)
                    {
                        Dictionary<string, object> valueItem = item.Value as Dictionary<string, object>;
                        if (valueItem.ContainsKey("StaticDiskUsage"))
                        {
                            // The cast unboxes only a boxed long. A size stored as any other type
                            // throws InvalidCastException, which is not caught in this method.
                            keyItem.AppSize = valueItem["StaticDiskUsage"] == null ? 0 : (long)valueItem["StaticDiskUsage"];
                        }
                        if (valueItem.ContainsKey("DynamicDiskUsage"))
                        {
                            keyItem.DocumentSize = valueItem["DynamicDiskUsage"] == null ? 0 : (long)valueItem["DynamicDiskUsage"];
                        }
                        if (valueItem.ContainsKey("CFBundleDisplayName"))
                        {
                            keyItem.AppName = valueItem["CFBundleDisplayName"] == null ? "" : valueItem["CFBundleDisplayName"].ToString();
                        }

                        if (valueItem.ContainsKey("CFBundleVersion"))
                        {
                            keyItem.Version = valueItem["CFBundleVersion"] == null ? "" : valueItem["CFBundleVersion"].ToString();
                        }
                        if (valueItem.ContainsKey("MinimumOSVersion"))
                        {
                            keyItem.MinimumOSVersion = valueItem["MinimumOSVersion"] == null ? "" : valueItem["MinimumOSVersion"].ToString();
                        }
                        if (valueItem.ContainsKey("UIDeviceFamily"))
                        {
                            var value = valueItem["UIDeviceFamily"];
                            if (value != null && value is List<object>)
                            {
                                keyItem.UIDeviceFamily = value as List<object>;
                            }
                        }
                    }
                    // A key whose value is not a dictionary is still added, with only the
                    // ParseAppList data.
                    DeviceApplist.Add(keyItem);
                }
            }

            if (DeviceApplist != null && DeviceApplist.Count > 0)
            {
                try
                {
                    if (_ipod.AppTools == null)
                    {
                        _ipod.AppTools = new AppInfoTools(_ipod);
                    }

                    // Fills AppTools' name data, creating AppTools on first use, before any
                    // display names are read from it.
                    _ipod.AppTools.GetDeskTopAppNames(isLoadName);

                    foreach (var item in this.DeviceApplist)
                    {
                        // Overwrites every name, including one taken from CFBundleDisplayName,
                        // with AppTools' value for the key. Any exception is logged and leaves the
                        // names as they were before the failing call.
                        item.AppName = _ipod.AppTools.GetAppDisplayName(item.AppKey);
                    }
                }
                catch (Exception ex)
                {
                    LogMessager.WriteInfo("Read Device App DisplayName Error. Exception:" + ex.Message);
                }
            }

            resuls = DeviceApplist;
            return resuls;
        }

        /// <summary>
        /// Raises AppMessageEvent only when a handler is attached, passing the parameters through
        /// as the params array.
        /// </summary>
        private void OnAppMessageEvent(string MessID, params object[] Parms)
        {
            if (AppMessageEvent != null)
            {
                AppMessageEvent(MessID, Parms);
            }
        }

        /// <summary>
        /// Parses each proxy progress payload as a plist and forwards PercentComplete as a number
        /// to TransSingleValueEvent. Example: PercentComplete 40 sends 40. Without that key
        /// percentComplete stays empty, Int64.Parse throws, and the exception is logged, as is any
        /// parse failure.
        /// </summary>
        private void OnAppProxyProgressEvent(byte[] Data)
        {
            string percentComplete = "";
            Dictionary<string, object> info = null;

            try
            {
                info = (Dictionary<string, object>)PListReadWrite.readPlist(Data);

                if (info != null && info.Count() > 0)
                {
                    if (info.ContainsKey("PercentComplete"))
                    {
                        percentComplete = info["PercentComplete"].ToString();
                    }
                }

                if (TransSingleValueEvent != null)
                {
                    long transValue = Int64.Parse(percentComplete);
                    TransSingleValueEvent(transValue);
                }
            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.ERROR);
            }
        }

        /// <summary>
        /// Only the third argument reaches TransAppValueEvent; the two totals are not forwarded.
        /// </summary>
        private void OnFileCopyProgress(long totalsize, long copiedsize, int byteCopy)
        {
            if (TransAppValueEvent != null)
            {
                TransAppValueEvent(byteCopy);
            }
        }

        /// <summary>
        /// Empties and nulls both lists when they hold items, then forces a garbage collection. An
        /// already empty list is left in place. While DeviceApplist is null, the null-checking
        /// lookups treat every app as missing.
        /// </summary>
        public void OnReleaseData()
        {
            if (DeviceApplist != null && DeviceApplist.Count > 0)
            {
                DeviceApplist.Clear();
                DeviceApplist = null;
            }

            if (SourceAppList != null && SourceAppList.Count > 0)
            {
                SourceAppList.Clear();
                SourceAppList = null;
            }

            GC.Collect();
        }

        /// <summary>
        /// Opens a connection to the app's container on this device. CopyAllFiles and the data
        /// copies need this connection.
        /// </summary>
        public bool OpenAppConnection(string AppKey)
        {
            bool result = _iPhone.AppConnection(AppKey);
            return result;
        }

        /// <summary>
        /// Reads the raw application data from the device and parses it with PraseAppXml. It
        /// returns null when there is no connector, no data or an exception.
        /// </summary>
        public List<ApplicationEntry> ParseAppList()
        {
            List<ApplicationEntry> resuls = null;
            if (this._iPhone != null)
            {
                try
                {
                    byte[] SourceData = _iPhone.GetApplicationContent();
                    if (SourceData != null)
                    {
                        resuls = PraseAppXml(SourceData);
                    }
                }
                catch (Exception ex)
                {
                    LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.ERROR);
                }
            }

            return resuls;
        }

        /// <summary>
        /// Converts the plist bytes to XML form and reads them as a dictionary keyed by bundle id.
        /// It makes one entry per key with the name (CFBundleDisplayName, else CFBundleName),
        /// version and minimum OS. A conversion or parse failure returns an empty list, not null.
        /// </summary>
        private List<ApplicationEntry> PraseAppXml(byte[] XmlBytes)
        {
            List<ApplicationEntry> applistData = new List<ApplicationEntry>();

            Dictionary<string, object> appData = null;

            try
            {
                byte[] data = _iPhone.FormatPlistToXMLData(XmlBytes);
                if (data != null && data.Length > 0)
                {
                    appData = (Dictionary<string, object>)PListReadWrite.readPlist(data);
                }
            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.ERROR);
            }

            if (appData != null && appData.Count > 0)
            {

                foreach (var item in appData)
                {
                    ApplicationEntry currApp = new ApplicationEntry();
                    currApp.AppKey = item.Key;
                    var valueItem = item.Value as Dictionary<string, object>;
                    if (valueItem != null && valueItem.Count > 0)
                    {
                        if (valueItem.ContainsKey("CFBundleDisplayName"))
                        {
                            // A key that is present but holds null throws here from ToString, and
                            // nothing in this method catches it.
                            currApp.AppName = valueItem["CFBundleDisplayName"].ToString();
                        }
                        else
                        {
                            if (valueItem.ContainsKey("CFBundleName"))
                                currApp.AppName = valueItem["CFBundleName"].ToString();
                        }

                        if (valueItem.ContainsKey("CFBundleVersion"))
                        {
                            currApp.Version = valueItem["CFBundleVersion"].ToString();
                        }
                        if (valueItem.ContainsKey("MinimumOSVersion"))
                        {
                            currApp.MinimumOSVersion = valueItem["MinimumOSVersion"].ToString();
                        }
                    }

                    applistData.Add(currApp);
                }
            }
            return applistData;
        }

        /// <summary>
        /// Builds a new list from AgentReadAppsInfo alone and leaves DeviceApplist unchanged. Each
        /// agent key yields an entry, even when its value is not a dictionary. AppKey is not set on
        /// these entries, so they cannot be matched by key.
        /// </summary>
        public List<ApplicationEntry> QueryInstallApps(bool isLoadName)
        {
            var appNameList = new List<ApplicationEntry>();

            List<ApplicationEntry> resuls = null;
            if (_iPhone == null)
            {
                return null;
            }

            Dictionary<string, object> byteData = null;
            try
            {
                byteData = _iPhone.AgentReadAppsInfo();
            }
            catch (Exception ex)
            {
                byteData = null;
                LogMessager.WriteInfo("Read Device Application Exception. Exception:" + ex.Message);
            }

            if (byteData == null)
            {
                LogMessager.WriteInfo("Read Device Apps Dictionary Is Error.");
                return null;
            }

            foreach (var item in byteData)
            {
                ApplicationEntry currApp = new ApplicationEntry();
                if (item.Value is Dictionary<string, object>)
                {
                    Dictionary<string, object> valueItem = item.Value as Dictionary<string, object>;
                    if (valueItem.ContainsKey("StaticDiskUsage"))
                    {
                        currApp.AppSize = valueItem["StaticDiskUsage"] == null ? 0 : (long)valueItem["StaticDiskUsage"];
                    }
                    if (valueItem.ContainsKey("DynamicDiskUsage"))
                    {
                        currApp.DocumentSize = valueItem["DynamicDiskUsage"] == null ? 0 : (long)valueItem["DynamicDiskUsage"];
                    }
                    if (valueItem.ContainsKey("CFBundleDisplayName"))
                    {
                        currApp.AppName = valueItem["CFBundleDisplayName"] == null ? "" : valueItem["CFBundleDisplayName"].ToString();
                    }

                    if (valueItem.ContainsKey("CFBundleVersion"))
                    {
                        currApp.Version = valueItem["CFBundleVersion"] == null ? "" : valueItem["CFBundleVersion"].ToString();
                    }
                    if (valueItem.ContainsKey("MinimumOSVersion"))
                    {
                        currApp.MinimumOSVersion = valueItem["MinimumOSVersion"] == null ? "" : valueItem["MinimumOSVersion"].ToString();
                    }
                    if (valueItem.ContainsKey("UIDeviceFamily"))
                    {
                        var value = valueItem["UIDeviceFamily"];
                        if (value != null && value is List<object>)
                        {
                            currApp.UIDeviceFamily = value as List<object>;
                        }
                    }
                }
                appNameList.Add(currApp);
            }
            resuls = appNameList;
            return resuls;
        }

        /// <summary>
        /// Adds the byte length of every file below FolderPath, including subfolders, to totalSize.
        /// Example: 100 bytes at the top and 50 in a subfolder add 150. A file whose length cannot
        /// be read counts as 0, while a folder that cannot be listed throws to the caller.
        /// </summary>
        private void RecCalcuSize(string FolderPath, ref long totalSize)
        {
            string[] files = Directory.GetFiles(FolderPath);
            long currSize = 0;
            if (files != null)
            {
                foreach (var file in files)
                {
                    if (File.Exists(file))
                    {
                        try
                        {
                            currSize = new FileInfo(file).Length;
                        }
                        catch
                        {
                            currSize = 0;
                        }
                        totalSize = totalSize + currSize;
                    }
                }
            }

            var DirList = Directory.GetDirectories(FolderPath);

            if (DirList != null)
            {
                foreach (var dir in DirList)
                {
                    RecCalcuSize(dir, ref totalSize);
                }
            }
        }

        /// <summary>
        /// Reinstalls an app that is already installed. It compresses the app ApplicationOnly into
        /// /ApplicationArchives, copies the zip to /PublicStaging/&lt;AppKey&gt;.zip, uninstalls,
        /// then installs from the staged zip. Success means the container root exists again after
        /// the install. If the container still exists after the uninstall, no install is attempted.
        /// MSG_App_Uninstall_Complete is raised at the end in every case.
        /// </summary>
        public bool ReinstallAppplication(string AppKey)
        {
            Func<ApplicationEntry, bool> func = null;
            ApplicationEntry currAppInfo = null;
            copiedSize = 0L;
            totalSize = 0L;
            singleFileSurplusSize = 0L;
            // Starts false. Only the final container check sets it to true.
            SuccessResult = false;

            if (DeviceApplist != null)
            {
                if (func == null)
                {
                    func = p => p.AppKey == AppKey;
                }
                var queryApp = DeviceApplist.Where(func);
                if ((queryApp != null) && (queryApp.ToList().Count > 0))
                {
                    currAppInfo = queryApp.First();
                }
                else
                {
                    currAppInfo = null;
                }
            }
            else
            {
                currAppInfo = null;
            }

            if (currAppInfo != null)
            {
                if (_ipod.FileSystem.DirectoryExists("/ApplicationArchives") == false)
                {
                    _ipod.FileSystem.CreateDirectory("/ApplicationArchives");
                }
                if (_ipod.FileSystem.DirectoryExists("/PublicStaging") == false)
                {
                    _ipod.FileSystem.CreateDirectory("/PublicStaging");
                }

                string appArchiverPath = string.Format(@"/ApplicationArchives/{0}.zip", AppKey);
                string publicArchiverPath = string.Format(@"/PublicStaging/{0}.zip", AppKey);

                if (UpdateSingleAppStepEvent != null)
                {
                    UpdateSingleAppStepEvent();
                }

                _iPhone.AppProxyProgreeEvent += OnAppProxyProgressEvent;

                bool result = false;

                if (_ipod.FileSystem.FileExists(appArchiverPath))
                {
                    IsFinish = false;
                    result = _iPhone.RemoveApplicationArchive(AppKey, socket_fd);
                    IsFinish = true;
                }

                // A staging zip left from an earlier run is deleted before the new one is made.
                if (_ipod.FileSystem.FileExists(publicArchiverPath))
                {
                    IsFinish = false;
                    _iPhone.DeleteFile(publicArchiverPath);
                    IsFinish = true;
                }

                IsFinish = false;
                if (_iPhone.CompressApplication(ArchiveTypeEnum.ApplicationOnly, AppKey, socket_fd) == false)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }

                IsFinish = true;

                _iPhone.AppProxyProgreeEvent -= OnAppProxyProgressEvent;

                // The staged copy is made only when compression reported success and the archive
                // exists on the device.
                if (result && _ipod.FileSystem.FileExists(appArchiverPath))
                {
                    IsFinish = false;
                    // Copies the zip on the device from the archive folder to the staging folder,
                    // inside a proxy session.
                    _iPhone.CopyFile(appArchiverPath, publicArchiverPath);
                    IsFinish = true;
                    if (_ipod.FileSystem.FileExists(publicArchiverPath))
                    {
                        if (UpdateSingleAppStepEvent != null)
                        {
                            UpdateSingleAppStepEvent();
                        }

                        IsFinish = false;
                        _iPhone.AppProxyProgreeEvent += OnAppProxyProgressEvent;
                        _iPhone.ApplicationUninstall(AppKey, socket_fd);
                        _iPhone.AppProxyProgreeEvent -= OnAppProxyProgressEvent;
                        IsFinish = true;

                        var existFlag = _iPhone.CheckAppDirExsit(AppKey, "/");
                        // The uninstall counts only when the container root is gone. Otherwise the
                        // staged zip is left uninstalled and removed below.
                        if ((existFlag != true))
                        {
                            if (UpdateSingleAppStepEvent != null)
                            {
                                UpdateSingleAppStepEvent();
                            }

                            IsFinish = false;
                            _iPhone.AppProxyProgreeEvent += OnAppProxyProgressEvent;
                            _iPhone.ApplicationInstall(publicArchiverPath, socket_fd);
                            _iPhone.AppProxyProgreeEvent -= OnAppProxyProgressEvent;
                            IsFinish = true;
                            existFlag = _iPhone.CheckAppDirExsit(AppKey, "/");
                            if ((existFlag == true))
                            {
                                SuccessResult = true;

                                if (InstallSuccesEvent != null)
                                {
                                    InstallSuccesEvent(SuccessResult);
                                }
                            }
                        }
                    }
                }

                // Both zips are cleaned up whatever happened above, each under its own proxy
                // session.
                if (_ipod.FileSystem.FileExists(appArchiverPath))
                {
                    IsFinish = false;
                    _iPhone.RemoveApplicationArchive(AppKey, socket_fd);
                    IsFinish = true;
                }

                if (_ipod.FileSystem.FileExists(publicArchiverPath))
                {
                    IsFinish = false;
                    _iPhone.DeleteFile(publicArchiverPath);
                    IsFinish = true;
                }
            }

            if (AppCompleteEvent != null)
            {
                AppCompleteEvent("MSG_App_Uninstall_Complete", ApplicationMode.Uninstall.ToString(), AppKey, false, (currAppInfo != null) ? currAppInfo.AppName : AppKey);
            }
            return SuccessResult;
        }

        /// <summary>
        /// Removes the app's archive on the device inside a proxy session that IsFinish opens and
        /// closes.
        /// </summary>
        public bool RemoveAppArchive(string appKey)
        {
            bool result = false;

            IsFinish = false;
            result = _iPhone.RemoveApplicationArchive(appKey, socket_fd);
            IsFinish = true;

            return result;
        }

        /// <summary>
        /// Uninstalls an app listed in DeviceApplist. Success means the app's container root is
        /// gone afterwards, and on success the entry is removed from DeviceApplist. Unknown apps
        /// and a null list raise MSG_App_Not_Exist with AppName.
        /// </summary>
        public bool RemoveApplication(string AppKey, string AppName, bool isLastDate)
        {
            //Check Application
            Func<ApplicationEntry, bool> func = null;
            ApplicationEntry currAppInfo = null;
            copiedSize = 0L;
            totalSize = 0L;
            singleFileSurplusSize = 0L;

            if (DeviceApplist != null)
            {
                if (func == null)
                {
                    func = p => p.AppKey == AppKey;
                }
                var queryApp = DeviceApplist.Where(func);
                if ((queryApp != null) && (queryApp.ToList().Count > 0))
                {
                    currAppInfo = queryApp.First();
                }
                else
                {
                    currAppInfo = null;
                }

                if (currAppInfo != null)
                {
                    if (UpdateSingleAppStepEvent != null)
                    {
                        UpdateSingleAppStepEvent();
                    }

                    IsFinish = false;
                    _iPhone.AppProxyProgreeEvent += OnAppProxyProgressEvent;
                    // The uninstall call's return value is not read. The container check below
                    // decides the result.
                    _iPhone.ApplicationUninstall(AppKey, socket_fd);
                    _iPhone.AppProxyProgreeEvent -= OnAppProxyProgressEvent;
                    IsFinish = true;

                    var existFlag = _iPhone.CheckAppDirExsit(AppKey, "/");
                    if ((existFlag == true))
                    {
                        SuccessResult = false;
                    }
                    else
                    {
                        SuccessResult = true;
                    }

                    if (AppCompleteEvent != null)
                    {
                        AppCompleteEvent("MSG_App_Uninstall_Complete", ApplicationMode.Uninstall.ToString(), AppKey, isLastDate, currAppInfo.AppName);
                    }
                }
                else
                {
                    SuccessResult = false;

                    if (AppMessageEvent != null)
                    {
                        AppMessageEvent("MSG_App_Not_Exist", AppName);
                    }
                }
            }
            else
            {
                SuccessResult = false;
                if (AppMessageEvent != null)
                {
                    AppMessageEvent("MSG_App_Not_Exist", AppName);
                }
            }

            if (SuccessResult)
            {
                // On success currAppInfo came from DeviceApplist above, so this removes that same
                // entry.
                DeviceApplist.Remove(currAppInfo);
            }
            return SuccessResult;
        }

        /// <summary>
        /// InstallApplication uses the handler's return value as ConfirmResult.
        /// InstallAppBetweenIPod raises the event but ignores the value.
        /// </summary>
        public delegate bool AppCofirmMessageHandle(string MessID, params object[] parms);

        /// <summary>
        /// Every caller in this class passes the AppKey as the third argument and the display name,
        /// or the key, in parms.
        /// </summary>
        public delegate void AppCompleteHandle(string MessID, string AppMode, string AppName, bool IsLastDate, params object[] parms);

        public delegate void AppMessageHandle(string MessID, params object[] parms);

        public delegate void AppProgressMessageHandle(int percentComplete, string status);

        public delegate void CopyDocumentFileHandler(string copyMessage);

        public delegate void InstallSuccessEventHandle(bool param);

        /// <summary>
        /// TransAppValueEvent receives byte counts from file copies.
        /// </summary>
        public delegate void TransAppValueHanlder(long transValue);

        /// <summary>
        /// TransSingleValueEvent receives percentages: the fixed stage values and the proxy's
        /// PercentComplete values.
        /// </summary>
        public delegate void TransSingleValueHanlder(long transValue);

        public delegate void UpdateSingleAppStepHandle();

        public event AppCofirmMessageHandle AppCofirmMessageEvent;

        public event AppCompleteHandle AppCompleteEvent;

        public event AppMessageHandle AppMessageEvent;

        public event AppProgressMessageHandle AppProgressMessageEvent;

        public event CopyDocumentFileHandler CopyDocumentFileEvent;

        public event InstallSuccessEventHandle InstallSuccesEvent;

        public event TransAppValueHanlder TransAppValueEvent;

        public event TransSingleValueHanlder TransSingleValueEvent;

        public event UpdateSingleAppStepHandle UpdateSingleAppStepEvent;

        /// <summary>
        /// A plain accessor. Setting it to null is allowed, and most lookups in this class test for
        /// it.
        /// </summary>
        public List<ApplicationEntry> DeviceApplist
        {
            get
            {
                return _deviceApplist;
            }
            set
            {
                _deviceApplist = value;
            }
        }

        /// <summary>
        /// Opens or closes the proxy session that the device calls use. Setting false calls
        /// AppStartInstallProxy, which fills socket_fd and service. StartServiceStatus becomes true
        /// only when the start succeeded and socket_fd is above 0. Setting true zeroes socket_fd
        /// and calls AppStopInstallProxy only when StartServiceStatus is true.
        /// </summary>
        public bool IsFinish
        {
            get
            {
                return _isFinish;
            }
            set
            {
                if (value == true)
                {
                    socket_fd = 0;
                    if (StartServiceStatus)
                    {
                        _iPhone.AppStopInstallProxy(service);
                    }
                    StartServiceStatus = false;
                }
                else
                {
                    StartServiceStatus = _iPhone.AppStartInstallProxy(ref socket_fd, ref service);
                    if (StartServiceStatus == false)
                    {
                        // A failed start leaves socket_fd at 0, so the calls that follow receive
                        // 0.
                        socket_fd = 0;
                        StartServiceStatus = false;
                    }
                    else
                    {
                        StartServiceStatus = socket_fd > 0;
                    }
                }
                // Stored after the proxy work, so the getter returns the last value set even when
                // the start failed.
                _isFinish = value;
            }
        }

        /// <summary>
        /// The cache used by InstallAppBetweenIPod for the source device's apps. OnReleaseData can
        /// set it to null, after which that method reloads it.
        /// </summary>
        public List<ApplicationEntry> SourceAppList
        {
            get
            {
                return _sourceAppList;
            }
            set
            {
                _sourceAppList = value;
            }
        }
    }
}
