using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using IPhoneConnector;
using LormeMex.Applications;
using LormeMex.CPod;
using LormeMex.CommonEnum;
using LormeMex.Parsers;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Parsers.Recordings;
using LormeMex.Tests.Device;
using LormeMex.Tests.Tools;
using LormeMex.Transfer.Entity;
using LormeMex.Transfer.MediaOperate;
using LormeMex.Transfer.MediaTrans;
using LormeMex.Transfer.ResultData;
using LormeMex.Transfer.Util;
using LormeMex.Util;
using VelraLixTools.Plist;
using Xunit;

namespace LormeMex.Tests.Transfer
{
    [Collection("Device")]
    public class TransferTests : IDisposable
    {
        readonly string local = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "transfer-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            ResultDataManager.getInstence().ReleaseResultData();
            Directory.Delete(local, true);
        }

        static Dictionary<string, object> Ios4(string serial)
        {
            Dictionary<string, object> lockdown = DeviceFolder.Lockdown(serial);
            lockdown["ProductVersion"] = "4.3.5";
            lockdown["ProductType"] = "iPhone3,1";
            return lockdown;
        }

        NewTrack LocalFile(string title, string extension, MediaType kind)
        {
            string file = Path.Combine(local, title + extension);
            File.WriteAllBytes(file, Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray());
            return new NewTrack { FilePath = file, Title = title, Artist = "Ada", Album = "Tones", Length = 20000, DBMediaType = kind, IsVideo = false };
        }

        static string OnDevice(DeviceFolder device, string path)
        {
            return Path.Combine(device.Folder, "media", path.Replace('\\', '/').TrimStart('/'));
        }

        /// <summary>
        /// Runs a procedure's steps from behind the edition check, which the unregistered edition
        /// never passes.
        /// </summary>
        static List<string> Run(AbstractProcedure procedure)
        {
            List<string> messages = new List<string>();
            procedure.ProcedureErrorEvent += (id, parms) => messages.Add("error " + id);
            procedure.ProcedureCompeleteEvent += (id, parms) => messages.Add(id);
            System.Reflection.BindingFlags step = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            if ((bool)procedure.GetType().GetMethod("InitProcedure", step).Invoke(procedure, null))
            {
                procedure.GetType().GetMethod("DoProcedure", step).Invoke(procedure, null);
            }
            return messages;
        }

        [Fact]
        public void RingtoneIsImportedIntoAPreIos5Library()
        {
            using (DeviceFolder device = new DeviceFolder(lockdown: Ios4("OLD4")))
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                NewTrack bell = LocalFile("Bell", ".m4r", MediaType.Ringtone);

                new FileImporter(pod, SyncCtrType.AddFile, Nodes.Category_Ringtone, new List<NewTrack> { bell }).startProgress();

                Track saved = IPod.GetConnectedIPod().Tracks.Single();
                Assert.Equal("Bell", saved.Title);
                Assert.Equal(MediaType.Ringtone, saved.MediaType);
                Assert.Equal(File.ReadAllBytes(Path.Combine(local, "Bell.m4r")), File.ReadAllBytes(OnDevice(device, saved.FilePath)));
                Dictionary<string, object> tones = (Dictionary<string, object>)((Dictionary<string, object>)PListReadWrite.readPlist(OnDevice(device, "iTunes_Control/iTunes/Ringtones.plist")))["Ringtones"];
                Dictionary<string, object> tone = (Dictionary<string, object>)tones[Path.GetFileName(saved.FilePath.Replace('\\', '/'))];
                Assert.Equal(Convert.ToString(saved.DBId, 16), tone["GUID"]);
                Assert.Equal("Bell.m4r", ResultDataManager.getInstence().SuccessCollection.Single().ResultMessage);
            }
        }

        [Fact]
        public void ARingtoneStaysWhenItsPlistCannotBeWrittenAfterTheSave()
        {
            using (DeviceFolder device = new DeviceFolder(lockdown: Ios4("OLD4")))
            using (DeviceFolder.Listen())
            {
                Directory.CreateDirectory(OnDevice(device, "iTunes_Control/iTunes/Ringtones.plist"));

                new FileImporter(IPod.GetConnectedIPod(), SyncCtrType.AddFile, Nodes.Category_Ringtone, new List<NewTrack> { LocalFile("Bell", ".m4r", MediaType.Ringtone) }).startProgress();

                Assert.True(File.Exists(OnDevice(device, IPod.GetConnectedIPod().Tracks.Single().FilePath)));
            }
        }

        [Fact]
        public void ImportSkipsADuplicateByNameAndRefusesFilesLargerThanTheFreeSpace()
        {
            Dictionary<string, object> lockdown = Ios4("SMALL4");
            ((Dictionary<string, object>)lockdown["com.apple.disk_usage"])["TotalDataAvailable"] = 60000L;
            using (DeviceFolder device = new DeviceFolder(lockdown: lockdown))
            using (DeviceFolder.Listen())
            {
                new FileImporter(IPod.GetConnectedIPod(), SyncCtrType.AddFile, Nodes.Category_Music, new List<NewTrack> { LocalFile("Song", ".mp3", MediaType.Audio) }).startProgress();
                NewTrack huge = LocalFile("Huge", ".MP3", MediaType.Audio);
                File.WriteAllBytes(huge.FilePath, new byte[240638]);

                new FileImporter(IPod.GetConnectedIPod(), SyncCtrType.AddFile, Nodes.Category_Music, new List<NewTrack> { LocalFile("Song", ".mp3", MediaType.Audio), huge }).startProgress();

                Assert.Equal(new[] { "Song" }, IPod.GetConnectedIPod().Tracks.Select(t => t.Title).ToArray());
                Assert.Equal(new[] { "Song.mp3 MSG_TranResult_Skiped_Existed", "Test Phone Ex_OutOfDiskSpace" }, ResultDataManager.getInstence().SkipCollection.Select(r => r.ResultMessage + " " + r.Reason).ToArray());
            }
        }

        [Fact]
        public void APreIos5DeviceSavesARenamedPlaylistAndDropsADeletedTracksFile()
        {
            using (DeviceFolder device = new DeviceFolder(lockdown: Ios4("REN4")))
            using (DeviceFolder.Listen())
            {
                new FileImporter(IPod.GetConnectedIPod(), SyncCtrType.AddFile, Nodes.Category_Music, new List<NewTrack> { LocalFile("Song", ".mp3", MediaType.Audio) }).startProgress();
                IPod pod = IPod.GetConnectedIPod();
                Track song = pod.Tracks.Single();
                Playlist trip = pod.Playlists.Add("Trip");
                pod.SaveChanges();
                Assert.True(File.Exists(OnDevice(device, song.FilePath)));

                Assert.Contains("MSG_COM_Completed", Run(new PlaylistOperate(pod, trip.Id, "Road Trip")));
                Assert.Equal(new[] { "Road Trip" }, IPod.GetConnectedIPod().Playlists.Where(p => !p.IsMaster).Select(p => p.Name).ToArray());
                Assert.Contains("MSG_COM_Completed", Run(new DeleteTrack(pod, new List<Track> { song }, Nodes.Category_Music.ToString())));

                Assert.Empty(IPod.GetConnectedIPod().Tracks);
                Assert.False(File.Exists(OnDevice(device, song.FilePath)));
            }
        }

        [Fact]
        public void TracksAreCopiedFromOneDeviceToAnother()
        {
            using (DeviceFolder source = new DeviceFolder("1111111111111111111111111111111111111111", Ios4("FROM1")))
            using (DeviceFolder target = new DeviceFolder("2222222222222222222222222222222222222222", Ios4("TO2"), source.Root))
            using (DeviceFolder.Listen())
            {
                List<IPod> pods = IPod.GetAllConnectedIPods(IPodLoadAction.NoSync);
                IPod from = pods.Single(p => p.DeviceInfo.SerialNumber == "FROM1");
                IPod to = pods.Single(p => p.DeviceInfo.SerialNumber == "TO2");
                Track song = from.Tracks.Add(LocalFile("Song", ".mp3", MediaType.Audio), false, 3000);
                Track lost = from.Tracks.Add(LocalFile("Lost", ".mp3", MediaType.Audio), false, 3000);
                from.FileSystem.CopyFileToDevice(Path.Combine(local, "Song.mp3"), from.FileSystem.DriveLetter + song.FilePath);
                from.SaveChanges();
                Playlist trip = from.Playlists.Add("Trip");
                trip.AddTrack(song);

                Dictionary<string, object> data = new Dictionary<string, object> { { "playlist", new List<Playlist> { trip } }, { "media", new List<Track> { song, lost } } };
                new FileImporter(from, to, SyncCtrType.AddFile, Nodes.Category_Music, data).startProgress();

                IPod reloaded = IPod.GetAllConnectedIPods(IPodLoadAction.NoSync).Single(p => p.DeviceInfo.SerialNumber == "TO2");
                Track copied = reloaded.Tracks.Single();
                Assert.Equal("Song", copied.Title);
                Assert.Equal(File.ReadAllBytes(Path.Combine(local, "Song.mp3")), File.ReadAllBytes(OnDevice(target, copied.FilePath)));
                Assert.Equal(new[] { "Song" }, reloaded.Playlists.Single(p => p.Name == "Trip").Tracks.Select(t => t.Title).ToArray());
            }
        }

        [Fact]
        public void TracksAreAddedToAPlaylistOfAPooledDevice()
        {
            using (DeviceFolder device = new DeviceFolder(lockdown: Ios4("POOL1")))
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                CIPodManager.getInstence().AddCIPodToPool("POOL1", pod);
                Track song = pod.Tracks.Add(LocalFile("Song", ".mp3", MediaType.Audio), false, 3000);
                Playlist trip = pod.Playlists.Add("Trip");
                pod.SaveChanges();

                Assert.Equal(new[] { "MSG_COM_Completed" }, Run(new AddTrackToList("POOL1", new List<Track> { song }, trip.Id)).Distinct().Where(m => m == "MSG_COM_Completed"));

                Assert.Equal(new[] { "Song" }, IPod.GetConnectedIPod().Playlists.Single(p => p.Name == "Trip").Tracks.Select(t => t.Title).ToArray());
            }
        }

        [Fact]
        public void ExportListsPairDeviceFilesWithLocalTargets()
        {
            using (DeviceFolder device = new DeviceFolder(lockdown: Ios4("EXP1")))
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                Track song = pod.Tracks.Add(LocalFile("Song", ".mp3", MediaType.Audio), false, 3000);
                pod.FileSystem.CopyFileToDevice(Path.Combine(local, "Song.mp3"), pod.FileSystem.DriveLetter + song.FilePath);
                device.Write("media/Recordings/memo.m4a", "memo");
                FileTransInfoGenerator generator = FileTransInfoGenerator.CreateInstence();
                generator.InitExportData(pod, true);
                generator.ExportPath = local;

                FileTransInfo track = generator.CreateExportTrackInfoList(new List<Track> { song }).Single();
                Assert.Equal(Path.Combine(local, song.MediaTypeName, "Ada", "Tones", "Song.mp3"), track.TargetPath);
                Assert.True(pod.FileSystem.FileExists(track.SourcePath));

                FileTransInfo app = generator.CreateExportAppInfoList(new List<ApplicationEntry> { new ApplicationEntry { AppKey = "com.example.notes", AppName = "Notes", Version = "2.1", AppSize = 10 } }, ArchiveTypeEnum.DocumentsOnly, local).Single();
                Assert.Equal("/ApplicationArchives/com.example.notes.zip", app.SourcePath);
                Assert.Equal(Path.Combine(local, "Notes(v2.1-including docs).ipa"), app.TargetPath);
                Assert.True(Directory.Exists(OnDevice(device, "ApplicationArchives")));

                FileTransInfo book = generator.CreateExportiBooksInfoList(new List<IBookEntity> { new IBookEntity { FullPath = "/Books/123.epub", Name = "Walden", BookSize = 50 } }, local).Single();
                Assert.Equal(Path.Combine(local, "Walden.epub"), book.TargetPath);

                List<RecordingEntry> memos = new List<RecordingEntry> { new RecordingEntry { Path = "/Recordings/memo.m4a", Name = "Memo" }, new RecordingEntry { Path = "/Recordings/gone.m4a", Name = "Gone" } };
                Assert.Equal(new[] { Path.Combine(local, "memo.m4a") }, generator.CreateExportVoiceMemoInfo(memos, local).Select(m => m.TargetPath).ToArray());
            }
        }

        [Fact]
        public void TagsOfAnMp3AreReadThroughMediaInfo()
        {
            string wav = MediaInfoToolTests.WriteWav(1, 2, 44100);
            string mp3 = Path.Combine(local, "tagged.mp3");
            Process ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", string.Format("-v quiet -y -i \"{0}\" -metadata title=Walk -metadata artist=Ada -metadata album=Trip -metadata track=3 -metadata date=2011 \"{1}\"", wav, mp3)) { UseShellExecute = false });
            ffmpeg.WaitForExit();
            File.Delete(wav);

            NewTrack track = UtilTools.AnalyCreateTrack(mp3);

            Assert.Equal("Walk", track.Title);
            Assert.Equal("Ada", track.Artist);
            Assert.Equal("Trip", track.Album);
            Assert.Equal(3u, track.TrackNumber);
            Assert.Equal(2011u, track.Year);
            Assert.Equal(MediaType.Audio, track.DBMediaType);
            Assert.InRange(track.Length, 900u, 1200u);
        }

        [Fact]
        public void ResultsCountAsSuccessOnlyWhenSomethingWasNeitherSkippedNorFailed()
        {
            ResultDataManager results = ResultDataManager.getInstence();
            results.ReleaseResultData();
            results.TotalCount = 2;
            results.AddFailedToCollection("a.mp3");
            results.AddSkipToCollection("b.mp3", "MSG_TranResult_Skiped_Existed");
            Assert.False(results.IsContainsSuccess);
            results.TotalCount = 3;
            Assert.True(results.IsContainsSuccess);
            Assert.Equal("MSG_TranResult_Skiped_Existed", results.SkipCollection.Single().Reason);
        }

        [Fact]
        public void FoldersAreMadeRenamedAndDeletedOnTheDevice()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                CIPodManager.getInstence().AddCIPodToPool(pod.DeviceInfo.SerialNumber, pod);
                string serial = pod.DeviceInfo.SerialNumber;
                device.Write("media/Taken/keep.txt", "keep");

                Assert.Contains("MSG_NewFolder_Success", Run(new NewFolderFileSystem(serial, "/Notes", "Notes", false)));
                Assert.Equal(new[] { "error MSG_NewFolder_Failed_Exist" }, Run(new NewFolderFileSystem(serial, "/Taken", "Taken", false)));
                device.Write("media/Notes/a.txt", "a");
                Assert.Contains("MSG_NewFolder_Success", Run(new RenameFileSystem(serial, "/Notes", "/Papers", "Papers", false)));
                Assert.True(File.Exists(OnDevice(device, "Papers/a.txt")));

                Assert.Equal(new[] { "error MSG_NewFolder_Failed_Exist" }, Run(new RenameFileSystem(serial, "/Papers", "/Taken", "Taken", false)));
                Assert.Equal(new[] { "error MSG_NewFolder_Failed_UnKnown" }, Run(new RenameFileSystem(serial, "/Gone", "/Else", "Else", false)));
                Assert.True(File.Exists(OnDevice(device, "Papers/a.txt")));
                Assert.True(File.Exists(OnDevice(device, "Taken/keep.txt")));

                Assert.Contains("MSG_COM_Completed", Run(new DeleteFileSystem(serial, new List<string> { "/Papers", "/Missing" }, false)));
                Assert.False(Directory.Exists(OnDevice(device, "Papers")));
                Assert.True(Directory.Exists(OnDevice(device, "Taken")));
            }
        }

        [Fact]
        public void ADeviceFolderIsZippedAndUnzippedBack()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                device.Write("media/Books/walden.epub/mimetype", "application/epub+zip");
                device.Write("media/Books/walden.epub/META-INF/container.xml", "<container/>");
                string zip = Path.Combine(local, "walden.zip");
                File.WriteAllBytes(zip, new byte[100000]);
                DeviceZipClass zipper = new DeviceZipClass(pod);

                zipper.CompressDeviceFolderFiles("/Books/walden.epub", zip);
                zipper.DecompressFileToDevice("/Books/copy.epub", zip);

                Assert.Equal(2, new ZipFile(zip).Count);
                Assert.Equal("application/epub+zip", File.ReadAllText(OnDevice(device, "Books/copy.epub/mimetype")));
                Assert.Equal("<container/>", File.ReadAllText(OnDevice(device, "Books/copy.epub/META-INF/container.xml")));

                string crafted = Path.Combine(local, "crafted.zip");
                using (ZipOutputStream output = new ZipOutputStream(File.Create(crafted)))
                {
                    output.PutNextEntry(new ZipEntry("OEBPS/"));
                    output.PutNextEntry(new ZipEntry("../../escaped.txt"));
                    output.WriteByte(1);
                    output.PutNextEntry(new ZipEntry("OEBPS/text.txt"));
                    output.WriteByte(2);
                }
                zipper.DecompressFileToDevice("/Books/crafted.epub", crafted);
                Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(OnDevice(device, "Books/crafted.epub/OEBPS/text.txt")));
                Assert.Empty(Directory.GetFiles(device.Root, "escaped.txt", SearchOption.AllDirectories));

                zipper.CompressDeviceFolderFiles("/Books/crafted.epub", crafted);
                Assert.Equal(new[] { "OEBPS/text.txt" }, new ZipFile(crafted).Cast<ZipEntry>().Select(e => e.Name).ToArray());
            }
        }

        [Fact]
        public void APhotoDatabaseIsCopiedOffTheDevice()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                device.Write("media/PhotoData/Photos.sqlite", "photos");
                ExtractDeviceDBFiles extract = new ExtractDeviceDBFiles(pod, ExtractType.PhotoData);

                extract.StartExtract();

                Assert.Equal("photos", File.ReadAllText(extract.NativeDbPath));
            }
        }

        [Fact]
        public void VoiceMemosAreListedAndDeleted()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                string db = OnDevice(device, "Recordings/Recordings.db");
                Directory.CreateDirectory(Path.GetDirectoryName(db));
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + db + ";Version=3;"))
                {
                    conn.Open();
                    using (SQLiteCommand create = new SQLiteCommand("PRAGMA journal_mode=WAL; create table ZRECORDING (Z_PK INTEGER PRIMARY KEY, ZITUNESPERSISTENTID INTEGER, ZCUSTOMLABEL VARCHAR, ZPATH VARCHAR, ZDURATION FLOAT, ZDATE TIMESTAMP); create table Z_PRIMARYKEY (Z_ENT INTEGER PRIMARY KEY, Z_MAX INTEGER);"
                        + "insert into ZRECORDING values (1, 11, 'Lecture', '/var/mobile/Media/Recordings/one.m4a', 42.5, 400000000); insert into ZRECORDING values (2, 22, null, '/var/mobile/Media/Recordings/two.m4a', 7, 400000100); insert into Z_PRIMARYKEY values (1, 2);", conn))
                    {
                        create.ExecuteNonQuery();
                    }
                }
                device.Write("media/Recordings/one.m4a", "one!");
                device.Write("media/Recordings/two.m4a", "two");
                device.Write("media/Recordings/two.waveform", "wave");
                RecordingFile recordings = new RecordingFile(pod);

                Assert.True(recordings.CheckRecordingDB());
                List<RecordingEntry> memos = recordings.GetRecordingFile(true);
                Assert.Equal(new[] { "Lecture", "two" }, memos.Select(m => m.Name).ToArray());
                Assert.Equal(4, memos[0].Sizelength);

                Assert.Equal(1, recordings.DeleteRecording(pod.iPhoneObject, new Dictionary<int, string> { { 2, memos[1].Path } }));

                Assert.False(File.Exists(OnDevice(device, "Recordings/two.m4a")));
                Assert.False(File.Exists(OnDevice(device, "Recordings/two.waveform")));
                Assert.True(File.Exists(OnDevice(device, "Recordings/one.m4a")));
                RecordingFile reread = new RecordingFile(pod);
                reread.CheckRecordingDB();
                Assert.Equal(new[] { "Lecture" }, reread.GetRecordingFile(true).Select(m => m.Name).ToArray());
            }
        }
    }
}
