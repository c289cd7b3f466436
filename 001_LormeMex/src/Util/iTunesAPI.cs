using System;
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
            throw new NotImplementedException("[ATH]");
        }

        public static string CFStringRefToString(IntPtr cfString)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static int ATHostConnectionCreateWithLibrary(void* libraryId, void* deviceUdid, uint options)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static int ATHostConnectionInvalidate(int connection)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static int ATHostConnectionRelease(int connection)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static int ATHostConnectionRetain(int connection)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static int ATHostConnectionSendPowerAssertion(int connection, void* cfBoolean)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static int ATHostConnectionSendHostInfo(int connection, IntPtr cfDictionary)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static int ATHostConnectionSendPing(int connection)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static int ATHostConnectionReadMessage(int connection)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static IntPtr ATCFMessageGetName(int message)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static IntPtr CFDictionaryCreateMutable(int allocator, uint capacity, IntPtr keyCallBacks, IntPtr valueCallBacks)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static void CFDictionarySetValue(IntPtr dictionary, void* key, void* value)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static bool CFDictionaryContainsKey(IntPtr dictionary, void* key)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static IntPtr CFDictionaryGetValue(void* dictionary, IntPtr key)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static IntPtr CFArrayCreateMutable(int allocator, int capacity, void* callBacks)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static void* CFPropertyListCreateXMLData(int allocator, void* propertyList)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static void* CFDataGetBytePtr(void* data)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static int CFDataGetLength(void* data)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            throw new NotImplementedException("[ATH]");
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
        public static int LoadLibrary(string dllName)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static IntPtr GetFunctionAddress(int module, string exportName)
        {
            throw new NotImplementedException("[ATH]");
        }

        public static bool FreeLibrary(int module)
        {
            throw new NotImplementedException("[ATH]");
        }
    }
}
