// Stand-in for Apple's AirTrafficHost and CoreFoundation libraries and for the kernel32 calls that
// load CoreFoundation, which exist only with iTunes on Windows. Compiled into LormeMex. CF objects
// live in a table and are handed out as handles; data objects keep a native copy, so the pointers
// the code reads are real memory. The CoreFoundation "module" is a block of low memory (module
// handles are 32-bit) naming its exports; LormeMex.dll.config maps IPod's kernel32 GetProcAddress
// to strstr over it. A host connection is the device folder MOBILEDEVICE_STANDIN/<udid>: what the
// host sends is recorded under ath/ there, and the device answers in protocol order (SyncAllowed,
// ReadyForSync, SyncFinished); a device folder with ath/refuse (an error code) refuses the sync.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using VelraLixTools.Plist;

namespace LormeMex.Util
{
    internal static class CoreFoundationStandIn
    {
        const int First = 0x1000;
        static readonly List<object> objects = new List<object>();
        static readonly Dictionary<int, IntPtr> natives = new Dictionary<int, IntPtr>();
        static IntPtr module;

        [DllImport("libc")]
        static extern IntPtr mmap(IntPtr address, UIntPtr length, int protection, int flags, int fd, IntPtr offset);

        public static IntPtr Handle(object value)
        {
            lock (objects)
            {
                objects.Add(value);
                return (IntPtr)(First + objects.Count - 1);
            }
        }

        public static object Value(IntPtr handle)
        {
            lock (objects)
            {
                long index = handle.ToInt64() - First;
                return index >= 0 && index < objects.Count ? objects[(int)index] : null;
            }
        }

        /// <summary>
        /// A native copy of a data object's bytes, made once.
        /// </summary>
        public static IntPtr Bytes(IntPtr handle)
        {
            byte[] data = (byte[])Value(handle);
            lock (natives)
            {
                IntPtr copy;
                if (!natives.TryGetValue((int)handle, out copy))
                {
                    copy = Marshal.AllocHGlobal(Math.Max(1, data.Length));
                    Marshal.Copy(data, 0, copy, data.Length);
                    natives[(int)handle] = copy;
                }
                return copy;
            }
        }

        /// <summary>
        /// The CoreFoundation module: its export names as text in memory below 2 GB, asked for at
        /// a low address hint.
        /// </summary>
        public static int Module()
        {
            lock (natives)
            {
                if (module == IntPtr.Zero)
                {
                    module = mmap((IntPtr)0x40000000, (UIntPtr)4096, 3, 0x22, -1, IntPtr.Zero);
                    byte[] exports = Encoding.ASCII.GetBytes("kCFBooleanTrue kCFBooleanFalse kCFTypeDictionaryKeyCallBacks kCFTypeDictionaryValueCallBacks\0");
                    Marshal.Copy(exports, 0, module, exports.Length);
                }
                return module.ToInt64() > int.MaxValue ? 0 : (int)module;
            }
        }

        public static IntPtr Export(int handle, string name)
        {
            int at = Marshal.PtrToStringAnsi((IntPtr)handle).IndexOf(name, StringComparison.Ordinal);
            return at < 0 ? IntPtr.Zero : (IntPtr)(handle + at);
        }
    }

    /// <summary>
    /// One host connection to a device folder.
    /// </summary>
    internal sealed class AthConnectionStandIn
    {
        static readonly List<AthConnectionStandIn> connections = new List<AthConnectionStandIn> { null };

        readonly string folder;
        readonly Queue<Dictionary<string, object>> toHost = new Queue<Dictionary<string, object>>();
        bool open = true;

        AthConnectionStandIn(string folder)
        {
            this.folder = folder;
        }

        public static int Create(string udid)
        {
            string root = Environment.GetEnvironmentVariable("MOBILEDEVICE_STANDIN");
            if (string.IsNullOrEmpty(root) || string.IsNullOrEmpty(udid) || !Directory.Exists(Path.Combine(root, udid)))
            {
                return 0;
            }
            lock (connections)
            {
                connections.Add(new AthConnectionStandIn(Path.Combine(root, udid)));
                return connections.Count - 1;
            }
        }

        public static AthConnectionStandIn Get(int handle)
        {
            lock (connections)
            {
                return handle > 0 && handle < connections.Count ? connections[handle] : null;
            }
        }

        /// <summary>
        /// Records what the host sent as ath/&lt;name&gt;.plist.
        /// </summary>
        public void Record(string name, object value)
        {
            Directory.CreateDirectory(Path.Combine(folder, "ath"));
            PListReadWrite.writeXml(value, Path.Combine(folder, "ath", name + ".plist"));
        }

        /// <summary>
        /// ReadyForSync with the device's Grappa data, or SyncFailed with the code in ath/refuse.
        /// </summary>
        public void AnswerSyncRequest()
        {
            string refuse = Path.Combine(folder, "ath", "refuse");
            if (File.Exists(refuse))
            {
                Send("SyncFailed", new Dictionary<string, object> { { "ErrorCode", long.Parse(File.ReadAllText(refuse).Trim()) } });
                return;
            }
            Send("ReadyForSync", new Dictionary<string, object> { { "DeviceInfo", new Dictionary<string, object> { { "Grappa", Enumerable.Range(0, 83).Select(i => (byte)i).ToArray() } } } });
        }

        public void Send(string command, Dictionary<string, object> parameters)
        {
            lock (toHost)
            {
                toHost.Enqueue(new Dictionary<string, object> { { "Command", command }, { "Params", parameters ?? new Dictionary<string, object>() } });
                Monitor.PulseAll(toHost);
            }
        }

        /// <summary>
        /// The next message for the host; blocks until there is one, null once closed.
        /// </summary>
        public Dictionary<string, object> Read()
        {
            lock (toHost)
            {
                while (open && toHost.Count == 0)
                {
                    Monitor.Wait(toHost, 500);
                }
                return toHost.Count > 0 ? toHost.Dequeue() : null;
            }
        }

        public void Close()
        {
            lock (toHost)
            {
                open = false;
                Monitor.PulseAll(toHost);
            }
        }
    }
}
