// Stand-in for Apple's native mobile-device library and for the devices connected to it, neither of
// which can be had here. It is the C# face that the project calls, compiled into IPhoneConnector,
// and emulates each subfolder of the folder that the environment variable MOBILEDEVICE_STANDIN
// names as one connected device (folder name = its UDID): lockdown.plist holds its lockdown
// values, media/ is its AFC root and containers/<bundle id>/ its app sandboxes. Without the
// variable there are no devices. Handles are plain numbers; results are 0 on success.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using VelraLixTools.Plist;

namespace IPhoneConnector
{
    internal static class AppleMobileDeviceAPI
    {
        internal const int Error = unchecked((int)0xE8000001);
        internal const int AfcNotFound = 8;
        internal const int AfcExists = 16;
        internal const int AfcDirNotEmpty = 33;

        private static readonly object gate = new object();
        private static int nextHandle = 0x1000;
        private static readonly Dictionary<string, StandInDevice> devices = new Dictionary<string, StandInDevice>();
        private static readonly Dictionary<IntPtr, string> services = new Dictionary<IntPtr, string>();
        private static readonly Dictionary<IntPtr, string> afcRoots = new Dictionary<IntPtr, string>();
        private static readonly Dictionary<long, FileStream> files = new Dictionary<long, FileStream>();
        private static readonly Dictionary<IntPtr, Queue<string>> directories = new Dictionary<IntPtr, Queue<string>>();
        private static readonly Dictionary<int, StandInServiceConnection> connections = new Dictionary<int, StandInServiceConnection>();
        private static readonly Dictionary<IntPtr, Subscription> subscriptions = new Dictionary<IntPtr, Subscription>();

        /// <summary>
        /// The device side of each service other than AFC, by service name.
        /// </summary>
        internal static readonly Dictionary<string, Func<StandInDevice, StandInServiceConnection>> ServiceFactories =
            new Dictionary<string, Func<StandInDevice, StandInServiceConnection>>
            {
                { "com.apple.mobile.installation_proxy", device => new InstallationProxyConnection(device) },
                { "com.apple.mobile.file_relay", device => new FileRelayConnection(device) },
                { "com.apple.mobilesync", device => new MobileSyncConnection(device) },
                { "com.apple.springboardservices", device => new SpringBoardConnection(device) }
            };

        sealed class Subscription
        {
            public DeviceNotificationCallback Callback;
            public Timer Poll;
            public HashSet<string> Seen = new HashSet<string>();
        }

        static IntPtr NewHandle()
        {
            return new IntPtr(Interlocked.Increment(ref nextHandle));
        }

        #region devices and notifications

        /// <summary>
        /// Reports every device folder present now as Connected before it returns, then checks the
        /// folder every second for devices that come or go.
        /// </summary>
        internal static int AMDeviceNotificationSubscribe(DeviceNotificationCallback callback, uint unused0, uint unused1, uint unused2, ref IntPtr notification)
        {
            Subscription subscription = new Subscription { Callback = callback };
            notification = NewHandle();
            lock (gate)
            {
                subscriptions[notification] = subscription;
            }
            subscription.Poll = new Timer(state => Scan(subscription), null, 1000, 1000);
            Scan(subscription);
            return 0;
        }

        internal static int AMDeviceNotificationUnsubscribe(IntPtr notification)
        {
            Subscription subscription;
            lock (gate)
            {
                if (!subscriptions.TryGetValue(notification, out subscription))
                {
                    return Error;
                }
                subscriptions.Remove(notification);
            }
            subscription.Poll.Dispose();
            return 0;
        }

        static void Scan(Subscription subscription)
        {
            string root = Environment.GetEnvironmentVariable("MOBILEDEVICE_STANDIN");
            string[] present = string.IsNullOrEmpty(root) || !Directory.Exists(root) ? new string[0] : Directory.GetDirectories(root);
            List<KeyValuePair<StandInDevice, NotificationMessage>> changes = new List<KeyValuePair<StandInDevice, NotificationMessage>>();
            lock (subscription)
            {
                foreach (string folder in present)
                {
                    string udid = Path.GetFileName(folder);
                    if (subscription.Seen.Add(udid))
                    {
                        changes.Add(new KeyValuePair<StandInDevice, NotificationMessage>(DeviceFor(folder), NotificationMessage.Connected));
                    }
                }
                foreach (string udid in subscription.Seen.Where(u => !present.Any(f => Path.GetFileName(f) == u)).ToList())
                {
                    subscription.Seen.Remove(udid);
                    StandInDevice device;
                    lock (gate)
                    {
                        devices.TryGetValue(udid, out device);
                    }
                    if (device != null)
                    {
                        changes.Add(new KeyValuePair<StandInDevice, NotificationMessage>(device, NotificationMessage.Disconnected));
                    }
                }
                foreach (KeyValuePair<StandInDevice, NotificationMessage> change in changes)
                {
                    AMDeviceNotificationCallbackInfo info = new AMDeviceNotificationCallbackInfo { dev_ptr = change.Key.Handle, msg = change.Value };
                    subscription.Callback(ref info);
                }
            }
        }

        static StandInDevice DeviceFor(string folder)
        {
            lock (gate)
            {
                StandInDevice device;
                string udid = Path.GetFileName(folder);
                if (!devices.TryGetValue(udid, out device) || device.Folder != folder)
                {
                    device = new StandInDevice(folder, NewHandle());
                    devices[udid] = device;
                }
                return device;
            }
        }

        static StandInDevice Device(IntPtr dev)
        {
            lock (gate)
            {
                StandInDevice device = devices.Values.FirstOrDefault(d => d.Handle == dev);
                return device != null && Directory.Exists(device.Folder) ? device : null;
            }
        }

        internal static string AMDeviceCopyDeviceIdentifier(IntPtr dev)
        {
            StandInDevice device = Device(dev);
            return device == null ? null : device.Udid;
        }

        internal static int AMDeviceConnect(IntPtr dev)
        {
            StandInDevice device = Device(dev);
            if (device == null)
            {
                return Error;
            }
            device.Connected = true;
            return 0;
        }

        internal static int AMDeviceDisconnect(IntPtr dev)
        {
            StandInDevice device = Device(dev);
            if (device == null)
            {
                return Error;
            }
            device.Connected = false;
            return 0;
        }

        internal static int AMDeviceIsPaired(IntPtr dev)
        {
            return Device(dev) == null ? 0 : 1;
        }

        internal static int AMDevicePair(IntPtr dev)
        {
            return Device(dev) == null ? Error : 0;
        }

        internal static int AMDeviceValidatePairing(IntPtr dev)
        {
            return Device(dev) == null ? Error : 0;
        }

        internal static int AMDeviceStartSession(IntPtr dev)
        {
            StandInDevice device = Device(dev);
            if (device == null || !device.Connected)
            {
                return Error;
            }
            device.InSession = true;
            return 0;
        }

        internal static int AMDeviceStopSession(IntPtr dev)
        {
            StandInDevice device = Device(dev);
            if (device == null)
            {
                return Error;
            }
            device.InSession = false;
            return 0;
        }

        /// <summary>
        /// A lockdown value: a string, long, double, bool, byte[], list or dictionary; the whole
        /// domain when key is null; null when there is none.
        /// </summary>
        internal static object AMDeviceCopyValue(IntPtr dev, string domain, string key)
        {
            StandInDevice device = Device(dev);
            return device == null || !device.Connected ? null : device.CopyValue(domain, key);
        }

        internal static int AMDeviceSetValue(IntPtr dev, string domain, string key, object value)
        {
            StandInDevice device = Device(dev);
            if (device == null || !device.InSession)
            {
                return Error;
            }
            device.SetValue(domain, key, value);
            return 0;
        }

        /// <summary>
        /// 1 for USB; every emulated device is on USB.
        /// </summary>
        internal static int AMDeviceGetInterfaceType(IntPtr dev)
        {
            return Device(dev) == null ? -1 : 1;
        }

        #endregion

        #region services

        /// <summary>
        /// Starts a service in a session: "com.apple.afc" (the media folder), or one of the
        /// services with a device side in ServiceFactories.
        /// </summary>
        internal static int AMDeviceStartService(IntPtr dev, string name, ref IntPtr service, IntPtr unused)
        {
            StandInDevice device = Device(dev);
            if (device == null || !device.InSession || (name != "com.apple.afc" && !ServiceFactories.ContainsKey(name)))
            {
                return Error;
            }
            service = NewHandle();
            lock (gate)
            {
                services[service] = device.Udid + "\n" + name;
                if (name == "com.apple.afc")
                {
                    afcRoots[service] = device.MediaRoot;
                }
            }
            return 0;
        }

        /// <summary>
        /// Opens the sandbox of an installed app (containers/&lt;bundle id&gt;) as an AFC service.
        /// </summary>
        internal static int AMDeviceStartHouseArrestService(IntPtr dev, string bundleId, IntPtr options, ref IntPtr service, IntPtr unused)
        {
            StandInDevice device = Device(dev);
            if (device == null || !device.InSession || string.IsNullOrEmpty(bundleId) || !Directory.Exists(device.ContainerRoot(bundleId)))
            {
                return Error;
            }
            service = NewHandle();
            lock (gate)
            {
                afcRoots[service] = device.ContainerRoot(bundleId);
            }
            return 0;
        }

        internal static int AMDeviceSecureStartService(IntPtr dev, string name, int options, ref int connection)
        {
            IntPtr service = IntPtr.Zero;
            int result = AMDeviceStartService(dev, name, ref service, IntPtr.Zero);
            if (result != 0)
            {
                return result;
            }
            connection = AMDServiceConnectionCreate(service, IntPtr.Zero, IntPtr.Zero);
            return connection == 0 ? Error : 0;
        }

        internal static int AMDServiceConnectionCreate(IntPtr service, IntPtr unused0, IntPtr unused1)
        {
            string entry;
            lock (gate)
            {
                if (!services.TryGetValue(service, out entry))
                {
                    return 0;
                }
            }
            string[] parts = entry.Split('\n');
            Func<StandInDevice, StandInServiceConnection> factory;
            StandInDevice device;
            lock (gate)
            {
                devices.TryGetValue(parts[0], out device);
            }
            if (device == null || !ServiceFactories.TryGetValue(parts[1], out factory))
            {
                return 0;
            }
            int connection = NewHandle().ToInt32();
            lock (gate)
            {
                connections[connection] = factory(device);
            }
            return connection;
        }

        static StandInServiceConnection Connection(int connection)
        {
            lock (gate)
            {
                StandInServiceConnection found;
                return connections.TryGetValue(connection, out found) ? found : null;
            }
        }

        internal static int AMDServiceConnectionSend(int connection, byte[] data, int length)
        {
            StandInServiceConnection found = Connection(connection);
            if (found == null)
            {
                return -1;
            }
            byte[] sent = new byte[length];
            Array.Copy(data, sent, length);
            found.FromHost(sent);
            return length;
        }

        internal static int AMDServiceConnectionReceive(int connection, byte[] buffer, int length)
        {
            StandInServiceConnection found = Connection(connection);
            return found == null ? -1 : found.ToHost(buffer, length);
        }

        internal static int AMDServiceConnectionInvalidate(IntPtr connection)
        {
            lock (gate)
            {
                return connections.Remove(connection.ToInt32()) ? 0 : Error;
            }
        }

        internal static int AMDServiceConnectionGetSocket(int connection)
        {
            return Connection(connection) == null ? 0 : connection;
        }

        internal static int AMDServiceConnectionGetSecureIOContext(int connection)
        {
            return Connection(connection) == null ? 0 : connection;
        }

        internal static void CFRelease(int cfObject)
        {
        }

        /// <summary>
        /// A local plist file, binary or XML, as XML bytes.
        /// </summary>
        internal static byte[] GetXmlFileData(string path)
        {
            return System.Text.Encoding.UTF8.GetBytes(PListReadWrite.writeXml(PListReadWrite.readPlist(path)));
        }

        #endregion

        #region AFC

        static string Local(IntPtr conn, string path)
        {
            string root;
            lock (gate)
            {
                if (!afcRoots.TryGetValue(conn, out root))
                {
                    return null;
                }
            }
            string relative = (path ?? "").Replace('\\', '/').Trim('/');
            return relative.Length == 0 ? root : Path.Combine(root, relative.Replace('/', Path.DirectorySeparatorChar));
        }

        internal static int AFCConnectionOpen(IntPtr service, uint timeout, ref IntPtr conn)
        {
            lock (gate)
            {
                string root;
                if (!afcRoots.TryGetValue(service, out root))
                {
                    return Error;
                }
                conn = NewHandle();
                afcRoots[conn] = root;
            }
            return 0;
        }

        internal static int AFCConnectionClose(IntPtr conn)
        {
            lock (gate)
            {
                return afcRoots.Remove(conn) ? 0 : Error;
            }
        }

        /// <summary>
        /// st_size, st_ifmt (S_IFREG or S_IFDIR), st_nlink, st_mtime and st_birthtime (nanoseconds
        /// since 1970).
        /// </summary>
        internal static int AFCFileInfoOpen(IntPtr conn, string path, out Dictionary<string, string> info)
        {
            info = null;
            string local = Local(conn, path);
            if (local == null)
            {
                return Error;
            }
            FileSystemInfo item = Directory.Exists(local) ? (FileSystemInfo)new DirectoryInfo(local) : new FileInfo(local);
            if (!item.Exists)
            {
                return AfcNotFound;
            }
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            bool folder = item is DirectoryInfo;
            info = new Dictionary<string, string>
            {
                { "st_size", folder ? "0" : ((FileInfo)item).Length.ToString() },
                { "st_ifmt", folder ? "S_IFDIR" : "S_IFREG" },
                { "st_nlink", folder ? (2 + ((DirectoryInfo)item).GetDirectories().Length).ToString() : "1" },
                { "st_mtime", ((item.LastWriteTimeUtc - epoch).Ticks * 100).ToString() },
                { "st_birthtime", ((item.CreationTimeUtc - epoch).Ticks * 100).ToString() }
            };
            return 0;
        }

        internal static int AFCDirectoryOpen(IntPtr conn, string path, ref IntPtr dir)
        {
            string local = Local(conn, path);
            if (local == null || !Directory.Exists(local))
            {
                return local == null ? Error : AfcNotFound;
            }
            Queue<string> names = new Queue<string>(new[] { ".", ".." }.Concat(Directory.GetFileSystemEntries(local).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal)));
            dir = NewHandle();
            lock (gate)
            {
                directories[dir] = names;
            }
            return 0;
        }

        /// <summary>
        /// The next name in the folder, "." and ".." first; null after the last.
        /// </summary>
        internal static int AFCDirectoryRead(IntPtr conn, IntPtr dir, ref string name)
        {
            lock (gate)
            {
                Queue<string> names;
                if (!directories.TryGetValue(dir, out names))
                {
                    return Error;
                }
                name = names.Count > 0 ? names.Dequeue() : null;
            }
            return 0;
        }

        internal static int AFCDirectoryClose(IntPtr conn, IntPtr dir)
        {
            lock (gate)
            {
                return directories.Remove(dir) ? 0 : Error;
            }
        }

        internal static int AFCDirectoryCreate(IntPtr conn, string path)
        {
            string local = Local(conn, path);
            if (local == null)
            {
                return Error;
            }
            if (File.Exists(local))
            {
                return AfcExists;
            }
            Directory.CreateDirectory(local);
            return 0;
        }

        /// <summary>
        /// Removes a file or an empty folder.
        /// </summary>
        internal static int AFCRemovePath(IntPtr conn, string path)
        {
            string local = Local(conn, path);
            if (local == null)
            {
                return Error;
            }
            if (File.Exists(local))
            {
                File.Delete(local);
                return 0;
            }
            if (!Directory.Exists(local))
            {
                return AfcNotFound;
            }
            if (Directory.EnumerateFileSystemEntries(local).Any())
            {
                return AfcDirNotEmpty;
            }
            Directory.Delete(local);
            return 0;
        }

        internal static int AFCRenamePath(IntPtr conn, string from, string to)
        {
            string source = Local(conn, from);
            string target = Local(conn, to);
            if (source == null || target == null)
            {
                return Error;
            }
            if (File.Exists(source))
            {
                if (File.Exists(target))
                {
                    File.Delete(target);
                }
                File.Move(source, target);
                return 0;
            }
            if (Directory.Exists(source))
            {
                Directory.Move(source, target);
                return 0;
            }
            return AfcNotFound;
        }

        /// <summary>
        /// Mode 1 reads, 2 reads and writes an existing file, 3 creates or truncates for writing.
        /// </summary>
        internal static int AFCFileRefOpen(IntPtr conn, string path, int mode, ref long handle)
        {
            string local = Local(conn, path);
            if (local == null)
            {
                return Error;
            }
            if (mode != 3 && !File.Exists(local))
            {
                return AfcNotFound;
            }
            if (mode == 3 && !Directory.Exists(Path.GetDirectoryName(local)))
            {
                return AfcNotFound;
            }
            FileStream stream;
            switch (mode)
            {
                case 1:
                    stream = new FileStream(local, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    break;
                case 2:
                    stream = new FileStream(local, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                    break;
                case 3:
                    stream = new FileStream(local, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                    break;
                default:
                    return Error;
            }
            handle = NewHandle().ToInt64();
            lock (gate)
            {
                files[handle] = stream;
            }
            return 0;
        }

        static FileStream OpenFile(long handle)
        {
            lock (gate)
            {
                FileStream stream;
                return files.TryGetValue(handle, out stream) ? stream : null;
            }
        }

        internal static int AFCFileRefRead(IntPtr conn, long handle, byte[] buffer, ref uint length)
        {
            FileStream stream = OpenFile(handle);
            if (stream == null)
            {
                return Error;
            }
            length = (uint)stream.Read(buffer, 0, (int)length);
            return 0;
        }

        internal static int AFCFileRefWrite(IntPtr conn, long handle, byte[] buffer, uint length)
        {
            FileStream stream = OpenFile(handle);
            if (stream == null || !stream.CanWrite)
            {
                return Error;
            }
            stream.Write(buffer, 0, (int)length);
            return 0;
        }

        /// <summary>
        /// whence: 0 from the start, 1 from the current position, 2 from the end.
        /// </summary>
        internal static int AFCFileRefSeek(IntPtr conn, long handle, long offset, int whence)
        {
            FileStream stream = OpenFile(handle);
            if (stream == null)
            {
                return Error;
            }
            stream.Seek(offset, (SeekOrigin)whence);
            return 0;
        }

        internal static int AFCFileRefTell(IntPtr conn, long handle, ref long position)
        {
            FileStream stream = OpenFile(handle);
            if (stream == null)
            {
                return Error;
            }
            position = stream.Position;
            return 0;
        }

        internal static int AFCFileRefClose(IntPtr conn, long handle)
        {
            FileStream stream;
            lock (gate)
            {
                if (!files.TryGetValue(handle, out stream))
                {
                    return Error;
                }
                files.Remove(handle);
            }
            stream.Dispose();
            return 0;
        }

        #endregion
    }
}
