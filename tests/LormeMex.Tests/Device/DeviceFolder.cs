using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IPhoneConnector;
using VelraLixTools.Plist;
using Xunit;

namespace LormeMex.Tests.Device
{
    [CollectionDefinition("Device")]
    public class DeviceCollection
    {
    }

    /// <summary>
    /// A connected device as the mobile-device stand-in reads it: a folder under a temp root that
    /// MOBILEDEVICE_STANDIN names, with its lockdown values, media and app sandboxes.
    /// </summary>
    public sealed class DeviceFolder : IDisposable
    {
        public readonly string Root;
        public readonly string Udid;
        public readonly string Folder;

        public static Dictionary<string, object> Lockdown(string serial)
        {
            return new Dictionary<string, object>
            {
                { "DeviceName", "Test Phone" },
                { "DeviceClass", "iPhone" },
                { "ProductType", "iPhone6,1" },
                { "ProductVersion", "8.1.2" },
                { "SerialNumber", serial },
                { "TimeZoneOffsetFromUTC", 3600.0 },
                { "com.apple.disk_usage", new Dictionary<string, object> { { "TotalDataCapacity", 14000000000L }, { "TotalDataAvailable", 9000000000L }, { "TotalDiskCapacity", 16000000000L } } },
                { "com.apple.mobile.battery", new Dictionary<string, object> { { "BatteryCurrentCapacity", 80L }, { "BatteryIsCharging", true } } }
            };
        }

        /// <summary>
        /// A device under a new root, or beside the devices of another folder's root.
        /// </summary>
        public DeviceFolder(string udid = "0123456789abcdef0123456789abcdef01234567", Dictionary<string, object> lockdown = null, string root = null)
        {
            Root = root ?? Path.Combine(Path.GetTempPath(), "devices-" + Guid.NewGuid().ToString("N"));
            Udid = udid;
            Folder = Directory.CreateDirectory(Path.Combine(Root, udid)).FullName;
            Directory.CreateDirectory(Path.Combine(Folder, "media", "iTunes_Control", "iTunes"));
            PListReadWrite.writeXml(lockdown ?? Lockdown("SERIAL" + udid.Substring(0, 6)), Path.Combine(Folder, "lockdown.plist"));
            Environment.SetEnvironmentVariable("MOBILEDEVICE_STANDIN", Root);
        }

        /// <summary>
        /// Writes a file under the device folder ("media/…", "containers/…").
        /// </summary>
        public string Write(string relative, string content)
        {
            string path = Path.Combine(Folder, relative.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// The device as the listener hands it on.
        /// </summary>
        public IPhone Connect()
        {
            List<IPhone> phones = new List<IPhone>();
            IPhoneConnectionListener listener = new IPhoneConnectionListener();
            listener.DeviceConnected += phones.Add;
            listener.Start();
            listener.Stop();
            return phones.Single(p => p.DeviceId == Udid);
        }

        /// <summary>
        /// The program's way in: the connector listens until the result is disposed.
        /// </summary>
        public static IDisposable Listen()
        {
            LormeMex.CPod.CIPodConnect.GetInstance().ListenForDeviceChanges(IntPtr.Zero);
            return new Listening();
        }

        sealed class Listening : IDisposable
        {
            public void Dispose()
            {
                LormeMex.CPod.CIPodConnect.GetInstance().StopListeningForDeviceChanges();
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MOBILEDEVICE_STANDIN", null);
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
        }
    }
}
