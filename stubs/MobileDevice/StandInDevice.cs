// Part of the stand-in for Apple's mobile-device library (see AppleMobileDeviceAPI.cs): one emulated
// device, a folder named by its UDID under the folder that MOBILEDEVICE_STANDIN names.
using System;
using System.Collections.Generic;
using System.IO;
using VelraLixTools.Plist;

namespace IPhoneConnector
{
    internal sealed class StandInDevice
    {
        public readonly string Udid;
        public readonly string Folder;
        public readonly IntPtr Handle;
        public bool Connected;
        public bool InSession;

        public StandInDevice(string folder, IntPtr handle)
        {
            Folder = folder;
            Udid = Path.GetFileName(folder);
            Handle = handle;
        }

        string LockdownFile
        {
            get { return Path.Combine(Folder, "lockdown.plist"); }
        }

        /// <summary>
        /// lockdown.plist: the values of the unnamed domain at its top level, and each named
        /// domain ("com.apple.…") as a dictionary under its name.
        /// </summary>
        public Dictionary<string, object> ReadLockdown()
        {
            if (!File.Exists(LockdownFile))
            {
                return new Dictionary<string, object>();
            }
            try
            {
                return PListReadWrite.readPlist(LockdownFile) as Dictionary<string, object> ?? new Dictionary<string, object>();
            }
            catch (Exception)
            {
                // Like the device, no value for what can't be read.
                return new Dictionary<string, object>();
            }
        }

        public object CopyValue(string domain, string key)
        {
            Dictionary<string, object> values = ReadLockdown();
            if (!string.IsNullOrEmpty(domain))
            {
                object named;
                values.TryGetValue(domain, out named);
                values = named as Dictionary<string, object>;
                if (values == null)
                {
                    return null;
                }
            }
            if (key == null)
            {
                return values;
            }
            object value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public void SetValue(string domain, string key, object value)
        {
            Dictionary<string, object> all = ReadLockdown();
            Dictionary<string, object> values = all;
            if (!string.IsNullOrEmpty(domain))
            {
                object named;
                if (!all.TryGetValue(domain, out named) || !(named is Dictionary<string, object>))
                {
                    named = new Dictionary<string, object>();
                    all[domain] = named;
                }
                values = (Dictionary<string, object>)named;
            }
            values[key] = value;
            PListReadWrite.writeXml(all, LockdownFile);
        }

        public string MediaRoot
        {
            get { return Directory.CreateDirectory(Path.Combine(Folder, "media")).FullName; }
        }

        public string ContainerRoot(string bundleId)
        {
            return Path.Combine(Folder, "containers", bundleId);
        }
    }

    /// <summary>
    /// A started device service as the host sees it: bytes sent by the host go to FromHost, and
    /// what the device answers waits in a queue for the host's receives. When the device side has
    /// nothing more to send, a receive answers 0.
    /// </summary>
    internal abstract class StandInServiceConnection
    {
        private readonly Queue<byte> toHost = new Queue<byte>();

        public abstract void FromHost(byte[] data);

        protected void SendToHost(byte[] data)
        {
            lock (toHost)
            {
                foreach (byte b in data)
                {
                    toHost.Enqueue(b);
                }
            }
        }

        public int ToHost(byte[] buffer, int length)
        {
            lock (toHost)
            {
                int count = Math.Min(length, toHost.Count);
                for (int i = 0; i < count; i++)
                {
                    buffer[i] = toHost.Dequeue();
                }
                return count;
            }
        }
    }
}
