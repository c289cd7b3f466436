using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using VelraLixTools.Plist;

namespace IPhoneConnector
{
    public delegate void FileCopyProgressEventHandler(long fileLength, long bytesTransferred, int byteCopy);

    public delegate void AppProxyProgressHandler(byte[] statusPlist);

    /// <summary>
    /// One connected iOS device: its lockdown values, and its files through AFC. Paths are device
    /// paths with '/'; they are in the media folder, or in an app's sandbox while AppConnection is
    /// open.
    /// </summary>
    public class IPhone
    {
        const string WirelessDomain = "com.apple.mobile.wireless_lockdown";
        const string DiskUsageDomain = "com.apple.disk_usage";
        const string BatteryDomain = "com.apple.mobile.battery";

        private readonly IntPtr device;
        private readonly string deviceId;
        private IntPtr mediaAfc;
        private IntPtr afc;
        private IntPtr appAfc = IntPtr.Zero;
        private IPhone jailbreakIPhone;
        private readonly Dictionary<int, int> proxyConnections = new Dictionary<int, int>();
        private int springBoard;

        /// <summary>
        /// The device's lockdown values as strings, with the battery and disk-usage figures.
        /// </summary>
        public Dictionary<string, string> _dic = new Dictionary<string, string>();

        public event FileCopyProgressEventHandler FileCopyProgress;

        /// <summary>
        /// Each status message (a plist) of an install, uninstall or archive in progress.
        /// </summary>
        public event AppProxyProgressHandler AppProxyProgreeEvent;

        internal IPhone(IntPtr device)
        {
            this.device = device;
            deviceId = AppleMobileDeviceAPI.AMDeviceCopyDeviceIdentifier(device);
            mediaAfc = OpenAfc("com.apple.afc");
            if (mediaAfc == IntPtr.Zero)
            {
                throw new IOException("The device's file service does not start.");
            }
            afc = mediaAfc;
            IntPtr rootAfc = OpenAfc("com.apple.afc2");
            if (rootAfc != IntPtr.Zero)
            {
                jailbreakIPhone = new IPhone(this, rootAfc);
            }
            ReadProperties();
        }

        private IPhone(IPhone owner, IntPtr rootAfc)
        {
            device = owner.device;
            deviceId = owner.deviceId;
            mediaAfc = afc = rootAfc;
            _dic = owner._dic;
        }

        /// <summary>
        /// Runs the work in a lockdown session; false when the device gives none.
        /// </summary>
        bool InSession(Func<bool> work)
        {
            if (AppleMobileDeviceAPI.AMDeviceConnect(device) != 0)
            {
                return false;
            }
            try
            {
                if (AppleMobileDeviceAPI.AMDeviceStartSession(device) != 0)
                {
                    return false;
                }
                try
                {
                    return work();
                }
                finally
                {
                    AppleMobileDeviceAPI.AMDeviceStopSession(device);
                }
            }
            finally
            {
                AppleMobileDeviceAPI.AMDeviceDisconnect(device);
            }
        }

        object CopyValue(string domain, string key)
        {
            if (AppleMobileDeviceAPI.AMDeviceConnect(device) != 0)
            {
                return null;
            }
            try
            {
                return AppleMobileDeviceAPI.AMDeviceCopyValue(device, domain, key);
            }
            finally
            {
                AppleMobileDeviceAPI.AMDeviceDisconnect(device);
            }
        }

        IntPtr OpenAfc(string service)
        {
            IntPtr connection = IntPtr.Zero;
            InSession(() =>
            {
                IntPtr handle = IntPtr.Zero;
                return AppleMobileDeviceAPI.AMDeviceStartService(device, service, ref handle, IntPtr.Zero) == 0
                    && AppleMobileDeviceAPI.AFCConnectionOpen(handle, 0, ref connection) == 0;
            });
            return connection;
        }

        IntPtr OpenContainer(string bundleId)
        {
            IntPtr connection = IntPtr.Zero;
            InSession(() =>
            {
                IntPtr handle = IntPtr.Zero;
                return AppleMobileDeviceAPI.AMDeviceStartHouseArrestService(device, bundleId, IntPtr.Zero, ref handle, IntPtr.Zero) == 0
                    && AppleMobileDeviceAPI.AFCConnectionOpen(handle, 0, ref connection) == 0;
            });
            return connection;
        }

        T InContainer<T>(string bundleId, Func<IntPtr, T> work, T failed)
        {
            IntPtr container = OpenContainer(bundleId);
            if (container == IntPtr.Zero)
            {
                return failed;
            }
            try
            {
                return work(container);
            }
            finally
            {
                AppleMobileDeviceAPI.AFCConnectionClose(container);
            }
        }

        internal IntPtr AfcConnection
        {
            get { return afc; }
        }

        #region identity and lockdown values

        public IntPtr DeviceHandle
        {
            get { return device; }
        }

        string Value(string key)
        {
            string value;
            return _dic.TryGetValue(key, out value) ? value : "";
        }

        public string SerialNumber
        {
            get { return Value("SerialNumber"); }
        }

        public string DeviceId
        {
            get { return deviceId; }
        }

        public string ProductVersion
        {
            get { return Value("ProductVersion"); }
        }

        /// <summary>
        /// Devices from iOS 5 on sync over the host-sync channel.
        /// </summary>
        public bool AirSync
        {
            get
            {
                Version version;
                return Version.TryParse(ProductVersion, out version) && version.Major >= 5;
            }
        }

        public ConnetTypeEnum ConnectType
        {
            get
            {
                switch (AppleMobileDeviceAPI.AMDeviceGetInterfaceType(device))
                {
                    case 1:
                        return ConnetTypeEnum.USBConnect;
                    case 2:
                        return ConnetTypeEnum.WifiConnect;
                    default:
                        return ConnetTypeEnum.Unknown;
                }
            }
        }

        public object IPhoneProperty
        {
            get { ReadProperties(); return _dic; }
        }

        /// <summary>
        /// The same device over its root file system, when it offers one; null otherwise.
        /// </summary>
        public IPhone JailbreakIPhone
        {
            get { return jailbreakIPhone; }
        }

        static string Text(object value)
        {
            if (value is bool)
            {
                return (bool)value ? "1" : "0";
            }
            if (value is double)
            {
                double number = (double)value;
                return number == Math.Floor(number) ? ((long)number).ToString(CultureInfo.InvariantCulture) : number.ToString("R", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        void CopyScalars(string domain)
        {
            Dictionary<string, object> values = CopyValue(domain, null) as Dictionary<string, object>;
            if (values == null)
            {
                return;
            }
            foreach (KeyValuePair<string, object> pair in values)
            {
                if (pair.Value != null && !(pair.Value is Dictionary<string, object>) && !(pair.Value is List<object>) && !(pair.Value is byte[]))
                {
                    _dic[pair.Key] = Text(pair.Value);
                }
            }
        }

        void ReadProperties()
        {
            CopyScalars(null);
            CopyScalars(DiskUsageDomain);
            object charging = CopyValue(BatteryDomain, "BatteryIsCharging");
            object level = CopyValue(BatteryDomain, "BatteryCurrentCapacity");
            _dic["BarreyCharging"] = charging == null ? "0" : Text(charging);
            _dic["CurrentCapacity"] = level == null ? "0" : Text(level);
        }

        public bool SupportWifi
        {
            get { return CopyValue(WirelessDomain, "EnableWifiConnections") is bool; }
        }

        public bool WifiState
        {
            get { return true.Equals(CopyValue(WirelessDomain, "EnableWifiConnections")); }
        }

        public void EnableWifi(bool state)
        {
            InSession(() => AppleMobileDeviceAPI.AMDeviceSetValue(device, WirelessDomain, "EnableWifiConnections", state) == 0);
        }

        public void RefreshAppUsage()
        {
            object usage = CopyValue(DiskUsageDomain, "MobileApplicationUsage");
            if (usage != null)
            {
                _dic["MobileApplicationUsage"] = Text(usage);
            }
        }

        /// <summary>
        /// The free bytes of the data partition, read anew.
        /// </summary>
        public long RefreshDiskAvailableData()
        {
            object available = CopyValue(DiskUsageDomain, "TotalDataAvailable");
            if (available == null)
            {
                return 0;
            }
            _dic["TotalDataAvailable"] = Text(available);
            return Convert.ToInt64(available, CultureInfo.InvariantCulture);
        }

        #endregion

        #region files

        static void Check(int result, string path)
        {
            if (result != 0 && result != AppleMobileDeviceAPI.AfcNotFound)
            {
                throw new IOException(string.Format("Device error {0} on {1}", result, path));
            }
        }

        static string Join(string folder, string name)
        {
            return folder.TrimEnd('/') + "/" + name;
        }

        public string FullPath(string root, string path)
        {
            if (path.StartsWith("/"))
            {
                return path;
            }
            return Join(root, path);
        }

        static IPhoneFileInfo Info(IntPtr connection, string path)
        {
            Dictionary<string, string> info;
            if (AppleMobileDeviceAPI.AFCFileInfoOpen(connection, path, out info) != 0)
            {
                return null;
            }
            long size = long.Parse(info["st_size"]);
            return new IPhoneFileInfo
            {
                Name = path.TrimEnd('/').Split('/').Last(),
                Path = path,
                Type = info["st_ifmt"] == "S_IFDIR" ? FileType.Folder : info["st_ifmt"] == "S_IFREG" ? FileType.File : FileType.Unknown,
                Size = size,
                FileSize = size.ToString(),
                LastEdited = long.Parse(info["st_mtime"]),
                BirthTime = long.Parse(info["st_birthtime"])
            };
        }

        static List<IPhoneFileInfo> List(IntPtr connection, string path, DirectoryItems which)
        {
            List<IPhoneFileInfo> items = new List<IPhoneFileInfo>();
            IntPtr dir = IntPtr.Zero;
            if (AppleMobileDeviceAPI.AFCDirectoryOpen(connection, path, ref dir) != 0)
            {
                return items;
            }
            string name = null;
            while (AppleMobileDeviceAPI.AFCDirectoryRead(connection, dir, ref name) == 0 && name != null)
            {
                if (name == "." || name == "..")
                {
                    continue;
                }
                IPhoneFileInfo item = Info(connection, Join(path, name));
                if (item != null && (which == DirectoryItems.All
                    || (which == DirectoryItems.Files && item.Type != FileType.Folder)
                    || (which == DirectoryItems.Folders && item.Type == FileType.Folder)))
                {
                    items.Add(item);
                }
            }
            AppleMobileDeviceAPI.AFCDirectoryClose(connection, dir);
            return items;
        }

        public bool ItemExists(string path)
        {
            return Info(afc, path) != null;
        }

        /// <summary>
        /// Null when nothing is at the path.
        /// </summary>
        public IPhoneFileInfo GetFileInfo(string path)
        {
            return Info(afc, path);
        }

        /// <summary>
        /// The entries of a folder; empty when the folder does not exist.
        /// </summary>
        public List<IPhoneFileInfo> GetItemsInDirectory(string path, DirectoryItems which)
        {
            return List(afc, path, which);
        }

        public void CreateDirectory(string path)
        {
            Check(AppleMobileDeviceAPI.AFCDirectoryCreate(afc, path), path);
        }

        public void Rename(string from, string to)
        {
            int result = AppleMobileDeviceAPI.AFCRenamePath(afc, from, to);
            if (result != 0)
            {
                throw new IOException(string.Format("Device error {0} renaming {1}", result, from));
            }
        }

        public void DeleteFile(string path)
        {
            Check(AppleMobileDeviceAPI.AFCRemovePath(afc, path), path);
        }

        /// <summary>
        /// Removes an empty folder.
        /// </summary>
        public void DeleteFolder(string path)
        {
            Check(AppleMobileDeviceAPI.AFCRemovePath(afc, path), path);
        }

        /// <summary>
        /// Removes a file or an empty folder.
        /// </summary>
        public void DeleteItem(string path)
        {
            Check(AppleMobileDeviceAPI.AFCRemovePath(afc, path), path);
        }

        /// <summary>
        /// Removes a folder with everything in it, or a file.
        /// </summary>
        public void DeleteAllSubDirAndFiles(string path)
        {
            foreach (IPhoneFileInfo item in List(afc, path, DirectoryItems.All))
            {
                if (item.Type == FileType.Folder)
                {
                    DeleteAllSubDirAndFiles(item.Path);
                }
                else
                {
                    DeleteFile(item.Path);
                }
            }
            DeleteItem(path);
        }

        void Copy(Stream source, Stream target)
        {
            long length = source.Length;
            long copied = 0;
            byte[] buffer = new byte[65536];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                target.Write(buffer, 0, read);
                copied += read;
                FileCopyProgressEventHandler progress = FileCopyProgress;
                if (progress != null)
                {
                    progress(length, copied, read);
                }
            }
        }

        /// <summary>
        /// Copies a file to another place on this device.
        /// </summary>
        public void CopyFile(string src, string dst)
        {
            using (IPhoneFile source = new IPhoneFile(this, src, OpenMode.Read))
            using (IPhoneFile target = new IPhoneFile(this, dst, OpenMode.WriteNew))
            {
                Copy(source, target);
            }
        }

        public void CopyFileFromDevice(string devicePath, string localPath)
        {
            using (IPhoneFile source = new IPhoneFile(this, devicePath, OpenMode.Read))
            using (FileStream target = File.Create(localPath))
            {
                Copy(source, target);
            }
        }

        public void CopyFileToDevice(string localPath, string devicePath)
        {
            using (FileStream source = File.OpenRead(localPath))
            using (IPhoneFile target = new IPhoneFile(this, devicePath, OpenMode.WriteNew))
            {
                Copy(source, target);
            }
        }

        /// <summary>
        /// Copies src on the device that sourceProvider is to dst on this device. The drives are
        /// "/" on iOS and play no part.
        /// </summary>
        public void CopyFileDeviceBetween(string src, string dst, string driveA, string driveB, object sourceProvider)
        {
            using (IPhoneFile source = new IPhoneFile((IPhone)sourceProvider, src, OpenMode.Read))
            using (IPhoneFile target = new IPhoneFile(this, dst, OpenMode.WriteNew))
            {
                Copy(source, target);
            }
        }

        #endregion

        #region books

        public void GetPDFfileSize(string path, ref long size)
        {
            IPhoneFileInfo info = GetFileInfo(path);
            if (info != null)
            {
                size += info.Size;
            }
        }

        /// <summary>
        /// Adds the size of every file of the book folder (or the file) to size.
        /// </summary>
        public void GetEPUBFileSize(string path, ref long size)
        {
            IPhoneFileInfo info = GetFileInfo(path);
            if (info == null)
            {
                return;
            }
            if (info.Type != FileType.Folder)
            {
                size += info.Size;
                return;
            }
            foreach (IPhoneFileInfo item in GetItemsInDirectory(path, DirectoryItems.All))
            {
                GetEPUBFileSize(item.Path, ref size);
            }
        }

        /// <summary>
        /// The package (.opf) file of the EPUB folder that holds the given file or folder, as
        /// META-INF/container.xml names it; null when there is none.
        /// </summary>
        public string GetBookOPFfilePath(string bookFolder)
        {
            IPhoneFileInfo info = GetFileInfo(bookFolder);
            string folder = info != null && info.Type == FileType.Folder ? bookFolder : bookFolder.Substring(0, Math.Max(bookFolder.LastIndexOf('/'), 0));
            string container = Join(folder, "META-INF/container.xml");
            if (!ItemExists(container))
            {
                return null;
            }
            string xml;
            using (IPhoneFile file = new IPhoneFile(this, container, OpenMode.Read))
            using (StreamReader reader = new StreamReader(file))
            {
                xml = reader.ReadToEnd();
            }
            Match rootfile = Regex.Match(xml, "<rootfile[^>]*full-path=\"([^\"]+)\"");
            return rootfile.Success ? Join(folder, rootfile.Groups[1].Value) : null;
        }

        /// <summary>
        /// Copies a book (a file, or an EPUB folder with everything in it) into the target's /Books
        /// folder under its own name, where a Books.plist entry names it by that name.
        /// </summary>
        public bool CopyBookToDeive(string bookPath, IPhone target)
        {
            try
            {
                IPhoneFileInfo info = GetFileInfo(bookPath);
                if (info == null)
                {
                    return false;
                }
                target.CreateDirectory("/Books/");
                CopyTree(info, target, Join("/Books", bookPath.TrimEnd('/').Substring(bookPath.TrimEnd('/').LastIndexOf('/') + 1)));
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        void CopyTree(IPhoneFileInfo item, IPhone target, string targetPath)
        {
            if (item.Type == FileType.Folder)
            {
                target.CreateDirectory(targetPath);
                foreach (IPhoneFileInfo child in GetItemsInDirectory(item.Path, DirectoryItems.All))
                {
                    CopyTree(child, target, Join(targetPath, child.Name));
                }
            }
            else
            {
                target.CopyFileDeviceBetween(item.Path, targetPath, "/", "/", this);
            }
        }

        #endregion

        #region app containers

        /// <summary>
        /// Points the file members at the app's sandbox until CloseAppConnection.
        /// </summary>
        public bool AppConnection(string bundleId)
        {
            CloseAppConnection();
            appAfc = OpenContainer(bundleId);
            if (appAfc == IntPtr.Zero)
            {
                return false;
            }
            afc = appAfc;
            return true;
        }

        public void CloseAppConnection()
        {
            if (appAfc != IntPtr.Zero)
            {
                AppleMobileDeviceAPI.AFCConnectionClose(appAfc);
                appAfc = IntPtr.Zero;
            }
            afc = mediaAfc;
        }

        public bool CheckAppDirExsit(string bundleId, string dir)
        {
            return InContainer(bundleId, container => Info(container, dir) != null, false);
        }

        public bool CreateAppDir(string bundleId, string dir)
        {
            return InContainer(bundleId, container => AppleMobileDeviceAPI.AFCDirectoryCreate(container, dir) == 0, false);
        }

        public List<IPhoneFileInfo> GetAppDirectory(string bundleId, string path)
        {
            return InContainer(bundleId, container => List(container, path, DirectoryItems.All), new List<IPhoneFileInfo>());
        }

        /// <summary>
        /// Copies a file out of the app's sandbox; nothing is written when it is not there.
        /// </summary>
        public void ExportAppFileToPc(string bundleId, string devicePath, string localPath)
        {
            InContainer(bundleId, container =>
            {
                if (Info(container, devicePath) == null)
                {
                    return false;
                }
                using (IPhoneFile source = new IPhoneFile(this, container, devicePath, OpenMode.Read))
                using (FileStream target = File.Create(localPath))
                {
                    Copy(source, target);
                }
                return true;
            }, false);
        }

        /// <summary>
        /// The app bundle at the sandbox root: AppName is its folder ("Name.app"), AppPlist its
        /// Info.plist, AppArtwork the iTunesArtwork beside it. Null when the app has no sandbox.
        /// </summary>
        public AppRootPath GetApplicationRootInfo(string bundleId)
        {
            return InContainer(bundleId, container =>
            {
                AppRootPath root = new AppRootPath();
                IPhoneFileInfo bundle = List(container, "/", DirectoryItems.Folders).FirstOrDefault(f => f.Name.EndsWith(".app", StringComparison.OrdinalIgnoreCase));
                if (bundle != null)
                {
                    root.AppName = bundle.Name;
                    root.AppPlist = Join(bundle.Path, "Info.plist");
                }
                if (Info(container, "/iTunesArtwork") != null)
                {
                    root.AppArtwork = "/iTunesArtwork";
                }
                return root;
            }, null);
        }

        #endregion
        #region services

        int StartService(string name, out IntPtr service)
        {
            IntPtr handle = IntPtr.Zero;
            int connection = 0;
            InSession(() => AppleMobileDeviceAPI.AMDeviceStartService(device, name, ref handle, IntPtr.Zero) == 0
                && (connection = AppleMobileDeviceAPI.AMDServiceConnectionCreate(handle, IntPtr.Zero, IntPtr.Zero)) != 0);
            service = handle;
            return connection;
        }

        /// <summary>
        /// Sends a plist as a 4-byte big-endian length and the XML.
        /// </summary>
        static bool SendPlist(int connection, object message)
        {
            byte[] body = Encoding.UTF8.GetBytes(PListReadWrite.writeXml(message));
            byte[] length = BigEndianBitConverter.ReverseBytes(BitConverter.GetBytes(body.Length), 0, 4);
            return AppleMobileDeviceAPI.AMDServiceConnectionSend(connection, length, 4) == 4
                && AppleMobileDeviceAPI.AMDServiceConnectionSend(connection, body, body.Length) == body.Length;
        }

        /// <summary>
        /// One framed plist, as its bytes; null when none comes whole.
        /// </summary>
        static byte[] ReceivePlist(int connection)
        {
            byte[] length = new byte[4];
            if (AppleMobileDeviceAPI.AMDServiceConnectionReceive(connection, length, 4) != 4)
            {
                return null;
            }
            int size = BigEndianBitConverter.ToInt32(length, 0);
            if (size <= 0)
            {
                return null;
            }
            byte[] body = new byte[size];
            int read = 0;
            while (read < size)
            {
                byte[] chunk = new byte[size - read];
                int count = AppleMobileDeviceAPI.AMDServiceConnectionReceive(connection, chunk, chunk.Length);
                if (count <= 0)
                {
                    return null;
                }
                Array.Copy(chunk, 0, body, read, count);
                read += count;
            }
            return body;
        }

        /// <summary>
        /// Sends an installation-proxy command and hands each status message on until Status
        /// Complete (true) or an Error (false).
        /// </summary>
        bool ProxyCommand(int connection, Dictionary<string, object> request, Action<byte[], Dictionary<string, object>> each)
        {
            if (!SendPlist(connection, request))
            {
                return false;
            }
            while (true)
            {
                byte[] reply = ReceivePlist(connection);
                Dictionary<string, object> status = reply == null ? null : PListReadWrite.readPlist(reply) as Dictionary<string, object>;
                if (status == null || status.ContainsKey("Error"))
                {
                    return false;
                }
                each(reply, status);
                if (status.ContainsKey("Status") && string.Equals(status["Status"] as string, "Complete", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
        }

        bool ProxyCommand(int connection, params object[] pairs)
        {
            Dictionary<string, object> request = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                request[(string)pairs[i]] = pairs[i + 1];
            }
            return ProxyCommand(connection, request, (reply, status) =>
            {
                AppProxyProgressHandler progress = AppProxyProgreeEvent;
                if (progress != null)
                {
                    progress(reply);
                }
            });
        }

        /// <summary>
        /// Opens the installation proxy: connection is what the app commands take, service what
        /// AppStopInstallProxy closes.
        /// </summary>
        public bool AppStartInstallProxy(ref int connection, ref int service)
        {
            IntPtr handle;
            connection = StartService("com.apple.mobile.installation_proxy", out handle);
            service = handle.ToInt32();
            if (connection == 0)
            {
                return false;
            }
            lock (proxyConnections)
            {
                proxyConnections[service] = connection;
            }
            return true;
        }

        public bool AppStartInstallProxyNew(ref int connection, ref int service)
        {
            return AppStartInstallProxy(ref connection, ref service);
        }

        public void AppStopInstallProxy(int service)
        {
            int connection;
            lock (proxyConnections)
            {
                if (!proxyConnections.TryGetValue(service, out connection))
                {
                    return;
                }
                proxyConnections.Remove(service);
            }
            AppleMobileDeviceAPI.AMDServiceConnectionInvalidate(new IntPtr(connection));
        }

        public bool ApplicationInstall(string stagedPath, int connection)
        {
            return ApplicationInstall(stagedPath, connection, false);
        }

        /// <summary>
        /// Installs the package staged at the device path; upgrade replaces the installed app.
        /// </summary>
        public bool ApplicationInstall(string stagedPath, int connection, bool upgrade)
        {
            return ProxyCommand(connection, "Command", upgrade ? "Upgrade" : "Install", "PackagePath", stagedPath, "ClientOptions", new Dictionary<string, object>());
        }

        public bool ApplicationUninstall(string bundleId, int connection)
        {
            return ProxyCommand(connection, "Command", "Uninstall", "ApplicationIdentifier", bundleId);
        }

        /// <summary>
        /// Archives the app to /ApplicationArchives/&lt;bundle id&gt;.zip.
        /// </summary>
        public bool CompressApplication(ArchiveTypeEnum type, string bundleId, int connection)
        {
            return ProxyCommand(connection, "Command", "Archive", "ApplicationIdentifier", bundleId,
                "ClientOptions", new Dictionary<string, object> { { "ArchiveType", type.ToString() } });
        }

        public bool RemoveApplicationArchive(string bundleId, int connection)
        {
            return ProxyCommand(connection, "Command", "RemoveArchive", "ApplicationIdentifier", bundleId);
        }

        /// <summary>
        /// The user apps: bundle id → their attributes; null when the proxy does not start.
        /// </summary>
        public Dictionary<string, object> AgentReadAppsInfo()
        {
            AppInstallProxyService proxy = new AppInstallProxyService(this);
            if (!proxy.AppInstallProxyStatus)
            {
                return null;
            }
            try
            {
                return proxy.GetAppDetailInfo();
            }
            finally
            {
                proxy.StopAppInstallProxyService();
            }
        }

        /// <summary>
        /// Every installed app, bundle id → its attributes, as a plist; null when it cannot be read.
        /// </summary>
        public byte[] GetApplicationContent()
        {
            int connection = 0;
            int service = 0;
            if (!AppStartInstallProxy(ref connection, ref service))
            {
                return null;
            }
            try
            {
                Dictionary<string, object> apps = new Dictionary<string, object>();
                Dictionary<string, object> browse = new Dictionary<string, object>
                {
                    { "Command", "Browse" },
                    { "ClientOptions", new Dictionary<string, object> { { "ApplicationType", "Any" } } }
                };
                bool complete = ProxyCommand(connection, browse, (reply, status) =>
                {
                    foreach (Dictionary<string, object> app in (status.ContainsKey("CurrentList") ? (List<object>)status["CurrentList"] : new List<object>()).OfType<Dictionary<string, object>>())
                    {
                        apps[(string)app["CFBundleIdentifier"]] = app;
                    }
                });
                return complete ? Encoding.UTF8.GetBytes(PListReadWrite.writeXml(apps)) : null;
            }
            finally
            {
                AppStopInstallProxy(service);
            }
        }

        public byte[] FormatPlistToXMLData(byte[] plist)
        {
            return Encoding.UTF8.GetBytes(PListReadWrite.writeXml(PListReadWrite.readPlist(plist)));
        }

        /// <summary>
        /// A lockdown value (the whole domain when key is null) as XML plist text; null when there
        /// is none.
        /// </summary>
        public string CopyValueForStr(string key, string domain)
        {
            object value = CopyValue(domain, key);
            return value == null ? null : PListReadWrite.writeXml(value);
        }

        public bool InitAppIconSpringBoard()
        {
            IntPtr handle;
            CloseAppIconconnect();
            springBoard = StartService("com.apple.springboardservices", out handle);
            return springBoard != 0;
        }

        /// <summary>
        /// Saves the home-screen layout as IconState.plist in the folder and returns its path; null
        /// when the device does not answer.
        /// </summary>
        public string GetAppSpringboardIconState(string localFolder)
        {
            if (springBoard == 0 || !SendPlist(springBoard, new Dictionary<string, object> { { "command", "getIconState" }, { "formatVersion", "2" } }))
            {
                return null;
            }
            byte[] reply = ReceivePlist(springBoard);
            if (reply == null)
            {
                return null;
            }
            string path = Path.Combine(localFolder, "IconState.plist");
            File.WriteAllBytes(path, FormatPlistToXMLData(reply));
            return path;
        }

        public void CloseAppIconconnect()
        {
            if (springBoard != 0)
            {
                AppleMobileDeviceAPI.AMDServiceConnectionInvalidate(new IntPtr(springBoard));
                springBoard = 0;
            }
        }

        /// <summary>
        /// A file_relay service, or null when the device does not start one.
        /// </summary>
        public FileRelayService CreateFileRelay()
        {
            FileRelayService relay = new FileRelayService(this);
            return relay.FileRelayStatus ? relay : null;
        }

        /// <summary>
        /// A started mobilesync service, or null when it does not start.
        /// </summary>
        public MobileSyncService CreateMobileSync()
        {
            MobileSyncService sync = new MobileSyncService(this);
            sync.StartMobileSyncService();
            return sync.MobileSyncStatus ? sync : null;
        }

        #endregion
    }
}
