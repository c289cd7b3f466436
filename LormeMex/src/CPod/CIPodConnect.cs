/*
 * Acts as one shared front end between the application and the static Device layer. It passes
 * Device's connection, disconnection, creation, error and XML-extension events on through its own
 * events, and it scans drives for attached devices. StartListen attaches the relay handlers and
 * StopListen removes them; both are guarded by IsListening, so repeated calls never add or remove
 * a handler twice. Window-message listening is tracked separately by SysListening through
 * ListenForDeviceChanges and StopListeningForDeviceChanges. Disconnect notifications are reduced
 * to one key string before they are passed on, and GetAllConnectedIPods keys each device by drive
 * letter or serial number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;
using LormeMex.IPodDevice;
using LormeMex.IPodDevice.FileSystems;
using VelraLixTools.RegisterInfo;
using IPhoneConnector;


namespace LormeMex.CPod
{
    public class CIPodConnect
    {
        public delegate void DeviceConnectedHandler(object sender, EventArgs e);

        public delegate void DeviceDisconnectedHandlder(object sender, string udid, EventArgs e);

        public delegate IPod FuncHandle(object fs);

        public delegate void IPhoneServiceFaildHandler(string messageid);

        public delegate void IPodCreateErrorhandler(string message);

        public delegate void IPodCreatedFinishedEventHander(string serialnumber);

        /// <summary>
        /// The ref parameter lets a subscriber change RunHelperExe, and whoever raised the event
        /// then sees the new value.
        /// </summary>
        public delegate void NeedCreateXMLExtentionHandler(ref bool RunHelperExe);

        /// <summary>
        /// Backing field for GetInstance; it is created on the first call and returned on every
        /// later one.
        /// </summary>
        private static CIPodConnect _instance;

        private IPod _iPod;

        /// <summary>
        /// True while the relay handlers are attached to Device's events; InitEvent sets it and
        /// UnInitEvent clears it.
        /// </summary>
        private bool _isListening;

        /// <summary>
        /// Tracks ListenForDeviceChanges apart from event subscription, so each can be started or
        /// stopped on its own.
        /// </summary>
        private bool _sysListening;

        public event IPhoneServiceFaildHandler IPhoneServiceFaildEvent;

        public event NeedCreateXMLExtentionHandler NeedCreateXMLEvent;

        public event IPodCreateErrorhandler OnCIPodCreateErrorEvent;

        public event DeviceConnectedHandler OnIPodConnected;

        public event IPodCreatedFinishedEventHander OnIPodCreatedFinished;

        public event DeviceDisconnectedHandlder OnIPodDisconnected;

        private CIPodConnect()
        {
        }

        /// <summary>
        /// Walks the registered file systems and, when iPod support is on, offers each drive to any
        /// file system whose type name is StandardFileSystem. A drive it recognises is reported to
        /// Device.Device_DeviceArrived. In single-device mode the outer loop stops once
        /// Device.DeviceCount is above zero, and the drive loop stops after the first recognised
        /// drive.
        /// </summary>
        public void ConnectedAllIPod(IPodLoadAction action)
        {
            DriveInfo[] drives = DriveInfo.GetDrives();
            var softwareInfo = SoftwareInfo.getInstence();
            var IsSupportMultiDevice = softwareInfo.IsSupportMultiDevice;
            foreach (DeviceFileSystem current in LormeMex1.RegisteredFileSystems)
            {
                if ((!IsSupportMultiDevice) && (Device.DeviceCount > 0))
                {
                    break;
                }

                if ((softwareInfo.IsSupportIPod) && (current.GetType().Name == "StandardFileSystem"))
                {
                    DriveInfo[] array = drives;
                    for (int i = 0; i < array.Length; i++)
                    {
                        DriveInfo driveInfo = array[i];
                        int num = CIPodManager.getInstence().GetAllCIPod() == null
                            ? 0
                            : CIPodManager.getInstence().GetAllCIPod().Count();
                        int deviceCount = Device.DeviceCount;
                        if ((current.GetDeviceFileSystemByDeviceInfo(driveInfo) != null) && (softwareInfo.IsSupportIPod))
                        {
                            Device.Device_DeviceArrived(this, driveInfo);
                            // Blocks the calling thread for half a second after each recognised
                            // drive, so a full scan takes at least 500 ms per match.
                            System.Threading.Thread.Sleep(500);
                            if (!IsSupportMultiDevice)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void Device_NeedCreateXMLExtentionEvent(ref bool RunHelperExe)
        {
            if (NeedCreateXMLEvent != null)
            {
                // The flag is passed by reference, so a change made by a subscriber flows back to
                // Device, which raised the event.
                NeedCreateXMLEvent(ref RunHelperExe);
            }
        }

        private void deviceFS_NeedCreateXMLEvent(ref bool RunHelperExe)
        {
            if (NeedCreateXMLEvent != null)
            {
                NeedCreateXMLEvent(ref RunHelperExe);
            }
        }

        /// <summary>
        /// Builds a map of connected devices from IPod.GetAllConnectedIPods. A device with a usable
        /// drive letter (not null, not empty and not "/") is keyed by that letter. Any other device
        /// falls back to its serial number as the key.
        /// </summary>
        public Dictionary<string, IPod> GetAllConnectedIPods(IPodLoadAction action)
        {
            var lists = new Dictionary<string, IPod>();
            foreach (var ios in IPod.GetAllConnectedIPods(action))
            {
                if ((!String.IsNullOrEmpty(ios.FileSystem.DriveLetter)) && (ios.FileSystem.DriveLetter != "/"))
                {
                    lists.Add(ios.FileSystem.DriveLetter, ios);
                }
                else
                {
                    // Serial keys are checked before adding, so when two such devices share a
                    // serial number only the first one is kept.
                    if (!lists.ContainsKey(ios.DeviceInfo.SerialNumber))
                    {
                        lists.Add(ios.DeviceInfo.SerialNumber, ios);
                    }
                }
            }

            return lists;
        }

        /// <summary>
        /// Lazily creates the shared instance; with the constructor private, this is the only way
        /// to get one.
        /// </summary>
        public static CIPodConnect GetInstance()
        {
            if (_instance == null)
            {
                _instance = new CIPodConnect();
            }

            return _instance;
        }

        /// <summary>
        /// Attaches the relay handlers to Device's static events. StartListen calls this only when
        /// not already listening, which keeps each handler attached once.
        /// </summary>
        private void InitEvent()
        {
            Device.IPodConnected += IPodConnectedHandler;
            Device.IPodDisconnected += IPodDisconnectedHandler;
            Device.IPodCreatedFinishEvent += IPodCreatedFinishEvent;
            Device.IPodCreateErrorEvent += OnIPodCreateErrorEvent;
            Device.IPhoneOpenServiceFaildEvent += OnIPhoneOpenServiceFaildEvent;
            Device.NeedCreateXMLExtentionEvent += Device_NeedCreateXMLExtentionEvent;
            _isListening = true;
        }

        /// <summary>
        /// Raises OnIPodConnected only when the sender's runtime type is exactly DeviceBaseInfo; a
        /// derived type does not match. It passes null for the EventArgs.
        /// </summary>
        private void IPodConnectedHandler(object sender)
        {
            if ((OnIPodConnected != null) && (sender.GetType() == typeof(DeviceBaseInfo)))
            {
                OnIPodConnected(sender, null);
            }
        }

        private void IPodCreatedFinishEvent(string serialnumber)
        {
            // A null or empty serial number is dropped rather than forwarded.
            if ((OnIPodCreatedFinished != null) && (!string.IsNullOrEmpty(serialnumber)))
            {
                OnIPodCreatedFinished(serialnumber);
            }
        }

        /// <summary>
        /// Reduces a disconnect notification to one key. A string sender is used as is. For
        /// IPhoneDisconnectEventArgs the device's serial number is used, with "Wifi" appended for a
        /// Wi-Fi connection (serial ABC becomes ABCWifi), and the device id becomes the uuid.
        /// Without a device, the udid serves as both. Any other sender type leaves the key empty,
        /// so nothing is raised.
        /// </summary>
        private void IPodDisconnectedHandler(object sender)
        {
            string uuid = null;
            if (OnIPodDisconnected != null)
            {
                var type = sender.GetType();
                string serialNumber = "";
                if (type == typeof(string))
                {
                    serialNumber = (string)sender;
                }
                else if (type == typeof(IPhoneDisconnectEventArgs))
                {
                    var device = ((IPhoneDisconnectEventArgs)sender).Device;
                    if (device != null)
                    {
                        if (device.ConnectType == ConnetTypeEnum.WifiConnect)
                        {
                            serialNumber = device.SerialNumber + "Wifi";
                        }
                        else
                        {
                            serialNumber = device.SerialNumber;
                        }

                        uuid = device.DeviceId;
                    }
                    else
                    {
                        uuid = ((IPhoneDisconnectEventArgs)sender).udid;
                        serialNumber = uuid;
                    }
                }
                if (!String.IsNullOrEmpty(serialNumber))
                {
                    // The key is passed in the sender slot, so subscribers receive a string there
                    // rather than the original sender.
                    OnIPodDisconnected(serialNumber, uuid, null);
                }
            }
        }

        /// <summary>
        /// Hands the window handle to Device once for device-change notifications; a further call
        /// while SysListening is set does nothing.
        /// </summary>
        public void ListenForDeviceChanges(IntPtr hWnd)
        {
            if (!SysListening)
            {
                Device.ListenForDeviceChanges(hWnd);
                SysListening = true;
            }
        }

        private void OnIPhoneOpenServiceFaildEvent(string messageid)
        {
            if (IPhoneServiceFaildEvent != null)
            {
                IPhoneServiceFaildEvent(messageid);
            }
        }

        private void OnIPodCreateErrorEvent(string message)
        {
            if (OnCIPodCreateErrorEvent != null)
            {
                OnCIPodCreateErrorEvent(message);
            }
        }

        /// <summary>
        /// Static pass-through to LormeMex1.SetLicence; it needs no instance.
        /// </summary>
        public static void SetLience(string user, string license)
        {
            LormeMex1.SetLicence(user, license);
        }

        public void StartListen()
        {
            if (!IsListening)
            {
                InitEvent();
            }
        }

        public void StopListen()
        {
            if (IsListening)
            {
                UnInitEvent();
            }
        }

        public void StopListeningForDeviceChanges()
        {
            if (SysListening)
            {
                Device.StopListeningForDeviceChanges();
                SysListening = false;
            }
        }

        /// <summary>
        /// Mirror of InitEvent: each removal here must match a subscription added there, or Device
        /// keeps calling that handler after StopListen.
        /// </summary>
        private void UnInitEvent()
        {
            Device.IPodConnected -= IPodConnectedHandler;
            Device.IPodDisconnected -= IPodDisconnectedHandler;
            Device.IPodCreatedFinishEvent -= IPodCreatedFinishEvent;
            Device.IPodCreateErrorEvent -= OnIPodCreateErrorEvent;
            Device.IPhoneOpenServiceFaildEvent -= OnIPhoneOpenServiceFaildEvent;
            Device.NeedCreateXMLExtentionEvent -= Device_NeedCreateXMLExtentionEvent;
            IsListening = false;
        }

        /// <summary>
        /// Turns on SoftwareInfo.IsDownloadCig and reports support unconditionally; the result is
        /// always true.
        /// </summary>
        public bool VerifyCigSupport()
        {
            SoftwareInfo.IsDownloadCig = true;
            bool bResult = true;
            return bResult;
        }

        internal bool IsListening
        {
            get
            {
                bool _isListening = this._isListening;
                return _isListening;
            }
            set { this._isListening = value; }
        }

        internal bool SysListening
        {
            get
            {
                bool _sysListening = this._sysListening;
                return _sysListening;
            }
            set { this._sysListening = value; }
        }

        /// <summary>
        /// Queries IPhoneConnectionListener on every read; the value is not cached.
        /// </summary>
        public bool TestingEnvironment
        {
            get
            {
                bool result = IPhoneConnectionListener.TestingEnvironment();
                return result;
            }
        }
    }
}
