using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LormeMex.Util
{
    /// <summary>
    /// The host-sync (AirTrafficHost) and CoreFoundation calls of a sync session, and the helpers
    /// around them.
    /// </summary>
    public static unsafe class iTunesAPI
    {
        public static IntPtr StringToCFString(string s)
        {
            return CoreFoundationStandIn.Handle(s);
        }

        public static string CFStringRefToString(IntPtr cfString)
        {
            return CoreFoundationStandIn.Value(cfString) as string;
        }

        /// <summary>
        /// A connection handle, 0 when the device cannot be reached.
        /// </summary>
        public static int ATHostConnectionCreateWithLibrary(void* libraryId, void* deviceUdid, uint options)
        {
            return AthConnectionStandIn.Create(CFStringRefToString((IntPtr)deviceUdid));
        }

        public static int ATHostConnectionInvalidate(int connection)
        {
            AthConnectionStandIn device = AthConnectionStandIn.Get(connection);
            if (device != null)
            {
                device.Close();
            }
            return 0;
        }

        public static int ATHostConnectionRelease(int connection)
        {
            return ATHostConnectionInvalidate(connection);
        }

        public static int ATHostConnectionRetain(int connection)
        {
            return AthConnectionStandIn.Get(connection) == null ? -1 : 0;
        }

        public static int ATHostConnectionSendPowerAssertion(int connection, void* cfBoolean)
        {
            return AthConnectionStandIn.Get(connection) == null ? -1 : 0;
        }

        /// <summary>
        /// The device records the host info and allows a sync.
        /// </summary>
        public static int ATHostConnectionSendHostInfo(int connection, IntPtr cfDictionary)
        {
            AthConnectionStandIn device = AthConnectionStandIn.Get(connection);
            if (device == null)
            {
                return -1;
            }
            device.Record("HostInfo", CoreFoundationStandIn.Value(cfDictionary));
            device.Send("SyncAllowed", null);
            return 0;
        }

        /// <summary>
        /// Asks for a sync of the data classes; the device answers ReadyForSync, or SyncFailed
        /// when it refuses.
        /// </summary>
        public static int ATHostConnectionSendSyncRequest(int connection, IntPtr dataclasses, IntPtr anchors, IntPtr options)
        {
            AthConnectionStandIn device = AthConnectionStandIn.Get(connection);
            if (device == null)
            {
                return -1;
            }
            device.Record("SyncRequest", new Dictionary<string, object> { { "Dataclasses", CoreFoundationStandIn.Value(dataclasses) }, { "Anchors", CoreFoundationStandIn.Value(anchors) } });
            device.AnswerSyncRequest();
            return 0;
        }

        /// <summary>
        /// Tells the device the metadata is written; it then finishes the sync.
        /// </summary>
        public static int ATHostConnectionSendMetadataSyncFinished(int connection, IntPtr syncTypes, IntPtr anchors)
        {
            AthConnectionStandIn device = AthConnectionStandIn.Get(connection);
            if (device == null)
            {
                return -1;
            }
            device.Record("MetadataSyncFinished", new Dictionary<string, object> { { "SyncTypes", CoreFoundationStandIn.Value(syncTypes) }, { "Anchors", CoreFoundationStandIn.Value(anchors) } });
            device.Send("SyncFinished", null);
            return 0;
        }

        public static int ATHostConnectionSendPing(int connection)
        {
            return AthConnectionStandIn.Get(connection) == null ? -1 : 0;
        }

        /// <summary>
        /// The next message from the device (a dictionary with its Command), 0 once the
        /// connection is closed.
        /// </summary>
        public static int ATHostConnectionReadMessage(int connection)
        {
            AthConnectionStandIn device = AthConnectionStandIn.Get(connection);
            Dictionary<string, object> message = device == null ? null : device.Read();
            return message == null ? 0 : (int)CoreFoundationStandIn.Handle(message);
        }

        public static IntPtr ATCFMessageGetName(int message)
        {
            Dictionary<string, object> values = CoreFoundationStandIn.Value((IntPtr)message) as Dictionary<string, object>;
            return values == null ? IntPtr.Zero : StringToCFString(values["Command"] as string);
        }

        public static IntPtr CFDictionaryCreateMutable(int allocator, uint capacity, IntPtr keyCallBacks, IntPtr valueCallBacks)
        {
            return CoreFoundationStandIn.Handle(new Dictionary<string, object>());
        }

        public static void CFDictionarySetValue(IntPtr dictionary, void* key, void* value)
        {
            ((Dictionary<string, object>)CoreFoundationStandIn.Value(dictionary))[CFStringRefToString((IntPtr)key)] = CoreFoundationStandIn.Value((IntPtr)value);
        }

        public static bool CFDictionaryContainsKey(IntPtr dictionary, void* key)
        {
            Dictionary<string, object> values = CoreFoundationStandIn.Value(dictionary) as Dictionary<string, object>;
            return values != null && values.ContainsKey(CFStringRefToString((IntPtr)key));
        }

        public static IntPtr CFDictionaryGetValue(void* dictionary, IntPtr key)
        {
            Dictionary<string, object> values = CoreFoundationStandIn.Value((IntPtr)dictionary) as Dictionary<string, object>;
            object value;
            return values != null && values.TryGetValue(CFStringRefToString(key), out value) ? CoreFoundationStandIn.Handle(value) : IntPtr.Zero;
        }

        public static IntPtr CFArrayCreateMutable(int allocator, int capacity, void* callBacks)
        {
            return CoreFoundationStandIn.Handle(new List<object>());
        }

        public static void* CFPropertyListCreateXMLData(int allocator, void* propertyList)
        {
            return (void*)CoreFoundationStandIn.Handle(Encoding.UTF8.GetBytes(VelraLixTools.Plist.PListReadWrite.writeXml(CoreFoundationStandIn.Value((IntPtr)propertyList))));
        }

        public static void* CFDataGetBytePtr(void* data)
        {
            return (void*)CoreFoundationStandIn.Bytes((IntPtr)data);
        }

        public static int CFDataGetLength(void* data)
        {
            return ((byte[])CoreFoundationStandIn.Value((IntPtr)data)).Length;
        }

        /// <summary>
        /// Reads key from [section] of an INI file; def when there is none. Returns the length
        /// copied into retVal.
        /// </summary>
        public static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            string value = def ?? "";
            if (System.IO.File.Exists(filePath))
            {
                string current = null;
                foreach (string line in System.IO.File.ReadAllLines(filePath).Select(l => l.Trim()))
                {
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        current = line.Substring(1, line.Length - 2);
                    }
                    else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase) && line.Contains("=")
                        && string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        value = line.Substring(line.IndexOf('=') + 1).Trim();
                        break;
                    }
                }
            }
            retVal.Clear();
            retVal.Append(value.Length < size ? value : value.Substring(0, Math.Max(0, size - 1)));
            return retVal.Length;
        }

        /// <summary>
        /// Writes a resource of this library into tempDir under fileName and returns its path; ""
        /// when there is no such resource.
        /// </summary>
        public static string LoadResource(string tempDir, string manifestResourceName, string fileName)
        {
            using (System.IO.Stream resource = typeof(iTunesAPI).Assembly.GetManifestResourceStream(manifestResourceName))
            {
                if (resource == null)
                {
                    return "";
                }
                System.IO.Directory.CreateDirectory(tempDir);
                string path = System.IO.Path.Combine(tempDir, fileName);
                using (System.IO.FileStream file = System.IO.File.Create(path))
                {
                    resource.CopyTo(file);
                }
                return path;
            }
        }
    }

    /// <summary>
    /// Loads native libraries and looks up their exports.
    /// </summary>
    public static class DLLWrapper
    {
        /// <summary>
        /// Only CoreFoundation can be loaded; 0 for any other library.
        /// </summary>
        public static int LoadLibrary(string dllName)
        {
            return string.Equals(dllName, "CoreFoundation.dll", StringComparison.OrdinalIgnoreCase) ? CoreFoundationStandIn.Module() : 0;
        }

        public static IntPtr GetFunctionAddress(int module, string exportName)
        {
            return module == 0 ? IntPtr.Zero : CoreFoundationStandIn.Export(module, exportName);
        }

        /// <summary>
        /// The module stays loaded, as AirTrafficHost keeps CoreFoundation loaded.
        /// </summary>
        public static bool FreeLibrary(int module)
        {
            return module != 0;
        }
    }
}
