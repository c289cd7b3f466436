using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using LormeMex.Tests.Device;
using VelraLixTools.Plist;
using Xunit;

namespace LormeMex.Tests.Sync
{
    [Collection("Device")]
    public class AthSessionTests
    {
        [Fact]
        public void ASyncSessionOpensAndTheDeviceAllowsTheSync()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                int requests = 0;
                pod.SendSyncRequestEvent += () => Interlocked.Increment(ref requests) > 1;

                Assert.True(pod.CreateIOS5Service());
                Dictionary<string, object> hostInfo = (Dictionary<string, object>)PListReadWrite.readPlist(Path.Combine(device.Folder, "ath", "HostInfo.plist"));
                Assert.Equal(pod.AthServiceInfo.iTunesLibID, hostInfo["LibraryID"]);
                Assert.Empty((List<object>)hostInfo["SyncedDataclasses"]);

                pod.StartAthListenMessage();
                for (int i = 0; i < 50 && (requests < 2 || !pod.AllowAthSync); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.True(pod.AllowAthSync);
                Assert.Equal(2, requests);
                pod.NewsCloseSync();
                Assert.Null(pod.AthServiceInfo);
            }
        }

        /// <summary>
        /// Runs a procedure's steps from behind the edition check and waits for its completion.
        /// </summary>
        static List<string> Run(LormeMex.Transfer.MediaOperate.AbstractProcedure procedure)
        {
            List<string> messages = new List<string>();
            ManualResetEvent done = new ManualResetEvent(false);
            procedure.ProcedureErrorEvent += (id, parms) => messages.Add("error " + id);
            procedure.ProcedureCompeleteEvent += (id, parms) => { messages.Add(id); done.Set(); };
            System.Reflection.BindingFlags step = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            Assert.True((bool)procedure.GetType().GetMethod("InitProcedure", step).Invoke(procedure, null));
            procedure.GetType().GetMethod("DoProcedure", step).Invoke(procedure, null);
            Assert.True(done.WaitOne(10000), string.Join(",", messages));
            return messages;
        }

        static LormeMex.Parsers.iTunesDB.Track Song(IPod pod, string folder, string title)
        {
            string file = Path.Combine(folder, title + ".mp3");
            File.WriteAllBytes(file, new byte[100]);
            return pod.Tracks.Add(new LormeMex.Parsers.iTunesDB.NewTrack { FilePath = file, Title = title, Length = 1000 }, false, 100);
        }

        static List<object> Operations(DeviceFolder device)
        {
            Dictionary<string, object> sync = (Dictionary<string, object>)PListReadWrite.readPlist(Path.Combine(device.Folder, "media", "iTunes_Control", "Sync", "Media", "Sync_00000001.plist"));
            return (List<object>)sync["operations"];
        }

        [Fact]
        public void DeletedTracksAreSyncedToTheDevice()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                long gone = Song(pod, device.Root, "Gone").DBId;
                Song(pod, device.Root, "Kept");
                pod.SaveChanges();
                TestDatabase.Create(Path.Combine(device.Folder, "media", "iTunes_Control", "iTunes", "MediaLibrary.sqlitedb"),
                    "create table container (container_pid, name); create table container_items (container_pid, item_pid, position); create table db_info (db_pid INTEGER);"
                    + "create table item (item_pid INTEGER, item_artist_pid INTEGER, album_pid INTEGER, album_artist_pid INTEGER); insert into db_info values (77); insert into item values (" + gone + ", 8, 9, 10);");
                pod = IPod.GetConnectedIPod();

                Assert.Contains("MSG_COM_Completed", Run(new LormeMex.Transfer.MediaOperate.DeleteTrack(pod, new List<LormeMex.Parsers.iTunesDB.Track> { pod.Tracks.FindByDBId(gone) }, LormeMex.CommonEnum.Nodes.Category_Music.ToString())));

                List<object> operations = Operations(device);
                Assert.Equal(77L, ((Dictionary<string, object>)operations[0])["pid"]);
                Dictionary<string, object> delete = (Dictionary<string, object>)operations[1];
                Assert.Equal("delete_track", delete["operation"]);
                Assert.Equal(new object[] { gone, 9L }, new[] { delete["pid"], delete["album_pid"] });
                Assert.True(File.Exists(Path.Combine(device.Folder, "ath", "MetadataSyncFinished.plist")));
                Assert.Equal(new[] { "Kept" }, IPod.GetConnectedIPod().Tracks.Select(t => t.Title).ToArray());
            }
        }

        [Fact]
        public void PlaylistChangesAreSyncedAndARefusedSyncEndsWithAnError()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                LormeMex.Parsers.iTunesDB.Track song = Song(pod, device.Root, "Song");
                pod.SaveChanges();

                Assert.Contains("MSG_COM_Completed", Run(new LormeMex.Transfer.MediaOperate.PlaylistOperate(pod, "Trip")));
                long trip = pod.Playlists.Single(p => p.Name == "Trip").Id;
                Assert.Contains("MSG_COM_Completed", Run(new LormeMex.Transfer.MediaOperate.PlaylistOperate(pod, new List<LormeMex.Parsers.iTunesDB.Track> { song }, trip)));

                Dictionary<string, object> update = (Dictionary<string, object>)Operations(device).Single();
                Assert.Equal("update_playlist", update["operation"]);
                Assert.Equal(new object[] { song.DBId }, ((List<object>)((Dictionary<string, object>)update["playlist"])["items"]).ToArray());

                device.Write("ath/refuse", "13");
                LormeMex.Transfer.MediaOperate.PlaylistOperate rename = new LormeMex.Transfer.MediaOperate.PlaylistOperate(pod, trip, "Road Trip");
                List<string> said = new List<string>();
                rename.ProcedureMessageEvent += (id, parms) => said.Add(id);
                Run(rename);
                Assert.Contains("Common_id_35", said);
                Assert.Equal(new[] { "error Common_id_35", "MSG_COM_Completed" }, Run(new LormeMex.Transfer.MediaOperate.DeleteTrack(pod, new List<LormeMex.Parsers.iTunesDB.Track> { song }, LormeMex.CommonEnum.Nodes.Category_Music.ToString())));
                Assert.Equal(new[] { "Song" }, IPod.GetConnectedIPod().Tracks.Select(t => t.Title).ToArray());
            }
        }

        [Fact]
        public void DeletedPhotosAreSyncedToTheDevice()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                PListReadWrite.writeXml(new Dictionary<string, object> { { "libraryUUID", "LIB-1" } }, device.Write("media/Photos/Sync/CurrentLibraryUUID.plist", ""));
                TestDatabase.Create(Path.Combine(device.Folder, "media", "PhotoData", "Photos.sqlite"),
                    "create table Z_METADATA (Z_UUID); create table Z_PRIMARYKEY (Z_ENT, Z_NAME);"
                    + "create table ZGENERICALBUM (Z_PK integer primary key, Z_ENT, ZTITLE, ZUUID, ZKIND, ZCACHEDPHOTOSCOUNT, ZCACHEDVIDEOSCOUNT, ZCLOUDOWNERFIRSTNAME, ZCLOUDOWNERLASTNAME, ZCLOUDOWNERFULLNAME, ZCLOUDOWNERHASHEDPERSONID, ZTRASHEDSTATE default 0);"
                    + "create table ZGENERICASSET (Z_PK integer primary key, ZUUID, ZMODIFICATIONDATE, ZDIRECTORY, ZFILENAME, ZSAVEDASSETTYPE, ZDATECREATED, ZADDITIONALATTRIBUTES, ZKIND default 0, ZAVALANCHEPICKTYPE default 0, ZKINDSUBTYPE default 0, ZAVALANCHEUUID, ZTRASHEDSTATE default 0, ZTRASHEDDATE);"
                    + "create table ZADDITIONALASSETATTRIBUTES (Z_PK integer primary key, ZORIGINALFILENAME, ZORIGINALFILESIZE, ZORIGINALHEIGHT, ZORIGINALWIDTH); create table Z_16ASSETS (Z_16ALBUMS INTEGER, Z_23ASSETS INTEGER);"
                    + "insert into Z_METADATA values ('META-1'); insert into ZGENERICALBUM (Z_PK, Z_ENT, ZTITLE, ZUUID, ZKIND) values (5, 2, 'Trip', 'ALBUM-5', 1550), (6, 2, 'Party', 'ALBUM-6', 1550);"
                    + "insert into ZGENERICASSET (Z_PK, ZUUID, ZMODIFICATIONDATE, ZDIRECTORY, ZFILENAME, ZSAVEDASSETTYPE, ZDATECREATED, ZADDITIONALATTRIBUTES) values (1, 'PHOTO-1', 10, 'Sync/100SYNCD', 'IMG_1.JPG', 3, 10, 1), (2, 'PHOTO-2', 20, 'Sync/100SYNCD', 'IMG_2.JPG', 3, 20, 2), (3, 'PHOTO-3', 30, 'Sync/100SYNCD', 'IMG_3.JPG', 3, 30, 3);"
                    + "insert into ZADDITIONALASSETATTRIBUTES (Z_PK, ZORIGINALFILENAME) values (1, 'one.jpg'), (2, 'two.jpg'), (3, 'three.jpg'); insert into Z_16ASSETS values (5, 1), (5, 2), (6, 3);");
                IPod pod = IPod.GetConnectedIPod();

                Assert.Contains("MSG_COM_Completed", Run(new LormeMex.Transfer.MediaOperate.DeletePhotos(pod, new LormeMex.Parsers.Photo.PhotoManager(), 5, new List<int> { 1 })));

                string plist = PListReadWrite.writeXml(PListReadWrite.readPlist(Path.Combine(device.Folder, "media", "iTunes_Control", "Sync", "Photo", "Sync_00000001.plist")));
                Assert.Contains("PHOTO-2", plist);
                Assert.DoesNotContain("PHOTO-1", plist);
                Assert.True(File.Exists(Path.Combine(device.Folder, "ath", "MetadataSyncFinished.plist")));

                LormeMex.Parsers.Photo.PhotoManager photos = new LormeMex.Parsers.Photo.PhotoManager();
                photos.LoadDevicePhotoData(pod);
                photos.AllPhotos = photos.GetPhotoInfoByAlbum(photos.GetAlbum(6));
                Assert.Contains("MSG_COM_Completed", Run(new LormeMex.Transfer.MediaOperate.DeletePhotos(pod, photos, new List<LormeMex.Parsers.Photo.NewPhotoAlbum> { photos.GetAlbum(6) })));
                plist = PListReadWrite.writeXml(PListReadWrite.readPlist(Directory.GetFiles(Path.Combine(device.Folder, "media", "iTunes_Control", "Sync", "Photo")).Max()));
                Assert.Contains("ALBUM-5", plist);
                Assert.DoesNotContain("ALBUM-6", plist);
            }
        }
    }
}
