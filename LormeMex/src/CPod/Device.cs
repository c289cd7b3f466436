using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IPhoneConnector;
using LormeMex.IPodDevice.FileSystems;

namespace LormeMex.CPod
{
    /// <summary>
    /// The hub that hears devices come and go: iOS devices from the mobile-device listener, disk-mode
    /// drives as they are reported to it. Each connect raises IPodConnected with a DeviceBaseInfo and
    /// then IPodCreatedFinishEvent with the serial; each disconnect raises IPodDisconnected.
    /// </summary>
    public static class Device
    {
        private static readonly object gate = new object();
        private static readonly List<IPhone> phones = new List<IPhone>();
        private static readonly List<DriveInfo> drives = new List<DriveInfo>();
        private static IPhoneConnectionListener listener;

        public static event Action<object> IPodConnected;

        /// <summary>
        /// The sender is a drive's root for a disk-mode device, an IPhoneDisconnectEventArgs for an
        /// iOS one.
        /// </summary>
        public static event Action<object> IPodDisconnected;

        public static event Action<string> IPodCreatedFinishEvent;

        public static event Action<string> IPodCreateErrorEvent;

        public static event Action<string> IPhoneOpenServiceFaildEvent;

        public static event NeedCreateXMLEventHandler NeedCreateXMLExtentionEvent;

        public static int DeviceCount
        {
            get
            {
                lock (gate)
                {
                    return phones.Count + drives.Count;
                }
            }
        }

        internal static List<IPhone> ConnectedPhones
        {
            get
            {
                lock (gate)
                {
                    return phones.ToList();
                }
            }
        }

        internal static List<DriveInfo> ArrivedDrives
        {
            get
            {
                lock (gate)
                {
                    return drives.ToList();
                }
            }
        }

        /// <summary>
        /// Starts hearing iOS devices; those already connected are reported before this returns.
        /// The window takes no part off Windows, where drives are reported through
        /// Device_DeviceArrived.
        /// </summary>
        public static void ListenForDeviceChanges(IntPtr hWnd)
        {
            lock (gate)
            {
                if (listener != null)
                {
                    return;
                }
                listener = new IPhoneConnectionListener();
            }
            listener.DeviceConnected += PhoneConnected;
            listener.DeviceDisconnected += PhoneDisconnected;
            try
            {
                listener.Start();
            }
            catch (IPhoneNotificationException ex)
            {
                listener = null;
                Raise(IPodCreateErrorEvent, ex.Message);
            }
        }

        public static void StopListeningForDeviceChanges()
        {
            IPhoneConnectionListener stopped;
            lock (gate)
            {
                stopped = listener;
                listener = null;
                phones.Clear();
                drives.Clear();
            }
            if (stopped != null)
            {
                stopped.Stop();
                stopped.DeviceConnected -= PhoneConnected;
                stopped.DeviceDisconnected -= PhoneDisconnected;
            }
        }

        /// <summary>
        /// Reports a disk-mode device on the drive.
        /// </summary>
        public static void Device_DeviceArrived(object sender, DriveInfo drive)
        {
            lock (gate)
            {
                if (drives.Any(d => d.Name == drive.Name))
                {
                    return;
                }
                drives.Add(drive);
            }
            Action<object> connected = IPodConnected;
            if (connected != null)
            {
                connected(new DeviceBaseInfo { Udid = drive.Name, ConnectType = ConnetTypeEnum.USBConnect });
            }
            Raise(IPodCreatedFinishEvent, drive.Name);
        }

        static void PhoneConnected(IPhone phone)
        {
            lock (gate)
            {
                phones.Add(phone);
            }
            Action<object> connected = IPodConnected;
            if (connected != null)
            {
                connected(new DeviceBaseInfo { SerialNumber = phone.SerialNumber, Udid = phone.DeviceId, ConnectType = phone.ConnectType });
            }
            Raise(IPodCreatedFinishEvent, phone.SerialNumber);
        }

        static void PhoneDisconnected(IPhone phone, string udid)
        {
            lock (gate)
            {
                phones.Remove(phone);
            }
            Action<object> disconnected = IPodDisconnected;
            if (disconnected != null)
            {
                disconnected(new IPhoneDisconnectEventArgs { Device = phone, udid = udid });
            }
        }

        static void Raise(Action<string> handler, string value)
        {
            if (handler != null)
            {
                handler(value);
            }
        }
    }
}
