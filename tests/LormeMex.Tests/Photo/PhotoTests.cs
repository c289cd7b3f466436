using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using LormeMex.Parsers.Photo;
using LormeMex.Tests.Device;
using LormeMex.Transfer.MediaTrans;
using LormeMex.Transfer.Util.Photo;
using Xunit;

namespace LormeMex.Tests.Photo
{
    [Collection("Device")]
    public class PhotoTests
    {
        static void PhotoDatabase(DeviceFolder device, string sql)
        {
            TestDatabase.Create(Path.Combine(device.Folder, "media", "PhotoData", "Photos.sqlite"), sql);
        }

        const string Ios8Tables = "create table ZGENERICALBUM (Z_PK integer primary key, ZKIND, ZCACHEDPHOTOSCOUNT, ZCACHEDVIDEOSCOUNT, ZTITLE, ZUUID, ZCLOUDOWNERFIRSTNAME, ZCLOUDOWNERLASTNAME, ZCLOUDOWNERFULLNAME, ZCLOUDOWNERHASHEDPERSONID, ZTRASHEDSTATE default 0);"
            + "create table ZGENERICASSET (Z_PK integer primary key, ZDATECREATED, ZKIND, ZFILENAME, ZUUID, ZDIRECTORY, ZSAVEDASSETTYPE, ZAVALANCHEPICKTYPE default 0, ZKINDSUBTYPE default 0, ZAVALANCHEUUID, ZTRASHEDSTATE default 0, ZTRASHEDDATE, ZADDITIONALATTRIBUTES);"
            + "create table ZADDITIONALASSETATTRIBUTES (Z_PK integer primary key, ZORIGINALFILESIZE, ZORIGINALHEIGHT, ZORIGINALWIDTH); create table Z_16ASSETS (Z_16ALBUMS, Z_23ASSETS);";

        [Fact]
        public void AlbumsAndPhotosOfAnIos8LibraryAreListed()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                PhotoDatabase(device, Ios8Tables
                    + "insert into ZGENERICALBUM (Z_PK, ZKIND, ZTITLE) values (1, 1000, null), (2, 2, 'Trip');"
                    + "insert into ZGENERICASSET (Z_PK, ZDATECREATED, ZKIND, ZFILENAME, ZUUID, ZDIRECTORY, ZADDITIONALATTRIBUTES, ZSAVEDASSETTYPE) values (10, 500.5, 1, 'IMG_0002.MOV', '6f9619ff-8b86-d011-b42d-00c04fc964ff', 'DCIM/100APPLE', 1, 3), (11, 100, 0, 'IMG_0001.JPG', null, 'DCIM/100APPLE', 2, 3);"
                    + "insert into ZADDITIONALASSETATTRIBUTES values (1, 9000, 720, 1280), (2, 3000, 480, 640); insert into Z_16ASSETS values (1, 10), (1, 11);");
                IPod pod = IPod.GetConnectedIPod();
                PhotoManager photos = new PhotoManager();

                photos.LoadDevicePhotoData(pod);

                Assert.Equal(new[] { "Camera roll", "Trip", "Photo Video" }, photos.PhotoAlbumList.Select(a => a.Title).ToArray());
                List<NewPhoto> roll = photos.GetPhotoInfoByAlbum(photos.GetAlbum(1));
                Assert.Equal(new[] { "/DCIM/100APPLE/IMG_0001.JPG", "/DCIM/100APPLE/IMG_0002.MOV" }, roll.Select(p => p.FilePath).ToArray());
                Assert.Equal(new[] { false, true }, roll.Select(p => p.IsVideo).ToArray());
                Assert.Equal(1280, roll[1].OriginalWidth);
                Assert.Equal(new Guid("6f9619ff-8b86-d011-b42d-00c04fc964ff"), roll[1].Uuid);
                Assert.Empty(photos.GetPhotoInfoByAlbum(photos.GetAlbum(2)));
                Assert.Equal(new[] { 10 }, photos.GetPhotoInfoByAlbum(photos.GetAlbum(-2)).Select(p => p.Key).ToArray());
            }
        }

        [Fact]
        public void ADeviceWithoutAPhotoDatabaseHasOnlyTheVideoAlbum()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                PhotoManager photos = new PhotoManager();

                photos.LoadDevicePhotoData(IPod.GetConnectedIPod());

                Assert.Equal(new[] { -2 }, photos.PhotoAlbumList.Select(a => a.Key).ToArray());
            }
        }

        static Dictionary<string, object> Lockdown(string version)
        {
            Dictionary<string, object> lockdown = DeviceFolder.Lockdown("PHOTO" + version[0]);
            lockdown["ProductVersion"] = version;
            return lockdown;
        }

        [Fact]
        public void AlbumListsOfIos4AndIos5DevicesAreRead()
        {
            using (DeviceFolder device = new DeviceFolder(lockdown: Lockdown("4.3.5")))
            using (DeviceFolder.Listen())
            {
                PhotoDatabase(device, "create table PhotoAlbum (primaryKey integer primary key, kind, title); create table PhotoAlbumToPhotoJoin (\"left\", \"right\");"
                    + "create table Photo (primaryKey integer primary key, type, title, captureTime, width, height, thumbnailIndex, orientation, directory, filename, duration, recordModDate);"
                    + "insert into PhotoAlbum values (1, 1000, 'Camera Roll'), (2, 1504, 'All'), (3, 2, 'Empty');"
                    + "insert into Photo values (7, 0, 'IMG', 1.5, 640, 480, 0, 1, 'DCIM/100APPLE', 'IMG_0001.JPG', 0, 2.5); insert into PhotoAlbumToPhotoJoin values (1, 7), (2, 7);");

                List<PhotoAlbum> albums = IPod.GetConnectedIPod().GetPhotoAlbumList();

                Assert.Equal(new[] { PhotoAlbumType.CameraRoll, PhotoAlbumType.All, PhotoAlbumType.Others }, albums.Select(a => a.Type).ToArray());
                Assert.Equal("Empty", albums[2].Title);
            }
            using (DeviceFolder device = new DeviceFolder(lockdown: Lockdown("5.1.1")))
            using (DeviceFolder.Listen())
            {
                PhotoDatabase(device, "create table ZGENERICALBUM (Z_PK integer primary key, ZKIND, ZTITLE); create table Z_6ASSETS (Z_6ALBUMS, Z_11ASSETS);"
                    + "create table ZGENERICASSET (Z_PK integer primary key, ZKIND, ZTITLE, ZDATECREATED, ZWIDTH, ZHEIGHT, ZTHUMBNAILINDEX, ZORIENTATION, ZDIRECTORY, ZFILENAME, ZMODIFICATIONDATE, ZADDITIONALATTRIBUTES);"
                    + "create table ZADDITIONALASSETATTRIBUTES (Z_PK integer primary key, ZDURATION, ZORIGINALFILESIZE);"
                    + "insert into ZGENERICALBUM values (4, 1000, null), (5, 1501, 'Wallpaper');"
                    + "insert into ZGENERICASSET values (9, 0, 'IMG', 1.5, 640, 480, 0, 1, 'DCIM/100APPLE', 'IMG_0001.JPG', 2.5, 1); insert into ZADDITIONALASSETATTRIBUTES values (1, 0, 3000); insert into Z_6ASSETS values (4, 9);");

                List<PhotoAlbum> albums = IPod.GetConnectedIPod().GetPhotoAlbumList();

                Assert.Equal(new[] { 4 }, albums.Select(a => a.Key).ToArray());
                Assert.Equal(PhotoAlbumType.CameraRoll, albums[0].Type);
            }
        }

        [Fact]
        public void ThumbnailsOfAJpegAreWrittenIntoTheirIthmbFiles()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                string folder = Directory.CreateDirectory(Path.Combine(device.Root, "airlock")).FullName;
                string jpeg = Path.Combine(folder, "red.jpg");
                using (Bitmap red = new Bitmap(400, 300))
                {
                    using (Graphics graphics = Graphics.FromImage(red))
                    {
                        graphics.Clear(Color.Red);
                    }
                    red.Save(jpeg, ImageFormat.Jpeg);
                }
                AirSync sync = new AirSync(pod, SyncCtrType.AddFile);

                Assert.True(new PhotoUsuallyAirlock(jpeg, pod, "3", sync).CreateSyncImage(folder));

                byte[] small = File.ReadAllBytes(Path.Combine(folder, "4032_32X32.ithmb"));
                Assert.Equal(4 * 32 * 32 * 2, small.Length);
                Assert.Equal(0x7C00, BitConverter.ToUInt16(small, 3 * 2048 + 16 * 64 + 32));
                Assert.True(File.Exists(Path.Combine(folder, "4040_158X158.ithmb")));

                File.WriteAllText(Path.Combine(folder, "bad.jpg"), "not an image");
                Assert.False(new PhotoSpecialAirlock(Path.Combine(folder, "bad.jpg"), pod, "1", sync).CreateSyncImage(folder));
            }
        }

        [Fact]
        public void TrackArtworkIsSavedIntoTheArtworkDBAndItsIthmbFile()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                string song = Path.Combine(device.Root, "song.mp3");
                File.WriteAllBytes(song, new byte[100]);
                string cover = Path.Combine(device.Root, "cover.png");
                using (Bitmap blue = new Bitmap(200, 200))
                {
                    using (Graphics graphics = Graphics.FromImage(blue))
                    {
                        graphics.Clear(Color.Blue);
                    }
                    blue.Save(cover, ImageFormat.Png);
                }
                LormeMex.Parsers.iTunesDB.Track first = pod.Tracks.Add(new LormeMex.Parsers.iTunesDB.NewTrack { FilePath = song, Title = "One", Length = 1000 }, false, 100);
                LormeMex.Parsers.iTunesDB.Track second = pod.Tracks.Add(new LormeMex.Parsers.iTunesDB.NewTrack { FilePath = song, Title = "Two", Artist = "B", Length = 1000 }, false, 200);
                first.SetArtwork(cover);
                second.SetArtwork(cover);
                pod.SaveChanges();

                IPod reloaded = IPod.GetConnectedIPod();
                Assert.Equal(2, reloaded.Tracks.Count);
                Dictionary<long, int> images = reloaded.ArtworkDB.Images.Images.ToDictionary(i => i.Value, i => i.Key);
                Assert.Equal(new[] { first.DBId, second.DBId }, images.Keys.ToArray());
                int[] thumbnail = reloaded.ArtworkDB.Images.Thumbnails(images[second.DBId]).Single();
                Assert.Equal(new[] { 0xbbe, 8192, 8192, 64, 64 }, thumbnail);
                byte[] ithmb = File.ReadAllBytes(Path.Combine(device.Folder, "media", "iTunes_Control", "Artwork", "F3006_1.ithmb"));
                Assert.Equal(16384, ithmb.Length);
                Assert.Equal(0x1F, BitConverter.ToUInt16(ithmb, 8192 + 64 * 2 * 32 + 64));
                Assert.NotNull(reloaded.ArtworkDB.Section(3));
            }
        }

        static byte[] Header(string tag, int size, params int[] fields)
        {
            byte[] header = new byte[size];
            System.Text.Encoding.ASCII.GetBytes(tag).CopyTo(header, 0);
            BitConverter.GetBytes(size).CopyTo(header, 4);
            for (int i = 0; i < fields.Length; i += 2)
            {
                BitConverter.GetBytes(fields[i + 1]).CopyTo(header, fields[i]);
            }
            return header;
        }

        /// <summary>
        /// A Photo Database with the photo library (images 1 and 2) and an album named Trip.
        /// </summary>
        static byte[] PhotoDatabaseFile()
        {
            List<byte> albums = new List<byte>(Header("mhla", 0x5C, 8, 2));
            foreach (object[] album in new[] { new object[] { 1, "Library", 1, new[] { 1, 2 } }, new object[] { 2, "Trip", 2, new[] { 2 } } })
            {
                byte[] name = System.Text.Encoding.UTF8.GetBytes((string)album[1]);
                int[] images = (int[])album[3];
                byte[] mhba = Header("mhba", 0x94, 8, 0x94 + 0x18 + 12 + name.Length + images.Length * 0x28, 12, 1, 16, images.Length, 20, (int)album[0]);
                mhba[0x1E] = (byte)(int)album[2];
                albums.AddRange(mhba);
                albums.AddRange(Header("mhod", 0x18, 8, 0x18 + 12 + name.Length, 12, 1));
                albums.AddRange(BitConverter.GetBytes(name.Length));
                albums.AddRange(BitConverter.GetBytes(1));
                albums.AddRange(new byte[4]);
                albums.AddRange(name);
                foreach (int image in images)
                {
                    albums.AddRange(Header("mhia", 0x28, 8, 0x28, 16, image));
                }
            }
            List<byte> file = new List<byte>(Header("mhfd", 0x84, 0x14, 1));
            file.AddRange(Header("mhsd", 0x60, 8, 0x60 + albums.Count, 12, 2));
            file.AddRange(albums);
            return file.ToArray();
        }

        [Fact]
        public void PhotoAlbumsOfADiskModeDeviceAreRead()
        {
            string drive = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "nano-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                Directory.CreateDirectory(Path.Combine(drive, "iPod_Control", "iTunes"));
                Directory.CreateDirectory(Path.Combine(drive, "iPod_Control", "Device"));
                File.WriteAllText(Path.Combine(drive, "iPod_Control", "Device", "SysInfo"), "pszSerialNumber: NANO3\n");
                File.Copy(LormeMex.Transfer.Util.UtilTools.InitResourceiTunesCDB(drive), Path.Combine(drive, "iPod_Control", "iTunes", "iTunesDB"));
                Directory.CreateDirectory(Path.Combine(drive, "Photos"));
                File.WriteAllBytes(Path.Combine(drive, "Photos", "Photo Database"), PhotoDatabaseFile());
                IPod pod = new IPod(new FolderDrive(drive), IPodLoadAction.NoSync);
                Assert.Equal(0, pod.Tracks.Count);

                Assert.Equal(new[] { "Library", "Trip" }, pod.Photos.Select(a => a.Title).ToArray());
                Assert.Equal(new[] { PhotoAlbumType.PhotoLibrary, PhotoAlbumType.Others }, pod.Photos.Select(a => a.Type).ToArray());
                Assert.Equal(2, pod.Photos[1].Key);
            }
            finally
            {
                Directory.Delete(drive, true);
            }
        }
    }
}
