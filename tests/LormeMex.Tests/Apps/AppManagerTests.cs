using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using IPhoneConnector;
using LormeMex.Applications;
using LormeMex.ConfigerPlists;
using LormeMex.Parsers.Application;
using LormeMex.Tests.Device;
using VelraLixTools.Plist;
using Xunit;

namespace LormeMex.Tests.Apps
{
    [Collection("Device")]
    public class AppManagerTests : IDisposable
    {
        const string Game = "com.example.game";
        readonly string local = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "apps-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(local, true);
        }

        string Ipa(string version, bool metadata = true, string id = Game, params long[] families)
        {
            string path = Path.Combine(local, id + "-" + version + (metadata ? "" : "-bare") + ".ipa");
            if (File.Exists(path))
            {
                return path;
            }
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Dictionary<string, object> entries = new Dictionary<string, object>
                {
                    { "Payload/Game.app/Info.plist", PListReadWrite.writeXml(new Dictionary<string, object> { { "CFBundleIdentifier", id }, { "CFBundleDisplayName", "Game" }, { "CFBundleVersion", version }, { "MinimumOSVersion", "6.0" }, { "UIDeviceFamily", families.Length > 0 ? families.Cast<object>().ToList() : new List<object> { 1L } } }) },
                    { "Payload/Game.app/Game", "binary" }
                };
                if (metadata)
                {
                    entries["iTunesMetadata.plist"] = PListReadWrite.writeXml(new Dictionary<string, object> { { "softwareVersionBundleId", id }, { "itemName", "Game" }, { "bundleVersion", version } });
                }
                foreach (KeyValuePair<string, object> entry in entries)
                {
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entry.Key).Open()))
                    {
                        writer.Write(entry.Value);
                    }
                }
            }
            return path;
        }

        static bool Install(AppManager apps, string ipa)
        {
            return apps.InstallApplication(ArchiveTypeEnum.All, new AppModel { AppName = "Game", LocationPath = ipa }, false, false);
        }

        static ApplicationEntry Listed(IPod pod)
        {
            return pod.AppObject.LoadDeviceApps(true).SingleOrDefault(a => a.AppKey == Game);
        }

        [Fact]
        public void AppsAreListedWithHomeScreenNamesVersionsAndSizes()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                PListReadWrite.writeXml(new Dictionary<string, object>
                {
                    { Game, new Dictionary<string, object> { { "CFBundleIdentifier", Game }, { "ApplicationType", "User" }, { "CFBundleDisplayName", "Game" }, { "CFBundleVersion", "2.1" }, { "StaticDiskUsage", 4096L }, { "DynamicDiskUsage", 512L } } },
                    { "com.example.metronome", new Dictionary<string, object> { { "CFBundleIdentifier", "com.example.metronome" }, { "ApplicationType", "User" }, { "CFBundleName", "Metronome" }, { "CFBundleVersion", "1.0" } } }
                }, Path.Combine(device.Folder, "apps.plist"));
                PListReadWrite.writeXml(new List<object> { new List<object>(), new List<object> { new List<object> { new Dictionary<string, object> { { "displayIdentifier", Game }, { "displayName", "My Game" } } } } },
                    Path.Combine(device.Folder, "iconstate.plist"));

                IPod pod = IPod.GetConnectedIPod();
                ApplicationEntry game = Listed(pod);

                Assert.Equal("My Game", game.AppName);
                Assert.Equal("Metronome", pod.AppObject.LoadDeviceApps(true).Single(a => a.AppKey == "com.example.metronome").AppName);
                Assert.Equal("2.1", game.Version);
                Assert.Equal(4096L, game.AppSize);
                Assert.Equal(512L, game.DocumentSize);
            }
        }

        [Fact]
        public void IpaIsInstalledAndAnInstalledAppIsOnlyReplacedWhenConfirmed()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                AppManager apps = pod.AppObject;
                List<string> asked = new List<string>();
                apps.AppCofirmMessageEvent += (messId, parms) => { asked.Add(messId); return false; };

                Assert.True(Install(apps, Ipa("1.0")));
                Assert.Equal("1.0", Listed(pod).Version);

                Assert.False(Install(apps, Ipa("1.0")));
                Assert.False(Install(apps, Ipa("2.0")));
                Assert.Equal(new[] { "MSG_App_Exist_Recovery", "MSG_App_Exist_Upgrade" }, asked);
                Assert.Equal("1.0", Listed(pod).Version);
            }
        }

        [Fact]
        public void IpaWithoutMetadataIsStagedUnderTheGivenName()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();

                Assert.True(Install(pod.AppObject, Ipa("1.0", false)));

                Assert.NotNull(Listed(pod));
                Assert.True(pod.FileSystem.FileExists("/PublicStaging/Game.app"));
            }
        }

        [Fact]
        public void AppIsBackedUpAsAnIpaThatInstallsAgain()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                Install(pod.AppObject, Ipa("1.0"));
                device.Write("containers/" + Game + "/Documents/save.dat", "level 7");
                Listed(pod);
                string ipa;

                Assert.True(pod.AppObject.BackupApplication(ArchiveTypeEnum.All, Game, "Game", local, out ipa, false));
                Assert.Equal(Path.Combine(local, "Game(v1.0-including docs).ipa"), ipa);
                Assert.False(pod.FileSystem.FileExists("/ApplicationArchives/" + Game + ".zip"));
                using (ZipArchive zip = ZipFile.OpenRead(ipa))
                {
                    Assert.Contains(zip.Entries, e => e.FullName == "Container/Documents/save.dat");
                }

                Assert.True(pod.AppObject.RemoveApplication(Game, "Game", false));
                Assert.Null(Listed(pod));
                Assert.True(Install(pod.AppObject, ipa));
                Assert.NotNull(Listed(pod));
                Assert.Equal("save.dat", pod.AppObject.GetAppDirectory(Game, "/Documents").Single().Name);

                string missing;
                Assert.False(pod.AppObject.BackupApplication(ArchiveTypeEnum.All, "com.example.missing", "Missing", local, out missing, false));
            }
        }

        [Fact]
        public void SandboxIsListedAndItsFilesCopiedOut()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                Install(pod.AppObject, Ipa("1.0"));
                device.Write("containers/" + Game + "/Documents/save.dat", "level 7");
                string copy = Path.Combine(local, "save.dat");

                Assert.Equal("save.dat", pod.AppObject.GetAppDirectory(Game, "/Documents").Single().Name);
                Assert.True(pod.AppObject.ExportAppFileToPc(pod.iPhoneObject, Game, "/Documents/save.dat", copy));
                Assert.Equal("level 7", File.ReadAllText(copy));
                Assert.Equal("Game.app", pod.AppObject.GetAppRootInfo(Game).AppName);
            }
        }

        [Fact]
        public void AppIsCopiedFromOneDeviceToAnother()
        {
            using (DeviceFolder source = new DeviceFolder("1111111111111111111111111111111111111111"))
            using (DeviceFolder target = new DeviceFolder("2222222222222222222222222222222222222222", null, source.Root))
            using (DeviceFolder.Listen())
            {
                List<IPod> pods = IPod.GetAllConnectedIPods(IPodLoadAction.NoSync);
                IPod from = pods.Single(p => p.DeviceInfo.SerialNumber == "SERIAL111111");
                IPod to = pods.Single(p => p.DeviceInfo.SerialNumber == "SERIAL222222");
                Install(from.AppObject, Ipa("1.0"));

                Assert.True(to.AppObject.InstallAppBetweenIPod(ArchiveTypeEnum.ApplicationOnly, Listed(from), from));

                Assert.Equal("1.0", Listed(to).Version);
                Assert.NotNull(Listed(from));
            }
        }

        [Fact]
        public void AnIpadOnlyAppIsNotCopiedOntoAnIphoneAfterAnEarlierCopy()
        {
            Dictionary<string, object> ipad = DeviceFolder.Lockdown("IPAD11");
            ipad["DeviceClass"] = "iPad";
            ipad["ProductType"] = "iPad2,1";
            using (DeviceFolder source = new DeviceFolder("1111111111111111111111111111111111111111", ipad))
            using (DeviceFolder target = new DeviceFolder("2222222222222222222222222222222222222222", null, source.Root))
            using (DeviceFolder.Listen())
            {
                List<IPod> pods = IPod.GetAllConnectedIPods(IPodLoadAction.NoSync);
                IPod from = pods.Single(p => p.DeviceInfo.SerialNumber == "IPAD11");
                AppManager apps = pods.Single(p => p.DeviceInfo.SerialNumber == "SERIAL222222").AppObject;
                List<string> said = new List<string>();
                apps.AppMessageEvent += (messId, parms) => said.Add(messId);
                Install(from.AppObject, Ipa("1.0", true, Game, 1L, 2L));
                Assert.True(from.AppObject.InstallApplication(ArchiveTypeEnum.All, new AppModel { AppName = "Pad", LocationPath = Ipa("1.0", true, "com.example.pad", 2L) }, false, false));
                List<ApplicationEntry> onIpad = from.AppObject.LoadDeviceApps(true);

                Assert.True(apps.InstallAppBetweenIPod(ArchiveTypeEnum.ApplicationOnly, onIpad.Single(a => a.AppKey == Game), from));
                Assert.False(apps.InstallAppBetweenIPod(ArchiveTypeEnum.ApplicationOnly, onIpad.Single(a => a.AppKey == "com.example.pad"), from));

                Assert.Contains("MSG_App_Not_Support_The_Device", said);
                Assert.Equal(new[] { Game }, apps.LoadDeviceApps(true).Select(a => a.AppKey).Where(k => k.StartsWith("com.example")).ToArray());
            }
        }

        [Fact]
        public void ConfigPlistsAreWrittenToTheDeviceAndReadBack()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                new AppConfigPlist(pod).CreateConfigFile(ArchiveTypeEnum.ApplicationOnly, ArchiveTypeEnum.DocumentsOnly, ArchiveTypeEnum.All, false, true, false);
                new WifiConfigPlist(pod).CreateConfigFile(true, false, true);

                AppConfigPlist apps = new AppConfigPlist(pod);
                WifiConfigPlist wifi = new WifiConfigPlist(pod);

                Assert.Equal(ArchiveTypeEnum.ApplicationOnly, apps.AppExportToiTunesType);
                Assert.Equal(ArchiveTypeEnum.DocumentsOnly, apps.AppExportToPCType);
                Assert.Equal(ArchiveTypeEnum.All, apps.AppExportToDeviceType);
                Assert.False(apps.IsAppImportJustData);
                Assert.True(apps.IsAppUpgrade);
                Assert.False(apps.IsAppDowngrade);
                Assert.True(wifi.EnableWifi);
                Assert.False(wifi.EnableSwitchUSBToWifi);
                Assert.True(wifi.EnableSwitchWifiToUSB);
            }
        }

        [Fact]
        public void AppSyncPlistAndHomeScreenAreWritten()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                PListReadWrite.writeXml(new List<object> { new List<object>(), new List<object> { new List<object> { new Dictionary<string, object> { { "displayIdentifier", "com.apple.mobilesafari" }, { "displayName", "Safari" } } } } },
                    Path.Combine(device.Folder, "iconstate.plist"));
                string cache = Directory.CreateDirectory(Path.Combine(local, "cache")).FullName;
                File.WriteAllText(Path.Combine(cache, "Game.ipa"), "package");
                string syncPlist = Path.Combine(local, "ApplicationSync.plist");
                string iconState = Path.Combine(local, "IconState.plist");
                IPod pod = IPod.GetConnectedIPod();

                Assert.True(SyncAppBuilder.getInstence().CreateAppSyncPlist(pod,
                    new List<AppSyncModel> { new AppSyncModel { Identifier = Game, AppName = "Game", AppVersion = "1.0", AppCachePath = cache } }, syncPlist, iconState));

                Dictionary<string, object> synced = (Dictionary<string, object>)((List<object>)PListReadWrite.readPlist(syncPlist)).Single();
                Assert.Equal(Game, synced["identifier"]);
                List<object> lastPage = (List<object>)((List<object>)((List<object>)PListReadWrite.readPlist(iconState)).Last()).Last();
                Assert.Equal(Game, ((Dictionary<string, object>)lastPage.Last())["displayIdentifier"]);
                Assert.True(pod.FileSystem.FileExists("/PublicStaging/ApplicationSync/" + Game + "/Game.ipa"));
            }
        }
    }
}
