using System;
using System.Collections.Generic;
using System.IO;
using VelraLixTools.SysLog;

namespace IPhoneConnector
{
    public delegate void IPhoneConnectedHandler(IPhone phone);

    public delegate void IPhoneDisconnectedHandler(IPhone phone, string udid);

    /// <summary>
    /// Subscribes to the device notifications of the mobile-device library and hands each device
    /// that connects on as an IPhone, and each that goes as the IPhone it was.
    /// </summary>
    public class IPhoneConnectionListener
    {
        private readonly Dictionary<IntPtr, IPhone> phones = new Dictionary<IntPtr, IPhone>();
        // Held for as long as the library may call it.
        private DeviceNotificationCallback callback;
        private IntPtr notification = IntPtr.Zero;

        public event IPhoneConnectedHandler DeviceConnected;

        public event IPhoneDisconnectedHandler DeviceDisconnected;

        /// <summary>
        /// Whether the mobile-device library is there and takes a subscription.
        /// </summary>
        public static bool TestingEnvironment()
        {
            try
            {
                IntPtr probe = IntPtr.Zero;
                DeviceNotificationCallback ignore = delegate (ref AMDeviceNotificationCallbackInfo info) { };
                if (AppleMobileDeviceAPI.AMDeviceNotificationSubscribe(ignore, 0, 0, 0, ref probe) != 0)
                {
                    return false;
                }
                AppleMobileDeviceAPI.AMDeviceNotificationUnsubscribe(probe);
                return true;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Devices already connected are reported before this returns.
        /// </summary>
        public void Start()
        {
            if (notification != IntPtr.Zero)
            {
                return;
            }
            callback = OnNotification;
            if (AppleMobileDeviceAPI.AMDeviceNotificationSubscribe(callback, 0, 0, 0, ref notification) != 0)
            {
                notification = IntPtr.Zero;
                throw new IPhoneNotificationException();
            }
        }

        public void Stop()
        {
            if (notification != IntPtr.Zero)
            {
                AppleMobileDeviceAPI.AMDeviceNotificationUnsubscribe(notification);
                notification = IntPtr.Zero;
            }
        }

        void OnNotification(ref AMDeviceNotificationCallbackInfo info)
        {
            IntPtr device = info.dev_ptr;
            if (info.msg == NotificationMessage.Connected)
            {
                IPhone phone;
                try
                {
                    phone = new IPhone(device);
                }
                catch (IOException ex)
                {
                    LogMessager.Write("Device not opened: " + ex.Message, LogMessager.LogMessageType.Error);
                    return;
                }
                lock (phones)
                {
                    phones[device] = phone;
                }
                IPhoneConnectedHandler connected = DeviceConnected;
                if (connected != null)
                {
                    connected(phone);
                }
            }
            else if (info.msg == NotificationMessage.Disconnected)
            {
                IPhone phone;
                lock (phones)
                {
                    if (!phones.TryGetValue(device, out phone))
                    {
                        return;
                    }
                    phones.Remove(device);
                }
                IPhoneDisconnectedHandler disconnected = DeviceDisconnected;
                if (disconnected != null)
                {
                    disconnected(phone, phone.DeviceId);
                }
            }
        }
    }
}
