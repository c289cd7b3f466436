/*
 * Wraps one connected device behind a DeviceFileSystem and ties together its device info, music
 * and artwork databases, photo albums and the ATH sync connection. The constructor binds the file
 * system back to this object, detects a jailbroken phone, queries device info and creates a
 * Session. The music database is loaded lazily by RefreshMusic when Tracks or Playlists is first
 * read, and SaveChanges writes dirty databases back. Syncing runs CreateIOS5Service to open the
 * connection and StartAthListenMessage to run ReadMessage on its own thread;
 * ProcessSyncMessageDispatch turns each message into a subscriber callback according to
 * SyncHandleStep. CloseSync stops the loops through listenState, and NewsCloseSync releases the
 * connection and clears AthServiceInfo, which ends the ping and read loops.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IPhoneConnector;

using LormeMex.Parsers.Application;
using VelraLixTools.Plist;
using LormeMex.IPodDevice.FileSystems;
using LormeMex.Parsers;
using LormeMex.Parsers.Artwork;
using LormeMex.Util;
using LormeMex.Parsers.PlayCounts;
using LormeMex.Parsers.SyncPlaylist;
using LormeMex.Parsers.Purchases;
using LormeMex.Exceptions;
using LormeMex.Parsers.iTunesSD.Shuffle3Gen;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Parsers.iTunesSD;
using LormeMex.Parsers.Recordings;
using VelraLixTools.Tool;
using LormeMex.Parsers.Photo;
using LormeMex.Transfer;
using LormeMex.Transfer.MediaTrans;
using LormeMex.Transfer.Util;
using LormeMex.Transfer.Entity;
using U.LoggerService;
using LormeMex.ParsesSqlite;
using LormeMex.IPodDevice;
using LormeMex.Applications;
using SysLog = VelraLixTools.SysLog;

namespace LormeMex
{
    /// <summary>
    /// The constructor is internal, so instances come from the static GetConnectedIPod,
    /// GetAllConnectedIPods and GetiPodByDrive factories. Dispose does not release the native ATH
    /// connection; NewsCloseSync does that.
    /// </summary>
    public class IPod : IDisposable
    {
        private bool _allowAthSync;
        private AppManager _appObject;
        private AppInfoTools _appTools;
        private ArtworkDB _artworkDB;
        private AthServiceEntity _athServiceInfo;
        private IDeviceInfo _deviceInfo;
        private DeviceFileSystem _fileSystem;
        private IdGenerator _idGenerator;
        private bool _isJailbreaked;
        private DeviceFileSystem _jailbreakFileSystem;
        private Thread _listenAthThread;
        private bool _mediaDamage;
        private string _mediaDBPath = "";
        /// <summary>
        /// Starts at the largest uint value; this class only stores and returns it through
        /// ReBindListValue.
        /// </summary>
        private uint _reBindListValue = 4294967295u;
        /// <summary>
        /// Null until ParseCDB creates it. Tracks, Playlists and WaitForMusicDBReady treat null as
        /// the signal to load the music.
        /// </summary>
        internal MusicDatabase _musicDatabase;
        private PhotoDB _photoDB;
        private IPhoneConnector.ConnetTypeEnum _podConnectType;
        private PurchasesInfo _purchases;
        private List<SupportedArtworkFormat> _supportedArtworkFormats = new List<SupportedArtworkFormat>();
        private List<string> _supportMenus = new List<string>();
        private bool _uIDislay;
        private AirSync airSync;
        private byte[] grappaData;
        /// <summary>
        /// True while RefreshMusic runs; WaitForMusicDBReady and a second RefreshMusic call wait on
        /// musicDBEvent until it is cleared.
        /// </summary>
        private bool isMisicDBLoading;
        /// <summary>
        /// Auto-reset, so each Set releases one waiter; waiters call Set again after waking so the
        /// signal passes on to the next one.
        /// </summary>
        private AutoResetEvent musicDBEvent = new AutoResetEvent(false);
        /// <summary>
        /// Loop flag for ReadMessage and its watchdog thread; StartAthListenMessage sets it and
        /// CloseSync clears it.
        /// </summary>
        internal bool listenState;
        private RecordingFile recording;
        /// <summary>
        /// Progress of the subscriber's sync as checked by ProcessSyncMessageDispatch: 0.0 lets
        /// SyncAllowed send a sync request, 1.0 lets ReadyForSync send metadata, and 4.0 lets
        /// AssetManifest start a file transfer. ReadMessage resets it to 0.0 when a request is
        /// refused.
        /// </summary>
        internal double SyncHandleStep;
        private MessageDispatchHandle messageDispatchHandler;
        private SendMetadataSyncHandler sendMetadataSyncHandler;
        private SendSyncRequestHandler sendSyncRequestHandler;
        private SyncAssetMetricsHandler syncAssetMetricsHandler;
        private SyncCompleteHandler syncCompleteHandler;
        private SyncFailedHandler syncFailedHandler;
        private TransferMediaFileErrorHandler transferMediaFileErrorHandler;
        private TransferMediaFileHandler transferMediaFileHandler;
        /// <summary>
        /// Ping thread started by ReadMessage; NewsCloseSync nulls it so the next ReadMessage
        /// starts a fresh one.
        /// </summary>
        private Thread start1 = null;
        private string libraryID;
        /// <summary>
        /// Looks up an exported symbol by name in a loaded module; EnumToCFEnum uses it to reach
        /// CoreFoundation's exported constants.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);
        /// <summary>
        /// Set when the first ReadyForSync is handled so later ones are ignored; the watchdog in
        /// ReadMessage clears it when it re-sends a sync request.
        /// </summary>
        public bool ForSync = false;
        private bool issnedbool = false;
        /// <summary>
        /// Created once by RefreshMusic and reused; its playlist list is cleared before each query.
        /// </summary>
        private MediaLibraryParse_IOS7 mediaLibraryParser;
        private Session session;

        /// <summary>
        /// Every event accessor below updates its delegate field without a lock: it reads the
        /// current invocation list, builds a combined or reduced copy, and publishes it with
        /// CompareExchange only if no other thread changed the field in between.
        /// </summary>
        public event MessageDispatchHandle MessageDispatchEvent
        {
            add
            {
                MessageDispatchHandle current;
                MessageDispatchHandle updated;
                do
                {
                    current = this.messageDispatchHandler;
                    updated = (MessageDispatchHandle)Delegate.Combine(current, value);
                }
                while (Interlocked.CompareExchange<MessageDispatchHandle>(ref this.messageDispatchHandler, updated, current) != current);
            }
            remove
            {
                MessageDispatchHandle current;
                MessageDispatchHandle updated;
                do
                {
                    current = this.messageDispatchHandler;
                    updated = (MessageDispatchHandle)Delegate.Remove(current, value);
                }
                while (Interlocked.CompareExchange<MessageDispatchHandle>(ref this.messageDispatchHandler, updated, current) != current);
            }
        }

        /// <summary>
        /// Same lock-free pattern; ProcessSyncMessageDispatch calls this handler on ReadyForSync
        /// when SyncHandleStep is 1.0.
        /// </summary>
        public event SendMetadataSyncHandler SendMetadataSyncEvent
        {
            add
            {
                SendMetadataSyncHandler current;
                SendMetadataSyncHandler updated;
                do
                {
                    current = this.sendMetadataSyncHandler;
                    updated = (SendMetadataSyncHandler)Delegate.Combine(current, value);
                }
                while (Interlocked.CompareExchange<SendMetadataSyncHandler>(ref this.sendMetadataSyncHandler, updated, current) != current);
            }
            remove
            {
                SendMetadataSyncHandler current;
                SendMetadataSyncHandler updated;
                do
                {
                    current = this.sendMetadataSyncHandler;
                    updated = (SendMetadataSyncHandler)Delegate.Remove(current, value);
                }
                while (Interlocked.CompareExchange<SendMetadataSyncHandler>(ref this.sendMetadataSyncHandler, updated, current) != current);
            }
        }

        /// <summary>
        /// Same pattern; ReadMessage and its watchdog store this handler's bool result in
        /// AllowAthSync, and SyncAllowed calls it while SyncHandleStep is 0.0.
        /// </summary>
        public event SendSyncRequestHandler SendSyncRequestEvent
        {
            add
            {
                SendSyncRequestHandler current;
                SendSyncRequestHandler updated;
                do
                {
                    current = this.sendSyncRequestHandler;
                    updated = (SendSyncRequestHandler)Delegate.Combine(current, value);
                }
                while (Interlocked.CompareExchange<SendSyncRequestHandler>(ref this.sendSyncRequestHandler, updated, current) != current);
            }
            remove
            {
                SendSyncRequestHandler current;
                SendSyncRequestHandler updated;
                do
                {
                    current = this.sendSyncRequestHandler;
                    updated = (SendSyncRequestHandler)Delegate.Remove(current, value);
                }
                while (Interlocked.CompareExchange<SendSyncRequestHandler>(ref this.sendSyncRequestHandler, updated, current) != current);
            }
        }

        /// <summary>
        /// Same pattern; receives each parsed AssetMetrics plist, and null after SyncFailed or
        /// ConnectionInvalid.
        /// </summary>
        public event SyncAssetMetricsHandler SyncAssetMetricsEvent
        {
            add
            {
                SyncAssetMetricsHandler current;
                SyncAssetMetricsHandler updated;
                do
                {
                    current = this.syncAssetMetricsHandler;
                    updated = (SyncAssetMetricsHandler)Delegate.Combine(current, value);
                }
                while (Interlocked.CompareExchange<SyncAssetMetricsHandler>(ref this.syncAssetMetricsHandler, updated, current) != current);
            }
            remove
            {
                SyncAssetMetricsHandler current;
                SyncAssetMetricsHandler updated;
                do
                {
                    current = this.syncAssetMetricsHandler;
                    updated = (SyncAssetMetricsHandler)Delegate.Remove(current, value);
                }
                while (Interlocked.CompareExchange<SyncAssetMetricsHandler>(ref this.syncAssetMetricsHandler, updated, current) != current);
            }
        }

        /// <summary>
        /// Same pattern; raised on SyncFinished after a 700 ms pause.
        /// </summary>
        public event SyncCompleteHandler SyncCompleteEvent
        {
            add
            {
                SyncCompleteHandler current;
                SyncCompleteHandler updated;
                do
                {
                    current = this.syncCompleteHandler;
                    updated = (SyncCompleteHandler)Delegate.Combine(current, value);
                }
                while (Interlocked.CompareExchange<SyncCompleteHandler>(ref this.syncCompleteHandler, updated, current) != current);
            }
            remove
            {
                SyncCompleteHandler current;
                SyncCompleteHandler updated;
                do
                {
                    current = this.syncCompleteHandler;
                    updated = (SyncCompleteHandler)Delegate.Remove(current, value);
                }
                while (Interlocked.CompareExchange<SyncCompleteHandler>(ref this.syncCompleteHandler, updated, current) != current);
            }
        }

        /// <summary>
        /// Same pattern; receives the ErrorCode from a SyncFailed or ConnectionInvalid message, or
        /// -1 when the message carries none.
        /// </summary>
        public event SyncFailedHandler SyncFailedEvent
        {
            add
            {
                SyncFailedHandler current;
                SyncFailedHandler updated;
                do
                {
                    current = this.syncFailedHandler;
                    updated = (SyncFailedHandler)Delegate.Combine(current, value);
                }
                while (Interlocked.CompareExchange<SyncFailedHandler>(ref this.syncFailedHandler, updated, current) != current);
            }
            remove
            {
                SyncFailedHandler current;
                SyncFailedHandler updated;
                do
                {
                    current = this.syncFailedHandler;
                    updated = (SyncFailedHandler)Delegate.Remove(current, value);
                }
                while (Interlocked.CompareExchange<SyncFailedHandler>(ref this.syncFailedHandler, updated, current) != current);
            }
        }

        /// <summary>
        /// Same lock-free pattern as the other events.
        /// </summary>
        public event TransferMediaFileErrorHandler TransferMediaFileErrorEvent
        {
            add
            {
                TransferMediaFileErrorHandler current;
                TransferMediaFileErrorHandler updated;
                do
                {
                    current = this.transferMediaFileErrorHandler;
                    updated = (TransferMediaFileErrorHandler)Delegate.Combine(current, value);
                }
                while (Interlocked.CompareExchange<TransferMediaFileErrorHandler>(ref this.transferMediaFileErrorHandler, updated, current) != current);
            }
            remove
            {
                TransferMediaFileErrorHandler current;
                TransferMediaFileErrorHandler updated;
                do
                {
                    current = this.transferMediaFileErrorHandler;
                    updated = (TransferMediaFileErrorHandler)Delegate.Remove(current, value);
                }
                while (Interlocked.CompareExchange<TransferMediaFileErrorHandler>(ref this.transferMediaFileErrorHandler, updated, current) != current);
            }
        }

        /// <summary>
        /// Same pattern; called on a new thread for each AssetManifest message that arrives while
        /// SyncHandleStep is 4.0.
        /// </summary>
        public event TransferMediaFileHandler TransferMediaFileEvent
        {
            add
            {
                TransferMediaFileHandler current;
                TransferMediaFileHandler updated;
                do
                {
                    current = this.transferMediaFileHandler;
                    updated = (TransferMediaFileHandler)Delegate.Combine(current, value);
                }
                while (Interlocked.CompareExchange<TransferMediaFileHandler>(ref this.transferMediaFileHandler, updated, current) != current);
            }
            remove
            {
                TransferMediaFileHandler current;
                TransferMediaFileHandler updated;
                do
                {
                    current = this.transferMediaFileHandler;
                    updated = (TransferMediaFileHandler)Delegate.Remove(current, value);
                }
                while (Interlocked.CompareExchange<TransferMediaFileHandler>(ref this.transferMediaFileHandler, updated, current) != current);
            }
        }

        /// <summary>
        /// Sets the back-reference on the file system, then derives the connect type and jailbreak
        /// state from its provider, then loads device info and creates the Session.
        /// </summary>
        internal IPod(DeviceFileSystem fileSystem, IPodLoadAction loadAction)
        {
            _fileSystem = fileSystem;
            this._fileSystem.IPod = this;
            IPhone _iphone = this.GetPhone();
            SysLog.LogMessager.WriteDebug("Create IPod  GetPhone() in structure.");
            if (_iphone != null)
            {
                _podConnectType = _iphone.ConnectType;
                // A jailbroken phone gets a second file system: a clone of the normal one whose
                // Phone is the jailbreak connection, exposed as JailbreakFileSystem. The cast
                // requires the file system to be an IPhoneFileSystem, otherwise it throws.
                if (_iphone.JailbreakIPhone != null)
                {
                    SysLog.LogMessager.WriteDebug("Device is Jailbreak device in structure.");
                    IPhoneFileSystem phoneFileSystem = ((IPhoneFileSystem)fileSystem).Clone();
                    phoneFileSystem.Phone = _iphone.JailbreakIPhone;
                    _jailbreakFileSystem = phoneFileSystem;
                    _isJailbreaked = true;
                }
            }
            else
                _podConnectType = IPhoneConnector.ConnetTypeEnum.WifiConnect;

            SysLog.LogMessager.WriteDebug("Excute Refresh() in structure start.");
            // Refresh fills DeviceInfo, which ParseCDB, SaveChanges and ToString read. Nothing
            // here loads music; that waits for the first read of Tracks or Playlists.
            Refresh();
            SysLog.LogMessager.WriteDebug("Excute Refresh() in structure start.");

            SysLog.LogMessager.WriteDebug("Excute new Session in structure start.");
            Session = new Session(this);
            SysLog.LogMessager.WriteDebug("Excutenew Session in structure start.");

            SysLog.LogMessager.WriteDebug("Create IPod structure is finished.");
        }

        /// <summary>
        /// Ends the session a procedure opened with StartSync: its changes are saved and the sync
        /// ended. The pool keeps using the IPod afterwards, so it stays open; CIPodManager closes
        /// devices.
        /// </summary>
        public void Dispose()
        {
            // If SaveChanges throws SQLiteOperationException, EndSync is not reached; other save
            // errors are logged inside SaveChanges and EndSync still runs.
            SaveChanges();
            EndSync();
        }

        public void AcquireLock()
        {
            _fileSystem.AcquireLock();
        }

        /// <summary>
        /// Unsubscribes itself, so the handler fires at most once per subscription.
        /// </summary>
        private void airSync_SyncFinishedEvent(IPod ipod)
        {
            if (airSync != null)
                airSync.SyncFinishedEvent -= new AirSync.SyncFinishedHandler(airSync_SyncFinishedEvent);
        }

        public void AssertIsWritable()
        {
            _musicDatabase.AssertIsWritable();
        }

        /// <summary>
        /// Invalidates and then releases the native connection, and clears AthServiceInfo and
        /// ListenAthThread. Clearing AthServiceInfo ends PingAthService and the ReadMessage loop,
        /// since both run only while it is non-null. Nulling start1 makes the next ReadMessage
        /// start a new ping thread. Returns true only when both native calls completed; their
        /// exceptions are swallowed.
        /// </summary>
        internal bool NewsCloseSync()
        {
            SysLog.LogMessager.WriteInfo("Close ATH Sync Service.");

            bool actionState = false;
            start1 = null;

            // ThreadValue holds the native connection handle from
            // ATHostConnectionCreateWithLibrary; 0 means there is no connection to close.
            if (AthServiceInfo != null && AthServiceInfo.ThreadValue > 0)
            {
                try
                {
                    iTunesAPI.ATHostConnectionInvalidate(AthServiceInfo.ThreadValue);
                    iTunesAPI.ATHostConnectionRelease(AthServiceInfo.ThreadValue);
                    actionState = true;
                }
                catch
                { }
            }
            else
                SysLog.LogMessager.WriteInfo("AthService ThreadValue 0");

            this._athServiceInfo = null;
            ListenAthThread = null;
            System.GC.Collect();

            return actionState;
        }

        /// <summary>
        /// Only stops listening: clearing listenState ends the ReadMessage loop and its watchdog at
        /// their next check, and AllowAthSync is reset. The native connection stays open until
        /// NewsCloseSync. The result is always true.
        /// </summary>
        internal bool CloseSync()
        {
            listenState = false;
            AllowAthSync = false;

            bool result = true;
            return result;
        }

        /// <summary>
        /// Enum to CFEnum的转换方法
        /// </summary>
        /// <param name="APiPrt">DLL的句柄</param>
        /// <param name="strEnumName">枚举名称</param>
        public static IntPtr EnumToCFEnum(IntPtr APiPrt, string strEnumName)
        {
            // CoreFoundation exports constants such as kCFBooleanTrue as data symbols that hold a
            // pointer, so the address of the export is read once more to get the constant's value.
            IntPtr intPtr = IntPtr.Zero;
            if (APiPrt != (System.IntPtr)0)
            {
                intPtr = IPod.GetProcAddress(APiPrt, strEnumName);
            }
            return Marshal.ReadIntPtr(intPtr, 0);
        }

        /// <summary>
        /// 获取iTunes LibID
        /// </summary>
        /// <returns>LibID</returns>
        private string GetLibraryID()
        {
            // Computed once per IPod instance and cached in libraryID.
            if (string.IsNullOrEmpty(this.libraryID))
                {
                    string iTunesPrefsPath = @"/iTunes_Control/iTunes/iTunesPrefs";
                    try
                    {
                        if (this.FileSystem.FileExists(iTunesPrefsPath))
                        {
                            // The prefs file is copied into a file named 1 in the application's
                            // startup folder and read from there. If the copy is missing,
                            // FileMode.Open throws, the exception is swallowed, and the random
                            // fallback below is used.
                            string iTunesPrefsLocalPath = Path.Combine(Application.StartupPath, "1");
                            this.FileSystem.CopyFileFromDevice(iTunesPrefsPath, iTunesPrefsLocalPath);

                            using (FileStream fs = new FileStream(iTunesPrefsLocalPath, FileMode.Open))
                            {
                                byte[] localPrefs = new byte[28];

                                // A file shorter than 28 bytes leaves libraryID empty, so the ID
                                // falls through to the random path.
                                if (fs.Read(localPrefs, 0, 28) == 28)
                                {
                                    // Each half is the XOR of two uint32 fields read with
                                    // BitConverter, which is little-endian on Windows, printed as
                                    // eight uppercase hex digits. For example, 0x11223344 at
                                    // offset 16 and 0x01020304 at offset 24 give 10203040. Offsets
                                    // 12 and 20 then give the next eight digits, for 16 characters
                                    // in all.
                                    this.libraryID = (BitConverter.ToUInt32(localPrefs, 16) ^ BitConverter.ToUInt32(localPrefs, 24)).ToString("X8");
                                    this.libraryID += (BitConverter.ToUInt32(localPrefs, 12) ^ BitConverter.ToUInt32(localPrefs, 20)).ToString("X8");
                                }
                            }
                        }
                    }
                    catch (Exception) { }

                    if(string.IsNullOrEmpty(this.libraryID))
                    {
                        Random rd = new Random();
                        // Both bounds lie between 0x10000000 and 0x7FFFFFFF, so each Next result
                        // prints as exactly eight hex digits and the ID keeps its 16-character
                        // shape. The random ID lives only in this instance's cache, so another
                        // IPod for the same device can get a different one.
                        this.libraryID = rd.Next(1646807274, 1746807274).ToString("X8");
                        this.libraryID += rd.Next(1646807274, 1746807274).ToString("X8");
                    }
                }
	
			return this.libraryID;
		}
        

        /// <summary>
        /// 创建ATH服务
        /// </summary>
        /// <returns>有或没有</returns>
        public unsafe bool CreateIOS5Service()
        {
	    bool actionState = false;
	    try
	    {
	        // Only devices reporting IsAirSync get a connection; others return false and leave
	        // AthServiceInfo as it was.
	        if (!this._deviceInfo.IsAirSync) return actionState;
	        VelraLixTools.Tool.CommonTools.KillAirSyncProcess();
	        
	        // A fresh entity replaces any earlier one. A step that fails without throwing sets it
	        // back to null further down; an exception is logged and leaves the entity in place.
	        this._athServiceInfo = new AthServiceEntity();
	        string iTunesVersion = GlobalTools.GetiTunesVersion();
	        this._athServiceInfo.iTunesVer = string.IsNullOrEmpty(iTunesVersion) ? "11.3.0.54" : iTunesVersion;
	        this._athServiceInfo.iTunesLibID = this.GetLibraryID();
	        if (!string.IsNullOrEmpty(this.AthServiceInfo.iTunesVer) &&
	            !string.IsNullOrEmpty(this.AthServiceInfo.iTunesLibID))
	        {
	                // The connection is keyed by the library ID and the DeviceId of the IPhone
	                // provider. Its handle is kept in ThreadValue and passed to every later
	                // ATHostConnection call.
	                this._athServiceInfo.ThreadValue = iTunesAPI.ATHostConnectionCreateWithLibrary(
	                   (void*)iTunesAPI.StringToCFString(this.AthServiceInfo.iTunesLibID),
	                   (void*)iTunesAPI.StringToCFString(((IPhone)FileSystem.GetProvider()).DeviceId), 0u);

	                // CoreFoundation is loaded only to resolve kCFBooleanTrue and the two standard
	                // callback tables that CFDictionaryCreateMutable needs for CF-typed keys and
	                // values.
	                int CoreFoundation = DLLWrapper.LoadLibrary("CoreFoundation.dll");
	                if (CoreFoundation != 0)
	                {            
	                    this._athServiceInfo.CFBoolean = IPod.EnumToCFEnum((IntPtr)CoreFoundation, "kCFBooleanTrue");
	                    this._athServiceInfo.kCFTypeDictionaryKeyCallBacks = DLLWrapper.GetFunctionAddress(CoreFoundation, "kCFTypeDictionaryKeyCallBacks");
	                    this._athServiceInfo.kCFTypeDictionaryValueCallBacks = DLLWrapper.GetFunctionAddress(CoreFoundation, "kCFTypeDictionaryValueCallBacks");
	                    DLLWrapper.FreeLibrary(CoreFoundation);
                    
	                    var trueValue = (void*)this._athServiceInfo.CFBoolean;
	                    // Each native call returns 0 on success. A non-zero result from the true
	                    // assertion or from the retain skips the host info and leaves actionState
	                    // false.
	                    if (iTunesAPI.ATHostConnectionSendPowerAssertion(this._athServiceInfo.ThreadValue, trueValue) == 0)
	                    {
	                        // The result of the false assertion does not affect actionState.
	                        if (iTunesAPI.ATHostConnectionSendPowerAssertion(this._athServiceInfo.ThreadValue,
	                            (void*)IPod.EnumToCFEnum((IntPtr)CoreFoundation, "kCFBooleanFalse")) == 0)
	                        {
	                        }
	                        if (iTunesAPI.ATHostConnectionRetain(this._athServiceInfo.ThreadValue) == 0)
	                        {
	                            // Host info is a mutable CF dictionary holding LibraryID,
	                            // SyncHostName (this machine's name), an empty SyncedDataclasses
	                            // array and Version. Only a successful
	                            // ATHostConnectionSendHostInfo sets actionState.
	                            var hostInfo = iTunesAPI.CFDictionaryCreateMutable(0, 0u, this._athServiceInfo.kCFTypeDictionaryKeyCallBacks, this._athServiceInfo.kCFTypeDictionaryValueCallBacks);
	                            this._athServiceInfo.ComputerName = Environment.MachineName;
	                            iTunesAPI.CFDictionarySetValue(hostInfo, (void*)iTunesAPI.StringToCFString("LibraryID"), (void*)iTunesAPI.StringToCFString(this._athServiceInfo.iTunesLibID));
	                            iTunesAPI.CFDictionarySetValue(hostInfo, (void*)iTunesAPI.StringToCFString("SyncHostName"), (void*)iTunesAPI.StringToCFString(this._athServiceInfo.ComputerName));
	                            var syncedDataclasses = iTunesAPI.CFArrayCreateMutable(0, 0, null);
	                            iTunesAPI.CFDictionarySetValue(hostInfo, (void*)iTunesAPI.StringToCFString("SyncedDataclasses"), (void*)syncedDataclasses);
	                            iTunesAPI.CFDictionarySetValue(hostInfo, (void*)iTunesAPI.StringToCFString("Version"), (void*)iTunesAPI.StringToCFString(this._athServiceInfo.iTunesVer));
	                            if (iTunesAPI.ATHostConnectionSendHostInfo(this._athServiceInfo.ThreadValue, hostInfo) == 0) actionState = true;
	                        }
	                        else
	                            SysLog.LogMessager.WriteInfo("ATH Service - ATHostConnectionRetain Is Error.");
	                    }
	                    else
	                        SysLog.LogMessager.WriteInfo("ATH Service - ATHostConnectionSendPowerAssertion Is Error.");
	                }
	                else
	                    SysLog.LogMessager.WriteInfo("ATH Service - LoadLibrary CoreFoundation Is Error.");
	        }
	        else
	        SysLog.LogMessager.WriteInfo("ATH Service - iTunes Version Is Null.");
	
	        // Clearing the entity lets callers treat AthServiceInfo == null as meaning there is no
	        // usable connection.
	        if (!actionState)
	            {
	                this._athServiceInfo = null;
	                System.GC.Collect();
	            }
	        }
	        catch (Exception ee)
	        {
	            SysLog.LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}",
	                ee.StackTrace, ee.Message), SysLog.LogMessager.LogMessageType.Error);
	        }
	
	        return actionState;
        }

        /// <summary>
        /// Reuses the connection set up by CreateIOS5Service and only re-sends the true power
        /// assertion with the CFBoolean stored there. Without an earlier successful
        /// CreateIOS5Service, AthServiceInfo is null, the property access throws, and the exception
        /// is logged with false returned.
        /// </summary>
        public unsafe bool CreateIOS5ServiceNew()
        {
            bool actionState = false;
            try
            {
                if (!this._deviceInfo.IsAirSync) return actionState;
                if (!string.IsNullOrEmpty(this.AthServiceInfo.iTunesVer) && !string.IsNullOrEmpty(this.AthServiceInfo.iTunesLibID))
                {
                    var trueValue = (void*)this._athServiceInfo.CFBoolean;
                    if (iTunesAPI.ATHostConnectionSendPowerAssertion(this._athServiceInfo.ThreadValue, trueValue) == 0)
                    {
                        actionState = true;
                    }
                    else
                        SysLog.LogMessager.WriteInfo("ATH Service - ATHostConnectionSendPowerAssertion Is Error.");
                }
                else
                    SysLog.LogMessager.WriteInfo("ATH Service - iTunes Version Is Null.");

                if (!actionState)
                {
                    this._athServiceInfo = null;
                    System.GC.Collect();
                }
            }
            catch (Exception ee)
            {
                SysLog.LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}",
                    ee.StackTrace, ee.Message), SysLog.LogMessager.LogMessageType.Error);
            }

            return actionState;
        }
        

        public void Eject()
        {
            ReleaseLock();
            _fileSystem.Eject();
        }

        /// <summary>
        /// A device without an IPhone provider, or one without Wifi support, ignores the call.
        /// </summary>
        public void EnableWifi(bool state)
        {
            object provider = FileSystem.GetProvider();
            if (provider != null)
            {
              IPhone _iPhone = (IPhone)provider;
               if (_iPhone.SupportWifi)
                  _iPhone.EnableWifi(state);
            }
        }

        public void EndSync()
        {
            _fileSystem.EndSync();
        }

        /// <summary>
        /// Builds one IPod per device of every registered file system type, in registration order,
        /// and returns an empty list when none is attached. Each constructor runs Refresh, so every
        /// device is queried.
        /// </summary>
        public static List<IPod> GetAllConnectedIPods(IPodLoadAction action)
        {
            List<IPod> list = new List<IPod>();
            foreach (DeviceFileSystem field in LormeMex1.RegisteredFileSystems)
            {
                foreach (DeviceFileSystem field2 in field.GetAllDevices())
                    list.Add(new IPod(field2, action));
            }
            return list;
        }

        public static IPod GetConnectedIPod()
        {
            IPod ipod = GetConnectedIPod(IPodLoadAction.NoSync);
            return ipod;
        }

        /// <summary>
        /// Returns the first device found across the registered file systems. When none has a
        /// device, IPodNotFoundException with code E508001 is thrown.
        /// </summary>
        public static IPod GetConnectedIPod(IPodLoadAction action)
        {
            foreach (DeviceFileSystem field in LormeMex1.RegisteredFileSystems)
            {
                DeviceFileSystem device = field.GetDevice();
                if (device != null)
                {
                    return new IPod(device, action);
                }
            }
            throw new IPodNotFoundException("E508001");
        }

        /// <summary>
        /// Only the first StandardFileSystem in the registry is asked. Its result, null included,
        /// is returned without checking further entries.
        /// </summary>
        internal static DeviceFileSystem GetDeviceFileSystemForDrive(DriveInfo drive)
        {
            foreach (DeviceFileSystem field in LormeMex1.RegisteredFileSystems)
            {
                if (field is StandardFileSystem)
                {
                    return ((StandardFileSystem)field).GetDeviceByDrive(drive);
                }
            }
            return null;
        }

        /// <summary>
        /// msgid is the message handle from ATHostConnectionReadMessage, treated as a CF
        /// dictionary. The blob is found at Params, then DeviceInfo, then Grappa. A missing level,
        /// or a blob shorter than 83 bytes, gives null; a longer blob is cut to its first 83 bytes.
        /// </summary>
        private unsafe byte[] GetGrappaData(int msgid)
        {
	    if (iTunesAPI.CFDictionaryContainsKey((IntPtr)msgid, (void*)iTunesAPI.StringToCFString("Params")))
	    {
		var msgParams = iTunesAPI.CFDictionaryGetValue((void*)(IntPtr)msgid, iTunesAPI.StringToCFString("Params"));
		if (!msgParams.Equals(IntPtr.Zero))
		{
		    if (iTunesAPI.CFDictionaryContainsKey(msgParams, (void*)iTunesAPI.StringToCFString("DeviceInfo")))
		    {
			var deviceInfo = iTunesAPI.CFDictionaryGetValue((void*)msgParams, iTunesAPI.StringToCFString("DeviceInfo"));
			if (!deviceInfo.Equals(IntPtr.Zero))
			{
			    var cfGrappaData = iTunesAPI.CFDictionaryGetValue((void*)deviceInfo, iTunesAPI.StringToCFString("Grappa"));
			    if (cfGrappaData.Equals(IntPtr.Zero) || iTunesAPI.CFDataGetLength((void*)cfGrappaData) < 83)
			        return null;
			    var grappaDataPtr = (IntPtr)iTunesAPI.CFDataGetBytePtr((void*)cfGrappaData);

			    var result = new byte[83];
			    Marshal.Copy(grappaDataPtr, result, 0, 83);

			    return result;
			}
		    }
		}
	    }
            return null;
        }

        /// <summary>
        /// Throws InvalidIPodDriveException carrying the upper-cased letter when no standard file
        /// system owns the drive.
        /// </summary>
        public static IPod GetiPodByDrive(string driveLetter, IPodLoadAction action)
        {
            DriveInfo drive = new DriveInfo(driveLetter);
            DeviceFileSystem fileSystem = GetDeviceFileSystemForDrive(drive);
            if (fileSystem == null)
                throw new InvalidIPodDriveException("Ex_InvalidIPodDrive_NotIPod", new string[] { driveLetter.ToUpper() });
            IPod ipod = new IPod(fileSystem, action);
            return ipod;
        }

        /// <summary>
        /// Null when the file system has no provider; a provider of another type makes the cast
        /// throw InvalidCastException.
        /// </summary>
        private IPhone GetPhone()
        {
            object provider = FileSystem.GetProvider();
            IPhone iphone = null;
            if (provider != null)
                iphone = (IPhone)provider;
            return iphone;
        }

        /// <summary>
        /// Copies the Photos SQLite database and its -wal and -shm companions from PhotoData into
        /// the session temp folder, then reads the albums from the copy.
        /// </summary>
        public List<PhotoAlbum> GetPhotoAlbumList()
        {
            // Devices of type iPod get null without any copying.
            if(DeviceInfo.DeviceType.Equals(DeviceTypeEnum.iPod))
                return null;
            string tempPhotoDataPath = @"PhotoData/";
            string Photosqlite = "Photos.sqlite";
            string Photosqlitewal = "Photos.sqlite-wal";
            string Photosqliteshm = "Photos.sqlite-shm";
            string tempPhotosqlite = Path.Combine(Session.TempFilesPath,Photosqlite);
            // Old copies are deleted first so a stale -wal or -shm from an earlier read is not
            // combined with a newly copied database. File.Delete does nothing when the file is
            // absent.
            File.Delete(tempPhotosqlite);               
            File.Delete(Path.Combine(Session.TempFilesPath, Photosqlitewal));
            File.Delete(Path.Combine(Session.TempFilesPath, Photosqliteshm));
            if (FileSystem.FileExists(tempPhotoDataPath + Photosqlite))
                FileSystem.CopyFileFromDevice(tempPhotoDataPath + Photosqlite, tempPhotosqlite);            
            if (FileSystem.FileExists(tempPhotoDataPath + Photosqlitewal))
                FileSystem.CopyFileFromDevice(tempPhotoDataPath + Photosqlitewal, Path.Combine(Session.TempFilesPath,Photosqlitewal));
            if (FileSystem.FileExists(tempPhotoDataPath + Photosqliteshm))
                FileSystem.CopyFileFromDevice(tempPhotoDataPath + Photosqliteshm, Path.Combine(Session.TempFilesPath, Photosqliteshm));
            // Null when the main database is not on the device.
            if (!File.Exists(tempPhotosqlite))
                return null;
            AbstractPhotoSqliteDB tempPhoto;
            // Only versions starting with "5." use the iOS 5 reader; every other version string,
            // including 6 and later, uses the iOS 4 reader.
            if (DeviceInfo.Version.StartsWith("5."))
                tempPhoto = new Ios5PhotoSqliteDB(tempPhotosqlite);
            else
                tempPhoto = new Ios4PhotoSqliteDB(tempPhotosqlite);
            return tempPhoto.GetPhotoAlbumList();
        }

        /// <summary>
        /// Serialises the CF message to XML plist bytes and parses them with PListReadWrite;
        /// callers test the result for Dictionary&lt;string, object&gt;. Returns null when
        /// serialisation throws, yields no bytes, or parsing fails.
        /// </summary>
        private unsafe object GetSyncPlistData(int msgid)
        {
            byte[] messagePlist = null;
            try
            {
                var messagePlist2 = iTunesAPI.CFPropertyListCreateXMLData(0x0, (void*)(IntPtr)msgid);

                var metricsPtr = (IntPtr)iTunesAPI.CFDataGetBytePtr(messagePlist2);
                var metricsLen = iTunesAPI.CFDataGetLength(messagePlist2);

                messagePlist = new byte[metricsLen];
                Marshal.Copy(metricsPtr, messagePlist, 0, metricsLen);
            }
            catch (Exception ee)
            {
                SysLog.LogMessager.WriteInfo("Read Message Assetmetrics Exception:" + ee.Message);
                messagePlist = null;
            }
            object metricsResult = null;
            if ( messagePlist != null && messagePlist.Length > 0)
            try
            {
                metricsResult = PListReadWrite.readPlist(messagePlist);
            }
            catch
            {
                metricsResult = null;
            }
            return metricsResult;
        }

        /// <summary>
        /// Same as CloseSync: listening stops but the native connection is not released.
        /// </summary>
        public bool ManualStopIOS5Service()
        {
            bool result = CloseSync();
            return result;
        }

        /// <summary>
        /// Returns an empty string when the message has no Command key. No dispatch case matches an
        /// empty string, and ReadMessage skips it for metrics.
        /// </summary>
        private unsafe string MessageGetName(int msgid)
        {
            string msgGetName = "";
            if (iTunesAPI.CFDictionaryContainsKey((IntPtr)msgid, (void*)iTunesAPI.StringToCFString("Command")))
                msgGetName = iTunesAPI.CFStringRefToString(iTunesAPI.ATCFMessageGetName(msgid));

            return msgGetName;
        }

        /// <summary>
        /// Loads the music database into _musicDatabase and records damage in _mediaDamage, pulling
        /// the media library off iOS devices first. If parsing fails on an iOS device, it seeds the
        /// device with an empty iTunesCDB from the application's resources and tries once more.
        /// </summary>
        public void ParseCDB()
        {
            SysLog.LogMessager.WriteInfo("Start Parse CDB.");
            bool isParsedFinished = false;
            try
            {
                string deviceVersion = this.DeviceInfo.Version;
                // The leading digits of the version are read, so "10.3" counts as 10. A missing
                // or non-numeric version is treated as 5.
                int ipodVersion = 5;
                if (!string.IsNullOrEmpty(deviceVersion) && char.IsNumber(deviceVersion[0]))
                {
                    int digitCount = 0;
                    while (digitCount < deviceVersion.Length && char.IsDigit(deviceVersion[digitCount]))
                        digitCount++;
                    ipodVersion = Convert.ToInt32(deviceVersion.Substring(0, digitCount));
                }
                // iOS devices on version 5 or later have their media library extracted. Non-iOS
                // devices and older versions skip extraction, and only the static
                // ExtractDeviceDBFiles flags are set true for this serial number.
                if (ipodVersion > 4)
                {              
                    ExtractDeviceDBFiles extractDBFiles = new ExtractDeviceDBFiles(this, ExtractType.MediaLibrary);
                    if(this.DeviceInfo.IsIosDevice)
                        extractDBFiles.StartExtract();
                    else 
                    {
                        ExtractDeviceDBFiles.IsMediaLibraryExist = true;
                        if(!ExtractDeviceDBFiles.IsDeviceMediaLibraryExist.ContainsKey(this.DeviceInfo.SerialNumber))
                            ExtractDeviceDBFiles.IsDeviceMediaLibraryExist.Add(this.DeviceInfo.SerialNumber,true);
                        else
                           ExtractDeviceDBFiles.IsDeviceMediaLibraryExist[this.DeviceInfo.SerialNumber] = true;
                    }
                }
                else
                {
                    ExtractDeviceDBFiles.IsMediaLibraryExist = true;
                    if(!ExtractDeviceDBFiles.IsDeviceMediaLibraryExist.ContainsKey(this.DeviceInfo.SerialNumber))
                            ExtractDeviceDBFiles.IsDeviceMediaLibraryExist.Add(this.DeviceInfo.SerialNumber,true);
                        else
                           ExtractDeviceDBFiles.IsDeviceMediaLibraryExist[this.DeviceInfo.SerialNumber] = true;
                }
                // Parse from "iTunesCDB" for Media library
                this._musicDatabase = new MusicDatabase(this);
                this._musicDatabase.Parse();
                // The parser's DataBaseDamage is copied, so MediaDamage also covers a database
                // that parsed but was flagged as damaged.
                this._mediaDamage = this._musicDatabase.DataBaseDamage;
                isParsedFinished = true;
            }
            catch (ITunesLockException elockex)
            {
                // A lock error is logged without setting _mediaDamage, unlike the other failures
                // below.
                SysLog.LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}",
                    elockex.StackTrace, elockex.Message), SysLog.LogMessager.LogMessageType.Error);
            }
            catch (InvalidIPodDriveException exlex)
            {
                this._mediaDamage = true;
                SysLog.LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}",
                    exlex.StackTrace, exlex.Message), SysLog.LogMessager.LogMessageType.Error);
            }
            catch (Exception ex)
            {
                this._mediaDamage = true;
                SysLog.LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}",
                    ex.StackTrace, ex.Message), SysLog.LogMessager.LogMessageType.Error);
            }
            // The fallback runs only on iOS devices after a failed parse. An empty iTunesCDB is
            // copied only when the device has none; if one exists, the database is marked damaged
            // and there is no retry. On the retry the file now exists, so a second failure lands
            // in that branch, which limits the recursion to one level.
            if (!isParsedFinished && this.DeviceInfo.IsIosDevice)
            {
                SysLog.LogMessager.WriteInfo("iTunesCDB not exist.");
                bool successed = false;
                try
                {
                    string CDBEmpty = UtilTools.InitResourceiTunesCDB(CommonTools.GetAppDataTempPath());
                    if (string.IsNullOrEmpty(CDBEmpty))
                    {
                        
                        SysLog.LogMessager.WriteInfo("Error. Empty iTunesCDB not find!");
                        return;
                    }
                    if (!File.Exists(CDBEmpty))
                    {
                        SysLog.LogMessager.WriteInfo("Empty iTunesCDB is missing in application folder.");
                        return;
                    }
                    String itunesCDBPath = @"/iTunes_Control/iTunes/iTunesCDB";
                    if (!FileSystem.FileExists(itunesCDBPath))
                    {
                        FileSystem.CopyFileToDevice(CDBEmpty, itunesCDBPath);
                        successed = true;
                    }
                    else
                    {
                        _mediaDamage = true;
                        successed = false;
                    }
                }
                catch
                {
                    SysLog.LogMessager.WriteInfo("Copy empty iTunesCDB to device failed.");
                    successed = false;

                }
                if (successed)
                {
                    ParseCDB();
                }
            }
            SysLog.LogMessager.WriteInfo("End parse CDB.");
        }

        /// <summary>
        /// 解析Purchases数据
        /// </summary>
        private void ParsePurchasesData()
        {
            try
            {
                if (this._purchases != null)
                {
                    this._purchases = new Purchases(this).GetPurchases();
                    for (int i = 0; i < this._purchases.PurchasesTracks.Count; i++)
                    {
                        Track track = this.FindByFilePath(this._purchases.PurchasesTracks[i].FilePath);
                        if (track == null)
                            this.Tracks.BindingList.Add(this._purchases.PurchasesTracks[i]);
                        else
                        {
                            track.DBId = this._purchases.PurchasesTracks[i].DBId;
                            track.sqlID = this._purchases	.PurchasesTracks[i].sqlID;
                            track.Title = this._purchases.PurchasesTracks[i].Title;
                            track.Album = this._purchases.PurchasesTracks[i].Album;
                            track.AlbumArtist = this._purchases.PurchasesTracks[i].AlbumArtist;
                            track.Artist = this._purchases.PurchasesTracks[i].Artist;
                            track.Year = this._purchases.PurchasesTracks[i].Year;
                            track.Genre = this._purchases.PurchasesTracks[i].Genre;
                        }
                    }
                    SetTracksShow(this._purchases.PurchasesTracks);
                    this._purchases.PurchasesTracks.Clear();
                    this._purchases.PurchasesTracks.Clear();
                }
                else
                {
                    this._purchases = new Purchases(this).GetPurchases();
                    for (int i = 0; i < this._purchases.PurchasesTracks.Count; i++)
                    {
                        Track track = this.FindByFilePath(this._purchases.PurchasesTracks[i].FilePath);
                        if (track == null)
                            this.Tracks.BindingList.Add(this._purchases.PurchasesTracks[i]);
                        else
                        {
                            track.DBId = this._purchases.PurchasesTracks[i].DBId;
                            track.sqlID = this._purchases.PurchasesTracks[i].sqlID;
                            track.Title = this._purchases.PurchasesTracks[i].Title;
                            track.Album = this._purchases.PurchasesTracks[i].Album;
                            track.AlbumArtist = this._purchases.PurchasesTracks[i].AlbumArtist;
                            track.Artist = this._purchases.PurchasesTracks[i].Artist;
                            track.Year = this._purchases.PurchasesTracks[i].Year;
                            track.Genre = this._purchases.PurchasesTracks[i].Genre;
                        }
                    }
                    this.SetTracksShow(this._purchases.PurchasesTracks);
                    this._purchases.PurchasesTracks.Clear();
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and the merge stops where it failed; tracks already
                // changed keep their new values.
                SysLog.LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}",
                    ex.StackTrace, ex.Message), SysLog.LogMessager.LogMessageType.Error);
            }
        }

        /// <summary>
        /// 根据文件路径查找Track
        /// </summary>
        /// <param name="DBid">文件路径</param>
        public Track FindByFilePath(string DBid)
        {
            // Linear scan with exact, case-sensitive string comparison; returns the first match or
            // null.
            for (var i = 0; i < this.Tracks.Count; i++)
            {
                if (this.Tracks[i].FilePath == DBid)
                    return Tracks[i];
            }
            return null;
        }

        /// <summary>
        /// 处理同步分发消息
        /// </summary>
        /// <param name="messageName">消息名称</param>
        /// <param name="msgid">消息ID</param>
        private void ProcessSyncMessageDispatch(string messageName, int msgid)
        {
            // AllowAthSync and ForSync make SyncAllowed and ReadyForSync act only once per phase.
            // Handlers run on the listening thread, except AssetManifest, which gets its own
            // thread.
            ThreadStart method = null;
            switch (messageName)
            {
                case "Ping":
                    // Answers the device's ping, then pauses 300 ms before the next read.
                    iTunesAPI.ATHostConnectionSendPing(this.AthServiceInfo.ThreadValue);
                    Thread.Sleep(300);
                    break;

                case "SyncAllowed":
                    // The lock makes the check-and-set of AllowAthSync atomic against other code
                    // locking this object. Only the first SyncAllowed while AllowAthSync is false
                    // can send a request.
                    lock (this)
                    {
                        if (!AllowAthSync)
                        {
                            AllowAthSync = true;
                            // A request is sent only before the subscriber has moved past step
                            // 0.0.
                            if (SyncHandleStep == 0.0)
                            {
                                if (this.sendSyncRequestHandler != null)
                                {
                                    this.sendSyncRequestHandler();
                                }
                            }
                        }
                        break;
                    }

                case "ReadyForSync":
                    // ForSync stays true until the ReadMessage watchdog clears it, so repeated
                    // ReadyForSync messages do nothing. The Grappa blob is stored only when
                    // present, so a message without one keeps the earlier value.
                    if (!this.ForSync)
                    {
                        this.ForSync = true;
                        var grappaData = this.GetGrappaData(msgid);
                        if (grappaData != null)
                            this.GrappaData = grappaData;
                        if (((this.SyncHandleStep == 1.0) && (this.sendMetadataSyncHandler != null)))
                        {
                            this.sendMetadataSyncHandler(msgid);
                        }
                    }
                    break;

                case "AssetManifest":
                    // Transfers start only at step 4.0 with a handler attached; otherwise the
                    // message is dropped.
                    if ((this.transferMediaFileHandler == null) || (this.SyncHandleStep != 4.0))
                    {
                        return;
                    }

                    if (method == null)
                    {
                        method = delegate
                        {
                            this.transferMediaFileHandler(msgid);
                        };
                    }
                    // A new thread per manifest keeps ReadMessage free to read and answer pings
                    // while files move. The delegate captures msgid.
                    new Thread(method).Start();
                    break;

                case "SyncFinished":
                    {
                        SysLog.LogMessager.WriteInfo("Sync Finished.");
                        Thread.Sleep(700);
                        if (this.syncCompleteHandler != null)
                        {
                            this.syncCompleteHandler();
                        }
                        break;
                    }

                case "SyncFailed":
                case "ConnectionInvalid":
                    {
                        // Listening stops first so the read loop ends. The error code is -1 when
                        // the plist, Params or ErrorCode is missing, 0 when ErrorCode is present
                        // but null, and otherwise its Convert.ToInt32 value; a stored 13 gives 13.
                        this.CloseSync();
                        int faildedval = -1;
                        var messageValue = this.GetSyncPlistData(msgid);
                        if (messageValue != null && messageValue is Dictionary<string, object>)
                        {
                            var dic1 = messageValue as Dictionary<string, object>;
                            if (dic1.ContainsKey("Params") && dic1["Params"] != null && dic1["Params"] is Dictionary<string, object>)
                            {
                                var dic2 = dic1["Params"] as Dictionary<string, object>;
                                if (dic2.ContainsKey("ErrorCode"))
                                {
                                    faildedval = dic2["ErrorCode"] == null ? 0 : Convert.ToInt32(dic2["ErrorCode"]);
                                }
                            }

                        }
                        SysLog.LogMessager.WriteInfo("Sync Failed. Error Code:" + faildedval);
                        if (this.syncFailedHandler != null)
                        {
                            this.syncFailedHandler(faildedval);
                        }
                        // After the failure callback, a metrics subscriber also receives null.
                        if (this.syncAssetMetricsHandler != null)
                        {
                            this.syncAssetMetricsHandler(null);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// 读取消息
        /// </summary>
        public void ReadMessage()
        {
            // Runs on ListenAthThread. Locking the AthServiceInfo object makes a second
            // ReadMessage call block until the first loop ends; AthServiceInfo must be non-null on
            // entry, since lock on null throws.
            var lockObj = AthServiceInfo;
            lock (lockObj)
            {
                // A ping thread is started only when none exists or the previous one has stopped,
                // so repeated listens do not stack ping threads.
                if (start1 == null)
                {
                    start1 = new Thread(new ParameterizedThreadStart(PingAthService));
                    start1.IsBackground = true;
                    start1.Start();
                }
                else
                {
                    if (start1.ThreadState == ThreadState.Stopped)
                    {
                        start1 = new Thread(new ParameterizedThreadStart(PingAthService));
                        start1.IsBackground = true;
                        start1.Start();

                    }
                }
                // The first sync request is sent at once. A refusal resets SyncHandleStep to 0.0,
                // so a later SyncAllowed may request again.
                if (this.sendSyncRequestHandler != null)
                {
                    AllowAthSync = this.sendSyncRequestHandler();
                    if (!AllowAthSync)
                    {
                        SyncHandleStep = 0.0;
                    }
                }

                // Both counters are captured by the watchdog lambda and by the loop below. The
                // loop sets hasreadyforCount to -1 on ReadyForSync, which stops the watchdog.
                int hasreadyforCount = 0, hasreadySynccount = 0;
                // The watchdog counts one tick every 2 seconds. After 10 ticks, about 20 seconds
                // without ReadyForSync, it re-sends the sync request. If the request is accepted,
                // it clears ForSync so the next ReadyForSync is handled, and starts counting
                // again. If it is refused, or no handler is attached, the watchdog exits.
                var hasThread = new Thread(new ParameterizedThreadStart(ic =>
                                                                        {
                                                                            while (true)
                                                                            {
                                                                                Thread.Sleep(2000);
                                                                                if (!listenState) break;
                                                                                if (hasreadyforCount == -1) break;
                                                                                hasreadySynccount++;
                                                                                if (hasreadySynccount >= 10)
                                                                                {
                                                                                    if (sendSyncRequestHandler != null)
                                                                                    {
                                                                                        AllowAthSync = sendSyncRequestHandler();

                                                                                        if (AllowAthSync)
                                                                                        {
                                                                                            ForSync = false;
                                                                                            if (!AllowAthSync)
                                                                                            {
                                                                                                SyncHandleStep = 0.0;
                                                                                            }
                                                                                            hasreadySynccount = 0;
                                                                                            continue;
                                                                                        }
                                                                                        break;//退出
                                                                                    }
                                                                                    break;//退出
                                                                                }
                                                                            }
                                                                        }));
                hasThread.IsBackground = true;
                hasThread.Start();
                string messageName = "";
                // Reads until AthServiceInfo is cleared or listenState drops. When this code runs
                // on a thread other than ListenAthThread, the loop exits after its first read.
                while (AthServiceInfo != null)
                {
                    if (!listenState) break;
                    int msgid = iTunesAPI.ATHostConnectionReadMessage(AthServiceInfo.ThreadValue);
                    if (ListenAthThread != null && ReferenceEquals(ListenAthThread, Thread.CurrentThread))
                    {
                        issnedbool = true;
                        // A zero msgid carries no message, and the loop simply reads again.
                        if (msgid != 0)
                        {
                            messageName = MessageGetName(msgid);
                            // Every message is answered with a ping before it is handled.
                            iTunesAPI.ATHostConnectionSendPing(this.AthServiceInfo.ThreadValue);
                            if (messageName == "ReadyForSync") hasreadyforCount = -1;

                            // AssetMetrics is matched case-insensitively and forwarded as a parsed
                            // plist before the general dispatch, which has no case for it.
                            if (!string.IsNullOrEmpty(messageName) && messageName.ToLower() == "assetmetrics" && syncAssetMetricsHandler != null)
                            {
                                var metricsResult = GetSyncPlistData(msgid);
                                if (metricsResult != null)
                                    syncAssetMetricsHandler(metricsResult);
                            }

                            ProcessSyncMessageDispatch(messageName, msgid);
                        }
                    }
                else
                break;
                }
            }
        }

        /// <summary>
        /// Keeps the connection alive with a ping every 10 seconds until AthServiceInfo becomes
        /// null; a non-zero result is only logged.
        /// </summary>
        private void PingAthService(object ar)
        {
            while (AthServiceInfo != null)
            {
                int pingResult = iTunesAPI.ATHostConnectionSendPing(AthServiceInfo.ThreadValue);
                if (pingResult != 0)
                    ULogger.Debug("ping错误");
                Thread.Sleep(10000);
            }
        }

        /// <summary>
        /// Re-queries device info from the file system and logs the identifying fields;
        /// RefreshDeviceInfo runs the same query without logging.
        /// </summary>
        public void Refresh()
        {
            SysLog.LogMessager.WriteDebug("Excute Refresh method start in IPod.");
            this._deviceInfo = _fileSystem.QueryDeviceInfo(this);
            SysLog.LogMessager.WriteDebug("Excute Refresh method end in IPod.");
             
             SysLog.LogMessager.WriteInfo("===============================================");
             SysLog.LogMessager.WriteInfo(string.Format("DeviceName: {0}", this._deviceInfo.DeviceName));
             SysLog.LogMessager.WriteInfo(string.Format("Family: {0}", this._deviceInfo.Family));
             SysLog.LogMessager.WriteInfo(string.Format("Serial Number: {0}", this._deviceInfo.SerialNumber));
             SysLog.LogMessager.WriteInfo(string.Format("UUID: {0}", this._deviceInfo.SerialNumberForHashing));
             SysLog.LogMessager.WriteInfo(string.Format("Version: {0}", this._deviceInfo.Version));
             SysLog.LogMessager.WriteInfo(string.Format("WifiConnection: {0}", this._deviceInfo.IsWifiConnection));
             SysLog.LogMessager.WriteInfo(string.Format("Jailbreaked: {0}", this.IsJailbreaked));
             SysLog.LogMessager.WriteInfo("===============================================");
        }

        public void RefreshAppUsage()
        {
            // The phone refreshes its value dictionary first. MobileApplicationUsage is copied
            // into DeviceInfo only when present and parseable as Int64; otherwise the old value
            // stays.
            IPhone iPhone = this.GetPhone();
            if (iPhone != null)
            {
                iPhone.RefreshAppUsage();
                try
                {
                    if (iPhone._dic.ContainsKey("MobileApplicationUsage"))
                    {
                        this.DeviceInfo.MobileApplicationUsage = Int64.Parse(iPhone._dic["MobileApplicationUsage"]);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// When isInit is true, extraction is skipped; RefreshMusic passes true right after
        /// ParseCDB. Callers passing false re-extract the media library on iOS devices before the
        /// artwork database is re-parsed and the photo database recreated. Errors are only logged,
        /// so a failure can leave the previous ArtworkDB or PhotoDB in place.
        /// </summary>
        public void RefreshArtWork(bool isInit)
        {
            try
            {
                if (!isInit && this.DeviceInfo.IsIosDevice)
                    new ExtractDeviceDBFiles(this, ExtractType.MediaLibrary).StartExtract();
                _artworkDB = new ArtworkDB(this);
                _artworkDB.Parse();
                _photoDB = new PhotoDB(this);
            }
            catch (Exception ex)
            {
                SysLog.LogMessager.WriteInfo(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message));
            }
        }

        public void RefreshDeviceInfo()
        {
            SysLog.LogMessager.WriteDebug("Excute RefreshDeviceInfo method start in IPod.");
            this._deviceInfo = _fileSystem.QueryDeviceInfo(this);
            SysLog.LogMessager.WriteDebug("Excute RefreshDeviceInfo method end in IPod.");
        }
        /// <summary>
        /// 根据从Sqlite中解析的歌曲列表设置隐藏显示的歌曲
        /// </summary>
        /// <param name="sqlTrackList">从Sqlite中解析的歌曲列表</param>
        private void SetTracksShow(List<Track> sqlTrackList)
        {
            for (var i = 0; i < this.Tracks.Count; i++)
            {
                var flag = false;//需要显示为false    有交集时显示为true
                for (var j = 0; j < sqlTrackList.Count; j++)
                {
                    if (sqlTrackList[j].FilePath == this.Tracks[i].FilePath)
                    {
                        //如果文件路径相等
                        this.Tracks[i].FileIsExist = true;
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    this.Tracks[i].IsShow = false;
            }
        }


        /// <summary>
        /// 刷新音乐
        /// </summary>
        public void RefreshMusic()
        {

            if (isMisicDBLoading)
            {
                while (true)
                {
                    // After waking, Set is called again because the event auto-resets, so the
                    // other waiters are released in turn.
                    this.musicDBEvent.WaitOne();
                    this.musicDBEvent.Set();
                    return;
                }
            }
            // The flag is cleared and the event set in finally, so waiters are released even when
            // a step throws.
            isMisicDBLoading = true;
            try
            {
            this.ParseCDB();
            this.ParsePurchasesData();
            this.RefreshArtWork(true);
            if (this.mediaLibraryParser == null)
                mediaLibraryParser = new MediaLibraryParse_IOS7(this);

            if (this.mediaLibraryParser.PlaylistList != null)
            this.mediaLibraryParser.PlaylistList.Clear();
            this.mediaLibraryParser.QueryMediaLibrary();
            for (int i = 0; i < this.mediaLibraryParser.PlaylistList.Count; i++)
            {
                // SelectPlay is true when no playlist with this DBID exists yet, and a new
                // playlist is added; otherwise the existing playlist from the music database is
                // filled.
                if (this.SelectPlay(this.mediaLibraryParser.PlaylistList[i].DBID))
                {
                    //添加
                    Playlist Playlist = this.Playlists.Add(this.mediaLibraryParser.PlaylistList[i].DBID, this.mediaLibraryParser.PlaylistList[i].Name);
                    for (int j = 0; j < this.mediaLibraryParser.PlaylistList[i].TrackItems.Count; j++)
                    {
                        for (int k = 0; k < Tracks.Count; k++)
                        {
                            // Every track whose sqlID matches a playlist item is added, its
                            // PlaylistPids gains the playlist ID, and its PlayCount rises by one.
                            // A track in three playlists therefore gains three.
                            if (Tracks[k].sqlID == this.mediaLibraryParser.PlaylistList[i].TrackItems[j])
                            {
                                Playlist.AddTrack(Tracks[k]);
                                Tracks[k].PlaylistPids.Add(this.mediaLibraryParser.PlaylistList[i].DBID);
                                Tracks[k].PlayCount++;
                            }
                        }
                    }
                }
                else
                {
                    //增加足量属性
                    Playlist playlist = this.SelectPlayInfo(this.mediaLibraryParser.PlaylistList[i].DBID);
                    for (int j = 0; j < this.mediaLibraryParser.PlaylistList[i].TrackItems.Count; j++)
                    {
                        for (int k = 0; k < Tracks.Count; k++)
                        {
                            if (Tracks[k].sqlID == this.mediaLibraryParser.PlaylistList[i].TrackItems[j])
                            {
                                // A failure adding one track to an existing playlist is swallowed,
                                // so the rest of the playlist still loads.
                                try
                                {
                                    playlist.AddTrack(Tracks[k]);
                                    Tracks[k].PlaylistPids.Add(this.mediaLibraryParser.PlaylistList[i].DBID);
                                    Tracks[k].PlayCount++;
                                }
                                catch
                                { ;}
                            }
                        }
                    }
                }
            }
            // Playlists missing from the SQLite list are hidden, then the media library connection
            // is closed.
            this.SetPlayShow(this.mediaLibraryParser.PlaylistList);
            mediaLibraryParser.CloseDB();

            try
            {
                // The ID generator is rebuilt from the fresh data. On failure the error is logged,
                // and the IdGenerator property creates one later on demand.
                _idGenerator = new IdGenerator(this);
            }
            catch (Exception ex) { SysLog.LogMessager.WriteInfo("Init IdGenerator Exception:" + ex.Message); }
            }
            finally
            {
            isMisicDBLoading = false;

            musicDBEvent.Set();
            }
        }

        /// <summary>
        /// 刷新设备内存
        /// </summary>
        public long RefreshTotalDataAvailable()
        {
            RefreshDeviceInfo();
            if (_deviceInfo != null)
            {
                return _deviceInfo.TotalDataAvailable;
            }
            return 0;
        }
        /// <summary>
        /// 根据从Sqlite中解析的播放列表表列表设置隐藏显示的歌曲
        /// </summary>
        /// <param name="sqlPlaylistList">从Sqlite中解析的播放列表表列表</param>
        private void SetPlayShow(List<PlaylistFromSqlite> sqlPlaylistList)
        {
            for (var i = 1; i < this.Playlists.Count; i++)
            {
                var flag = false;
                for (var j = 0; j < sqlPlaylistList.Count; j++)
                {
                    if (sqlPlaylistList[j].DBID == this.Playlists[i].Id)
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    this.Playlists[i].IsShow = false;
            }
        }
        /// <summary>
        /// 查询是否有交集
        /// </summary>
        private bool SelectPlay(long id)
        {
            for (int i = 0; i < this.Playlists.Count; i++)
            {
                if (Playlists[i].Id == id)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 查询交集
        /// </summary>
        private Playlist SelectPlayInfo(long id)
        {
            for (int i = 0; i < this.Playlists.Count; i++)
            {
                if (Playlists[i].Id == id)
                {
                    return Playlists[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 刷新设备内存
        /// </summary>
        public long RefreshTotalDataAvailable(bool isQuick)
        {
            long totalDataAvailable = 0;
            if (this.iPhoneObject != null)
            {
                totalDataAvailable = this.iPhoneObject.RefreshDiskAvailableData();
                this._deviceInfo.TotalDataAvailable = totalDataAvailable;
            }
            return totalDataAvailable;
        }

        public void ReleaseLock()
        {
            _fileSystem.ReleaseLock();
        }

        public void SaveChanges()
        {
            try
            {
                VelraLixTools.SysLog.LogMessager.WriteInfo("unsafe code tracking:save music change");
                if (this._musicDatabase.IsDirty)
                {
                    _fileSystem.StartSync();
                    this._musicDatabase.Save();
                    this.Session.Clear();
                    // Gen1 and Gen2 shuffles use ITunesSD, and Gen3 and Gen4 use NewITunesSD; each
                    // backs up the existing file before generating a new one. Other families write
                    // nothing extra.
                    if (this._deviceInfo.Family == IPodFamily.iPod_Shuffle_Gen1 ||
                        this._deviceInfo.Family == IPodFamily.iPod_Shuffle_Gen2)
                    {
                        var sd = new ITunesSD(this);
                        sd.Backup();
                        sd.Generate();
                    }
                    else if (this._deviceInfo.Family == IPodFamily.iPod_Shuffle_Gen3 ||
                        this._deviceInfo.Family == IPodFamily.iPod_Shuffle_Gen4)
                    {
                        var sds = new NewITunesSD(this);
                        sds.Backup();
                        sds.Generate();
                    }
                }
                if (this._artworkDB.IsDirty)
                {
                    _fileSystem.StartSync();
                    this._artworkDB.Save();
                }
                VelraLixTools.SysLog.LogMessager.WriteInfo("unsafe code tracking:save music change succeed");
            }
            catch(SQLiteException ex)
            {
                SysLog.LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}",
                    ex.StackTrace, ex.Message), SysLog.LogMessager.LogMessageType.Error);
                throw new SQLiteOperationException("MSG_Sqlite_Error");
            }catch (Exception ex)
            {
                SysLog.LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}",
                    ex.StackTrace, ex.Message), SysLog.LogMessager.LogMessageType.Error);
            }
        }

        public void SavePlayCountsAndSyncFile()
        {
            new Thread(delegate (object ar)
                       {
                           if (this._musicDatabase != null)
                           {
                               try
                               {
                                   var tempd = new PlayCounts(this._musicDatabase);
                                   tempd.MergeChanges();
                                   this.SaveChanges();
                               }
                               catch (Exception ex)
                               {
                                   SysLog.LogMessager.WriteInfo(string.Format("StackTrace:{0}---Message:{1}",
                                       ex.StackTrace, ex.Message));
                               }
                           }
                           if (this._musicDatabase != null && this.DeviceInfo.IsIosDevice)
                           {
                               try
                               {
                                   var tempseper = SyncPlaylistFactory.GetSyncInstance(this);
                                   tempseper.StartSync();
                                   if (this._musicDatabase.IsDirty)
                                   {
                                       this.SaveChanges();
                                   }
                                   tempseper.CleanUp();
                               }
                               catch (Exception ex)
                               {
                                   SysLog.LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}",
                                       ex.StackTrace, ex.Message), SysLog.LogMessager.LogMessageType.Error);
                               }
                           }
                       }).Start();
        }

        public bool StartAthListenMessage()
        {
            // listenState is set before the thread starts so ReadMessage does not exit at its
            // first check.
            this.listenState = true;
            try
            {
                // The thread is stored before Start because ReadMessage processes messages only
                // when it runs on that exact thread.
                this.ListenAthThread = new Thread(this.ReadMessage);
                this.ListenAthThread.Name = "Listen Ath Message Thread";
                this.ListenAthThread.Start();
            }
            catch { }

            // True when the thread exists and is in any state other than Running at this moment,
            // for example when it has already stopped or is waiting.
            bool state = ListenAthThread != null &&
                   this.ListenAthThread.ThreadState != ThreadState.Running;
            return state;
        }

        public void StartSync()
        {
            _fileSystem.StartSync();
        }

        public override string ToString()
        {
            // Formats as the family name followed by the drive letter in parentheses.
            string result = string.Format("{0} ({1})", this._deviceInfo.Family.ToString(), this._fileSystem.DriveLetter);
            return result;
        }

        public bool VerifyRemoveTracks(Track TrackItem)
        {
            long DBId = TrackItem.DBId;
            Track exitsTrackItem = Tracks.FindByDBId(DBId);
            if (exitsTrackItem == null)
                return false;
            return this.Tracks.Remove(exitsTrackItem);
        }

        public void WaitForMusicDBReady()
        {
            while (isMisicDBLoading)
                musicDBEvent.WaitOne();
            musicDBEvent.Set();
            if (this._musicDatabase == null)
                RefreshMusic();
        }

        public AppManager AppObject
        {
            get
            {
                if (_appObject == null)
                {
                    _appObject = new AppManager(this);
                    return _appObject;
                }
                else
                {
                    return _appObject;
                }
            }
        }

        public AppInfoTools AppTools
        {
            get { return _appTools; }
            set { _appTools = value; }
        }

        internal ArtworkDB ArtworkDB
        {
            get { return _artworkDB; }
        }

        public AthServiceEntity AthServiceInfo
        {
            get { return _athServiceInfo; }
        }

        /// <summary>
        /// Set from the sync request result by ReadMessage and its watchdog, set true by
        /// SyncAllowed, and cleared by CloseSync.
        /// </summary>
        public bool AllowAthSync
        {
            get { return _allowAthSync; }
            set { _allowAthSync = value; }
        }

        public int DatabaseVersion
        {
            // Read from the parsed database root; throws NullReferenceException when no music
            // database has been loaded.
            get
            {
                int result = this._musicDatabase.DatabaseRoot.VersionNumber;
                return result;
            }
        }

        public IDeviceInfo DeviceInfo
        {
            get { return _deviceInfo; }
        }

        public string DriveLetter
        {
            get { return _fileSystem.DriveLetter; }
        }

        public DeviceFileSystem FileSystem
        {
            get { return _fileSystem; }
        }

        /// <summary>
        /// Holds the 83-byte blob from the last ReadyForSync that carried one.
        /// </summary>
        public byte[] GrappaData
        {
            get { return grappaData; }
            set { grappaData = value; }
        }

        internal IdGenerator IdGenerator
        {
            // Created on demand when RefreshMusic could not build one.
            get
            {
                if (_idGenerator == null)
                    _idGenerator = new IdGenerator(this);
                return this._idGenerator;
            }
        }

        public IPhone iPhoneObject
        {
            // Null when the file system has no provider.
            get
            {
                object provider = FileSystem.GetProvider();
                return  provider == null ? null : (IPhone)provider;
            }
        }

        public bool IsJailbreaked
        {
            get { return _isJailbreaked; }
        }
        public bool IsWritable
        {
            get
            {
                bool result = this._musicDatabase.Compatibility == CompatibilityType.Compatible;
                return result;
            }
            set
            {
                if (value)
                {
                    this._musicDatabase.Compatibility = CompatibilityType.Compatible;
                    return;
                }
                this._musicDatabase.Compatibility = CompatibilityType.NotWritable;
            }
        }

        internal MusicDatabase ITunesDB
        {
            get { return _musicDatabase; }
        }

        public DeviceFileSystem JailbreakFileSystem
        {
            get { return _jailbreakFileSystem; }
        }

        public Thread ListenAthThread
        {
            get { return _listenAthThread; }
            set { _listenAthThread = value; }
        }

        public bool MediaDamage
        {
           get { return _mediaDamage; }
        }

        public string MediaDBPath
        {
            get { return _mediaDBPath; }
            set { _mediaDBPath = value; }
        }

        public bool NeedsSaving
        {
            // Reflects only the music database's dirty flag; artwork changes are not counted here.
            get
            {
                bool result = this._musicDatabase.IsDirty;
                return result;
            }
        }

        public ImageAlbumList Photos
        {
            // Needs RefreshArtWork to have created the photo database first.
            get
            {
                ImageAlbumList photoAlbumList = this._photoDB.PhotoAlbumList;
                return photoAlbumList;
            }
        }

        public PlaylistList Playlists
        {
            // Loads music on first read unless damage is already known; returns null when there is
            // still no database after that.
            get
            {
                if (this._musicDatabase == null && !this._mediaDamage)
                {
                    RefreshMusic();
                }
                if (this._musicDatabase == null)
                {
                    return null;
                }
                return this._musicDatabase.PlaylistsList;
            }
        }

        public IPhoneConnector.ConnetTypeEnum PodConnectType
        {
            get { return _podConnectType; }
            set { _podConnectType = value; }
        }

        public PurchasesInfo Purchase
        {
            get { return _purchases; }
        }

        public uint ReBindListValue
        {
            get { return this._reBindListValue; }
            set { this._reBindListValue = value; }
        }

        public Session Session
        {
            get
            {
                return this.session;
            }
            private set
            {
                this.session = value;
            }
        }

        public List<string> SupportMenus
        {
            get { return _supportMenus; }
            set { _supportMenus = value; }
        }

        public TrackList Tracks
        {
            // Loads music on first read unless damage is already known, like Playlists, but
            // returns null on any exception, including a missing database.
            get
            {
                try
                {
                    if (this._musicDatabase == null && !this._mediaDamage)
                    {
                        RefreshMusic();
                    }
                    return this._musicDatabase.TracksList;
                }catch
                {
                    return null;
                }
            }
        }

        public bool UIDisplay
        {
            get { return _uIDislay; }
            set { _uIDislay = value; }
        }

        public int WifiState
        {
            // -1 when there is no phone or it lacks Wifi support; otherwise 1 for on and 0 for
            // off.
            get
            {
                int result = -1;
                object provider = FileSystem.GetProvider();
                if (provider != null)
                {
                    var _iPhone = (IPhone)provider;
                    if (_iPhone.SupportWifi)
                        result = _iPhone.WifiState ? 1 : 0;
                }
                return result;
            }
        }

        /// <summary>
        /// Handler types for the events above; msgid is the native message handle returned by
        /// ATHostConnectionReadMessage.
        /// </summary>
        public delegate void MessageDispatchHandle(string messageName, int msgid);
        public delegate bool SendMetadataSyncHandler(int msgid);
        /// <summary>
        /// The result becomes AllowAthSync; false makes ReadMessage reset SyncHandleStep to 0.0 and
        /// makes the watchdog stop.
        /// </summary>
        public delegate bool SendSyncRequestHandler();
        public delegate void SyncAssetMetricsHandler(object AssetMetricesData);
        public delegate bool SyncCompleteHandler();
        public delegate void SyncFailedHandler(int faildedval);
        public delegate void TransferMediaFileErrorHandler(int msgid);
        public delegate bool TransferMediaFileHandler(int msgid);
    }
}
