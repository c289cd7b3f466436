using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LormeMex.DataTypes;
using LormeMex.Exceptions;
using LormeMex.IPodDevice.FileSystems;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Tests.Device;
using LormeMex.Transfer.Util;
using Xunit;

namespace LormeMex.Tests.Music
{
    [Collection("Device")]
    public class MusicLibraryTests : IDisposable
    {
        readonly string local = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "music-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(local, true);
        }

        NewTrack Song(string title, string artist, uint length, MediaType kind = MediaType.Audio)
        {
            string file = Path.Combine(local, title + ".mp3");
            File.WriteAllBytes(file, new byte[1000 + title.Length]);
            return new NewTrack { FilePath = file, Title = title, Artist = artist, Album = "Album", Length = length, DBMediaType = kind, IsVideo = false };
        }

        [Fact]
        public void TracksAndAPlaylistAreSavedAndLoadedBack()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                Assert.Equal(0, pod.Tracks.Count);
                Track first = pod.Tracks.Add(Song("First", "Ada", 215000), false, 2000);
                Track second = pod.Tracks.Add(Song("Second", "Alan", 61000, MediaType.Podcast), false, 2000);
                Playlist trip = pod.Playlists.Add("Road Trip");
                trip.AddTrack(second);
                trip.AddTrack(first);
                pod.SaveChanges();

                byte[] saved = File.ReadAllBytes(Path.Combine(device.Folder, "media", "iTunes_Control", "iTunes", "iTunesCDB"));
                Assert.Equal("mhbd", Encoding.ASCII.GetString(saved, 0, 4));
                Assert.NotEqual("mhsd", Encoding.ASCII.GetString(saved, BitConverter.ToInt32(saved, 4), 4));
                Assert.StartsWith("iTunes_Control\\Music\\F", first.FilePath);

                IPod reloaded = IPod.GetConnectedIPod();
                Track loaded = reloaded.FindByFilePath(first.FilePath);
                Assert.Equal("First", loaded.Title);
                Assert.Equal("Ada", loaded.Artist);
                Assert.Equal("Album", loaded.Album);
                Assert.Equal(215000u, loaded.Length.MilliSeconds);
                Assert.Equal(1005u, loaded.FileSize.ByteCount);
                Assert.Equal(MediaType.Audio, loaded.MediaType);
                Assert.Equal(first.DBId, loaded.DBId);
                Assert.Equal(MediaType.Podcast, reloaded.Tracks.FindByDBId(second.DBId).MediaType);
                Playlist loadedTrip = reloaded.Playlists.Single(p => p.Name == "Road Trip");
                Assert.Equal(new[] { "Second", "First" }, loadedTrip.Tracks.Select(t => t.Title).ToArray());
                Assert.Equal(trip.Id, loadedTrip.Id);
                Assert.Equal(2, reloaded.Playlists.Single(p => p.IsMaster).TrackCount);
            }
        }

        [Fact]
        public void DuplicateFilesAndFilesTooLargeForTheDeviceAreRefused()
        {
            Dictionary<string, object> lockdown = DeviceFolder.Lockdown("SMALL");
            ((Dictionary<string, object>)lockdown["com.apple.disk_usage"])["TotalDataAvailable"] = 5000L;
            using (DeviceFolder device = new DeviceFolder(lockdown: lockdown))
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                Track kept = pod.Tracks.Add(Song("Kept", "Ada", 1000), false, 4000);

                TrackAlreadyExistsException duplicate = Assert.Throws<TrackAlreadyExistsException>(() => pod.Tracks.Add(Song("kept", "ADA", 1000), false, 4000));
                Assert.Same(kept, duplicate.ExistingTrack);
                Assert.NotNull(pod.Tracks.Add(Song("Kept", "Ada", 1000), true, 4000));
                Assert.Throws<OutOfDiskSpaceException>(() => pod.Tracks.Add(Song("Huge", "Ada", 1000), false, 6000));
                Assert.Throws<OperationNotAllowedException>(() => pod.Tracks.Add(new NewTrack { FilePath = Path.Combine(local, "gone.mp3"), Title = "Gone" }, false, 10));
                Assert.Equal(2, pod.Tracks.Count);
            }
        }

        [Fact]
        public void APurchaseIsListedOnceAfterSaveAndReload()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                device.Write("media/Purchases/Bought.M4A", "audio");
                VelraLixTools.Plist.PListReadWrite.writeXml(new Dictionary<string, object> { { "itemName", "Bought" }, { "artistName", "Ada" }, { "kind", "song" },
                    { "com.apple.iTunesStore.downloadInfo", new Dictionary<string, object> { { "mediaAssetFilename", "Bought.M4A" } } } }, device.Write("media/Purchases/Bought.plist", ""));
                IPod pod = IPod.GetConnectedIPod();
                Assert.Single(pod.Tracks, t => t.Title == "Bought");
                pod.Playlists.Add("Mix");
                pod.SaveChanges();

                Assert.Single(IPod.GetConnectedIPod().Tracks, t => t.Title == "Bought");
            }
        }

        /// <summary>
        /// A disk-mode shuffle whose drive is a local folder.
        /// </summary>
        [Fact]
        public void ThirdGenerationShuffleIndexIsWrittenFromTheLibrary()
        {
            string drive = Directory.CreateDirectory(Path.Combine(local, "shuffle")).FullName;
            string itunes = Directory.CreateDirectory(Path.Combine(drive, "iPod_Control", "iTunes")).FullName;
            Directory.CreateDirectory(Path.Combine(drive, "iPod_Control", "Device"));
            File.WriteAllText(Path.Combine(drive, "iPod_Control", "Device", "SysInfo"), "pszSerialNumber: SHUFFLE3\nModelNumStr: xB867\n");
            File.Copy(UtilTools.InitResourceiTunesCDB(local), Path.Combine(itunes, "iTunesDB"));
            IPod pod = new IPod(new FolderDrive(drive), IPodLoadAction.NoSync);
            Track song = pod.Tracks.Add(Song("Song", "Ada", 200000), false, 100);
            Track podcast = pod.Tracks.Add(Song("Episode", "Alan", 300000, MediaType.Podcast), false, 100);
            pod.Playlists.Add("Mix").AddTrack(song);

            pod.SaveChanges();

            using (BinaryReader sd = new BinaryReader(File.OpenRead(Path.Combine(itunes, "iTunesSD"))))
            {
                Assert.Equal("bdhs", new string(sd.ReadChars(4)));
                sd.ReadInt32();
                Assert.Equal(64, sd.ReadInt32());
                Assert.Equal(2, sd.ReadInt32());
                Assert.Equal(2, sd.ReadInt32());
                sd.BaseStream.Position = 64;
                Assert.Equal("hths", new string(sd.ReadChars(4)));
                int tracksSize = sd.ReadInt32();
                Assert.Equal(2, sd.ReadInt32());
                sd.BaseStream.Position = 64 + tracksSize;
                Assert.Equal("rths", new string(sd.ReadChars(4)));
                Assert.Equal(372, sd.ReadInt32());
                sd.ReadInt32();
                Assert.Equal(200000, sd.ReadInt32());
                sd.BaseStream.Position = 64 + tracksSize + 2 * 372;
                Assert.Equal("hphs", new string(sd.ReadChars(4)));
                sd.ReadInt32();
                Assert.Equal(2, sd.ReadInt32());
                sd.ReadInt16();
                Assert.Equal(2, sd.ReadInt16());
                Assert.Equal(1, sd.ReadInt16());
                sd.ReadInt16();
                int masterAt = sd.ReadInt32();
                int mixAt = sd.ReadInt32();
                sd.BaseStream.Position = masterAt;
                Assert.Equal("lphs", new string(sd.ReadChars(4)));
                sd.ReadInt32();
                Assert.Equal(1, sd.ReadInt32());
                sd.BaseStream.Position = mixAt;
                Assert.Equal("lphs", new string(sd.ReadChars(4)));
                Assert.Equal(48, sd.ReadInt32());
                Assert.Equal(1, sd.ReadInt32());
                sd.BaseStream.Position = mixAt + 44;
                Assert.Equal(pod.Tracks.GetTrackIndex(song), sd.ReadInt32());
            }
            Assert.Equal(MediaType.Podcast, podcast.MediaType);
        }
    }
}
