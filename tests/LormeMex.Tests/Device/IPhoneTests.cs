using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using IPhoneConnector;
using Xunit;

namespace LormeMex.Tests.Device
{
    [Collection("Device")]
    public class IPhoneTests
    {
        [Fact]
        public void ListenerReportsDevicesThatComeAndGo()
        {
            using (DeviceFolder device = new DeviceFolder())
            {
                List<IPhone> connected = new List<IPhone>();
                ManualResetEventSlim gone = new ManualResetEventSlim();
                string goneUdid = null;
                IPhoneConnectionListener listener = new IPhoneConnectionListener();
                listener.DeviceConnected += connected.Add;
                listener.DeviceDisconnected += (phone, udid) => { goneUdid = udid; gone.Set(); };

                listener.Start();
                Assert.Equal(device.Udid, connected.Single().DeviceId);

                Directory.Delete(device.Folder, true);
                Assert.True(gone.Wait(TimeSpan.FromSeconds(10)), "no disconnect reported");
                Assert.Equal(device.Udid, goneUdid);
                listener.Stop();
            }
        }

        [Fact]
        public void PhoneReadsItsLockdownValues()
        {
            using (DeviceFolder device = new DeviceFolder())
            {
                IPhone phone = device.Connect();

                Assert.Equal("8.1.2", phone.ProductVersion);
                Assert.Equal("SERIAL012345", phone.SerialNumber);
                Assert.True(phone.AirSync);
                Assert.Equal(ConnetTypeEnum.USBConnect, phone.ConnectType);
                Dictionary<string, string> values = (Dictionary<string, string>)phone.IPhoneProperty;
                Assert.Equal("Test Phone", values["DeviceName"]);
                Assert.Equal("14000000000", values["TotalDataCapacity"]);
                Assert.Equal("16000000000", values["TotalDiskCapacity"]);
                Assert.Equal("3600", values["TimeZoneOffsetFromUTC"]);
                Assert.Equal("1", values["BarreyCharging"]);
                Assert.Equal("80", values["CurrentCapacity"]);
                Assert.Equal(9000000000L, phone.RefreshDiskAvailableData());
                Assert.False(phone.SupportWifi);
                Assert.Null(phone.JailbreakIPhone);
            }
        }

        [Fact]
        public void FilesAreWrittenListedReadRenamedAndDeleted()
        {
            using (DeviceFolder device = new DeviceFolder())
            {
                IPhone phone = device.Connect();
                phone.CreateDirectory("/Notes/2024");
                using (IPhoneFile file = new IPhoneFile(phone, "/Notes/2024/first.txt", OpenMode.WriteNew))
                {
                    byte[] text = Encoding.UTF8.GetBytes("hello device");
                    file.Write(text, 0, text.Length);
                    Assert.Equal(text.Length, file.Length);
                }

                IPhoneFileInfo listed = phone.GetItemsInDirectory("/Notes/2024", DirectoryItems.All).Single();
                Assert.Equal("first.txt", listed.Name);
                Assert.Equal("/Notes/2024/first.txt", listed.Path);
                Assert.Equal(FileType.File, listed.Type);
                Assert.Equal(12, listed.Size);
                Assert.Equal(FileType.Folder, phone.GetItemsInDirectory("/Notes", DirectoryItems.Folders).Single().Type);
                Assert.Empty(phone.GetItemsInDirectory("/Notes", DirectoryItems.Files));
                using (StreamReader reader = new StreamReader(new IPhoneFile(phone, "/Notes/2024/first.txt", OpenMode.Read)))
                {
                    Assert.Equal("hello device", reader.ReadToEnd());
                }

                phone.Rename("/Notes/2024/first.txt", "/Notes/2024/renamed.txt");
                Assert.False(phone.ItemExists("/Notes/2024/first.txt"));
                Assert.Equal("hello device", File.ReadAllText(Path.Combine(device.Folder, "media", "Notes", "2024", "renamed.txt")));
                Assert.Throws<IOException>(() => phone.DeleteFolder("/Notes"));
                phone.DeleteAllSubDirAndFiles("/Notes");
                Assert.False(phone.ItemExists("/Notes"));
            }
        }

        [Fact]
        public void AppSandboxIsReadWhileItsConnectionIsOpen()
        {
            using (DeviceFolder device = new DeviceFolder())
            {
                device.Write("containers/com.example.notes/Documents/note.txt", "Buy milk.");
                device.Write("containers/com.example.notes/Notes.app/Info.plist", "<plist/>");
                device.Write("media/Documents/note.txt", "not the app's");
                IPhone phone = device.Connect();

                Assert.True(phone.AppConnection("com.example.notes"));
                using (StreamReader reader = new StreamReader(new IPhoneFile(phone, "/Documents/note.txt", OpenMode.Read)))
                {
                    Assert.Equal("Buy milk.", reader.ReadToEnd());
                }
                phone.CloseAppConnection();
                Assert.Equal(13, phone.GetFileInfo("/Documents/note.txt").Size);

                Assert.True(phone.CheckAppDirExsit("com.example.notes", "/Documents"));
                Assert.False(phone.CheckAppDirExsit("com.example.notes", "/tmp"));
                Assert.Equal("Notes.app", phone.GetApplicationRootInfo("com.example.notes").AppName);
                string local = Path.GetTempFileName();
                phone.ExportAppFileToPc("com.example.notes", "/Documents/note.txt", local);
                Assert.Equal("Buy milk.", File.ReadAllText(local));
                File.Delete(local);
            }
        }

        [Fact]
        public void MissingPathsAndAppsAnswerAsCallersExpect()
        {
            using (DeviceFolder device = new DeviceFolder())
            {
                IPhone phone = device.Connect();

                Assert.False(phone.ItemExists("/Nothing/here.txt"));
                Assert.Null(phone.GetFileInfo("/Nothing"));
                Assert.Empty(phone.GetItemsInDirectory("/Nothing", DirectoryItems.All));
                Assert.Throws<FileNotFoundException>(() => new IPhoneFile(phone, "/Nothing/here.txt", OpenMode.Read));
                Assert.False(phone.AppConnection("com.example.missing"));
                Assert.Null(phone.GetApplicationRootInfo("com.example.missing"));
                Assert.Empty(phone.GetAppDirectory("com.example.missing", "/"));
            }
        }
    }
}
