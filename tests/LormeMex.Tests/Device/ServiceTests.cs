using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using IPhoneConnector;
using VelraLixTools.Plist;
using VelraLixTools.Tool;
using Xunit;

namespace LormeMex.Tests.Device
{
    [Collection("Device")]
    public class ServiceTests
    {
        static Dictionary<string, object> App(string id, string type, string name)
        {
            return new Dictionary<string, object>
            {
                { "CFBundleIdentifier", id }, { "ApplicationType", type }, { "CFBundleDisplayName", name },
                { "CFBundleVersion", "2.1" }, { "StaticDiskUsage", 4096L }, { "DynamicDiskUsage", 512L }
            };
        }

        static string Ipa(string id)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ipa");
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("Payload/Game.app/Info.plist").Open()))
                {
                    writer.Write(PListReadWrite.writeXml(new Dictionary<string, object> { { "CFBundleIdentifier", id }, { "CFBundleDisplayName", "Game" }, { "CFBundleVersion", "1.0" } }));
                }
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("Payload/Game.app/Game").Open()))
                {
                    writer.Write("binary");
                }
            }
            return path;
        }

        [Fact]
        public void InstalledUserAppsAreListed()
        {
            using (DeviceFolder device = new DeviceFolder())
            {
                PListReadWrite.writeXml(new Dictionary<string, object>
                {
                    { "com.example.notes", App("com.example.notes", "User", "Notes") },
                    { "com.apple.mobilesafari", App("com.apple.mobilesafari", "System", "Safari") }
                }, Path.Combine(device.Folder, "apps.plist"));
                IPhone phone = device.Connect();

                Dictionary<string, object> apps = phone.AgentReadAppsInfo();

                Dictionary<string, object> notes = (Dictionary<string, object>)apps.Single().Value;
                Assert.Equal("com.example.notes", apps.Single().Key);
                Assert.Equal("Notes", notes["CFBundleDisplayName"]);
                Assert.Equal(4096L, notes["StaticDiskUsage"]);
                Dictionary<string, object> all = (Dictionary<string, object>)PListReadWrite.readPlist(phone.FormatPlistToXMLData(phone.GetApplicationContent()));
                Assert.Equal(new[] { "com.example.notes", "com.apple.mobilesafari" }, all.Keys.ToArray());
            }
        }

        [Fact]
        public void AppIsInstalledArchivedAndUninstalled()
        {
            using (DeviceFolder device = new DeviceFolder())
            {
                IPhone phone = device.Connect();
                string ipa = Ipa("com.example.game");
                phone.CreateDirectory("/PublicStaging");
                phone.CopyFileToDevice(ipa, "/PublicStaging/com.example.game.app");
                File.Delete(ipa);
                List<long> progress = new List<long>();
                phone.AppProxyProgreeEvent += status =>
                {
                    Dictionary<string, object> plist = (Dictionary<string, object>)PListReadWrite.readPlist(status);
                    if (plist.ContainsKey("PercentComplete"))
                    {
                        progress.Add((long)plist["PercentComplete"]);
                    }
                };
                int connection = 0, service = 0;
                Assert.True(phone.AppStartInstallProxy(ref connection, ref service));

                Assert.True(phone.ApplicationInstall("/PublicStaging/com.example.game.app", connection));
                Assert.NotEmpty(progress);
                Assert.Equal("Game", ((Dictionary<string, object>)phone.AgentReadAppsInfo()["com.example.game"])["CFBundleDisplayName"]);
                Assert.True(phone.CheckAppDirExsit("com.example.game", "/Documents"));
                Assert.Equal("Game.app", phone.GetApplicationRootInfo("com.example.game").AppName);

                Assert.True(phone.CompressApplication(ArchiveTypeEnum.ApplicationOnly, "com.example.game", connection));
                Assert.True(phone.ItemExists("/ApplicationArchives/com.example.game.zip"));
                Assert.True(phone.RemoveApplicationArchive("com.example.game", connection));
                Assert.False(phone.ItemExists("/ApplicationArchives/com.example.game.zip"));
                Assert.True(phone.ApplicationUninstall("com.example.game", connection));
                Assert.Empty(phone.AgentReadAppsInfo());

                Assert.False(phone.ApplicationInstall("/PublicStaging/missing.app", connection));
                Assert.False(phone.RemoveApplicationArchive("com.example.game", connection));
                phone.AppStopInstallProxy(service);
            }
        }

        [Fact]
        public void FileRelaySourceIsFetchedAndUnpacked()
        {
            using (DeviceFolder device = new DeviceFolder())
            {
                device.Write("root/var/mobile/Library/Voicemail/voicemail.db", "voicemail index");
                device.Write("root/var/mobile/Library/Voicemail/1.amr", "#!AMR");
                device.Write("root/var/mobile/Library/SMS/sms.db", "messages");
                IPhone phone = device.Connect();
                string archive = Path.Combine(device.Root, "VoiceMail.zip");
                string unpacked = Path.Combine(device.Root, "out");

                FileRelayService relay = phone.CreateFileRelay();
                Assert.True(relay.GetFiles("Voicemail", archive));
                relay.StopFileRelayService();

                Assert.True(Com7zHelpers.getInstence().DeCompress(archive, unpacked, 2));
                Assert.Equal("#!AMR", File.ReadAllText(Path.Combine(unpacked, "var", "mobile", "Library", "Voicemail", "1.amr")));
                Assert.False(Directory.Exists(Path.Combine(unpacked, "var", "mobile", "Library", "SMS")));

                FileRelayService second = phone.CreateFileRelay();
                Assert.False(second.GetFiles("NoSuchSource", Path.Combine(device.Root, "none.zip")));
                Assert.False(File.Exists(Path.Combine(device.Root, "none.zip")));
                second.StopFileRelayService();
            }
        }

        [Fact]
        public void ContactsAreQueriedAndAnInsertedRecordIsStored()
        {
            using (DeviceFolder device = new DeviceFolder())
            {
                string store = Path.Combine(device.Folder, "mobilesync", "com.apple.Contacts.plist");
                Directory.CreateDirectory(Path.GetDirectoryName(store));
                PListReadWrite.writeXml(new Dictionary<string, object>
                {
                    { "1", new Dictionary<string, object> { { "com.apple.syncservices.RecordEntityName", "com.apple.contacts.Contact" }, { "first name", "Ada" } } },
                    { "2", new Dictionary<string, object> { { "com.apple.syncservices.RecordEntityName", "com.apple.contacts.Contact" }, { "first name", "Alan" } } }
                }, store);
                IPhone phone = device.Connect();

                MobileSyncService query = phone.CreateMobileSync();
                List<object> reply = query.StartQuerySessionWithDomain("com.apple.Contacts");
                Dictionary<string, object> records = (Dictionary<string, object>)reply.Last(r => r is Dictionary<string, object>);
                Assert.Equal("Ada", ((Dictionary<string, object>)records["1"])["first name"]);
                Assert.Equal(2, records.Count);
                List<object> next = (List<object>)PListReadWrite.readPlist(query.SendReciveMessage(query.SendMsg, true));
                Assert.Equal("SDMessageDeviceReadyToReceiveChanges", next[0]);
                query.EndSessionWidthDomain("com.apple.Contacts");
                Assert.True(query.StopMobileSyncService());

                MobileSyncService insert = phone.CreateMobileSync();
                insert.StartInsertSessionWithDomain("com.apple.Contacts", "Contacts-Device-Anchor");
                Dictionary<string, object> grace = new Dictionary<string, object> { { "com.apple.syncservices.RecordEntityName", "com.apple.contacts.Contact" }, { "first name", "Grace" } };
                List<object> remap = (List<object>)PListReadWrite.readPlist(insert.SendReciveMessage(PListReadWrite.writeXml(new List<object>
                {
                    "SDMessageProcessChanges", "com.apple.Contacts", new Dictionary<string, object> { { "host-7", grace } }, true, "___EmptyParameterString___"
                }), true));
                insert.EndSessionWidthDomain("com.apple.Contacts");
                insert.StopMobileSyncService();

                Assert.Equal("SDMessageRemapRecordIdentifiers", remap[0]);
                Dictionary<string, object> stored = (Dictionary<string, object>)PListReadWrite.readPlist(store);
                Assert.Equal("Grace", ((Dictionary<string, object>)stored[(string)((Dictionary<string, object>)remap[2])["host-7"]])["first name"]);
                Assert.Equal(3, stored.Count);
            }
        }
    }
}
