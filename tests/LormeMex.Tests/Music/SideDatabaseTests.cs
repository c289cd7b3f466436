using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Parsers.PlayCounts;
using LormeMex.Tests.Device;
using LormeMex.Transfer.Util;
using Xunit;

namespace LormeMex.Tests.Music
{
    [Collection("Device")]
    public class SideDatabaseTests : IDisposable
    {
        readonly string local = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "side-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            Directory.Delete(local, true);
        }

        static Dictionary<string, object> Ios(string version)
        {
            Dictionary<string, object> lockdown = DeviceFolder.Lockdown("SIDE" + version.Replace(".", ""));
            lockdown["ProductVersion"] = version;
            return lockdown;
        }

        /// <summary>
        /// Creates a database on the device with the given tables.
        /// </summary>
        static string Database(DeviceFolder device, string relative, string sql)
        {
            string path = Path.Combine(device.Folder, "media", "iTunes_Control", "iTunes", relative);
            TestDatabase.Create(path, sql);
            return path;
        }

        static List<object[]> Rows(string path, string sql)
        {
            List<object[]> rows = new List<object[]>();
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + path + ";Version=3;"))
            {
                conn.Open();
                using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                }
            }
            SQLiteConnection.ClearAllPools();
            return rows;
        }

        /// <summary>
        /// The iOS 4 library: iTunes Library.itlp with the tables the writers and readers use.
        /// </summary>
        static void Ios4Library(DeviceFolder device, string containers = "", string stats = "")
        {
            Database(device, "iTunes Library.itlp/Library.itdb", "create table item (pid integer primary key, media_kind, is_song, is_audio_book, is_music_video, is_movie, is_tv_show, is_ringtone, date_modified, year, is_compilation, remember_bookmark, artwork_status, artwork_cache_id, total_time_ms, track_number, track_count, disc_number, disc_count, genre_id, album_pid, artist_pid, album_artist_pid, composer_pid, title, artist, album, album_artist, composer, comment, description, description_long, sort_title, sort_artist, sort_album);"
                + "create table avformat_info (item_pid); create table video_info (item_pid); create table video_characteristics (item_pid); create table sort_map (name);"
                + "create table container (pid integer primary key, name, name_order, parent_pid, media_kinds, is_hidden); create table item_to_container (item_pid, container_pid, physical_order);"
                + "create table album (pid integer primary key, kind, name, sort_name, artist_pid, artwork_status, artwork_item_pid); create table item_artist (pid integer primary key, name, sort_name, artwork_album_pid);"
                + "create table album_artist (pid integer primary key, kind, name, sort_name, artwork_status, artwork_album_pid); create table composer (pid integer primary key, name, sort_name);"
                + "create table genre_map (id integer primary key, genre); create table location_kind_map (id integer primary key, kind);" + containers);
            Database(device, "iTunes Library.itlp/Locations.itdb", "create table base_location (id integer primary key, path); create table location (item_pid, sub_id, base_location_id, location_type, location, extension, kind_id, date_created, file_size);");
            Database(device, "iTunes Library.itlp/Dynamic.itdb", "create table item_stats (item_pid, date_played, play_count_user, user_rating); create table container_ui (container_pid);" + stats);
        }

        NewTrack Song(string title, string artist, string album)
        {
            string file = Path.Combine(local, title + ".mp3");
            File.WriteAllBytes(file, new byte[2000]);
            return new NewTrack { FilePath = file, Title = title, Artist = artist, Album = album, Composer = "Bach", Genre = "Classical", Length = 60000, DBMediaType = MediaType.Audio, IsVideo = false };
        }

        [Fact]
        public void SavingAnIos4LibraryWritesItsSideDatabases()
        {
            using (DeviceFolder device = new DeviceFolder(lockdown: Ios("4.3.5")))
            using (DeviceFolder.Listen())
            {
                Ios4Library(device);
                IPod pod = IPod.GetConnectedIPod();
                Track air = pod.Tracks.Add(Song("Air", "Ada", "Suites"), false, 2000);
                Track gigue = pod.Tracks.Add(Song("Gigue", "Alan", "Dances"), false, 4000);
                Playlist trip = pod.Playlists.Add("Trip");
                trip.AddTrack(gigue);
                trip.AddTrack(air);
                pod.SaveChanges();

                string itlp = Path.Combine(device.Folder, "media", "iTunes_Control", "iTunes", "iTunes Library.itlp");
                string library = Path.Combine(itlp, "Library.itdb");
                Assert.Equal(new object[] { air.DBId, "Air", "Ada", "Suites", "Bach", "Classical" }, Rows(library, "select i.pid, title, i.artist, i.album, c.name, g.genre from item i join composer c on c.pid = composer_pid join genre_map g on g.id = genre_id order by title").First());
                Assert.Equal(new object[] { "Dances", "Alan" }, Rows(library, "select a.name, aa.name from item i join album a on a.pid = album_pid join album_artist aa on aa.pid = a.artist_pid where title = 'Gigue'").Single());
                Assert.Equal(new object[] { gigue.DBId, air.DBId }, Rows(library, "select item_pid from item_to_container where container_pid = " + trip.Id + " order by physical_order").Select(r => r[0]).ToArray());
                string[] path = air.FilePath.Split('\\');
                Assert.Equal(new object[] { string.Join("/", path.Take(path.Length - 1)), path.Last() }, Rows(Path.Combine(itlp, "Locations.itdb"), "select path, location from location join base_location on id = base_location_id where item_pid = " + air.DBId).Single());

                byte[] cbk = File.ReadAllBytes(Path.Combine(itlp, "Locations.itdb.cbk"));
                int blocks = (int)((new FileInfo(Path.Combine(itlp, "Locations.itdb")).Length + 1023) / 1024) * 20;
                using (SHA1 sha1 = SHA1.Create())
                {
                    Assert.Equal(sha1.ComputeHash(cbk, cbk.Length - blocks, blocks), cbk.Skip(cbk.Length - blocks - 20).Take(20).ToArray());
                }

                pod.Tracks.Remove(gigue);
                pod.Playlists.Remove(trip, false);
                air.Title = "Aria";
                air.IsDirty = true;
                pod.SaveChanges();

                Assert.Equal(new object[] { "Aria" }, Rows(library, "select title from item").Single());
                Assert.Equal(new object[] { "Suites" }, Rows(library, "select name from album").Single());
                Assert.Empty(Rows(library, "select * from container"));
                Assert.Empty(Rows(Path.Combine(itlp, "Locations.itdb"), "select * from location where item_pid = " + gigue.DBId));
            }
        }

        [Fact]
        public void UntaggedTracksReadBackAreSavedAgainOnIos4()
        {
            using (DeviceFolder device = new DeviceFolder(lockdown: Ios("4.3.5")))
            using (DeviceFolder.Listen())
            {
                Ios4Library(device);
                IPod pod = IPod.GetConnectedIPod();
                foreach (string title in new[] { "Intro", "Outro" })
                {
                    string file = Path.Combine(local, title + ".mp3");
                    File.WriteAllBytes(file, new byte[2000]);
                    pod.Tracks.Add(new NewTrack { FilePath = file, Title = title, Artist = "", Album = "", Composer = "", Genre = "", Length = 60000, DBMediaType = MediaType.Audio }, false, 4000);
                }
                pod.SaveChanges();
                pod = IPod.GetConnectedIPod();
                foreach (Track track in pod.Tracks)
                {
                    track.Title += " (live)";
                    track.IsDirty = true;
                }
                pod.Playlists.Add("Live");
                pod.SaveChanges();

                string library = Path.Combine(device.Folder, "media", "iTunes_Control", "iTunes", "iTunes Library.itlp", "Library.itdb");
                Assert.Equal(new object[] { "Intro (live)", "Outro (live)" }, Rows(library, "select title from item order by title").Select(r => r[0]).ToArray());
                Assert.Equal(new object[] { "Live" }, Rows(library, "select name from container").Single());
            }
        }

        [Fact]
        public void PlayCountsAndDevicePlaylistsOfAnIos4DeviceComeIntoTheLibrary()
        {
            using (DeviceFolder device = new DeviceFolder(lockdown: Ios("4.3.5")))
            using (DeviceFolder.Listen())
            {
                Ios4Library(device);
                IPod pod = IPod.GetConnectedIPod();
                Track air = pod.Tracks.Add(Song("Air", "Ada", "Suites"), false, 2000);
                pod.SaveChanges();
                Database(device, "iTunes Library.itlp/Dynamic.itdb", "insert into item_stats values (" + air.DBId + ", 300000000, 7, 80)");
                Database(device, "iTunes Library.itlp/Library.itdb", "insert into container (pid, name) values (4242, 'On-The-Go'); insert into item_to_container values (" + air.DBId + ", 4242, 0)");

                pod.SavePlayCountsAndSyncFile();

                for (int i = 0; i < 100 && (pod.Playlists.GetPlaylistById(4242) == null || pod.ITunesDB.IsDirty); i++)
                {
                    Thread.Sleep(100);
                }
                Thread.Sleep(300);
                Track merged = IPod.GetConnectedIPod().Tracks.FindByDBId(air.DBId);
                Assert.Equal(7, merged.PlayCount);
                Assert.Equal(80, merged.Rating.Ratingnum);
                Assert.Equal(new[] { "Air" }, IPod.GetConnectedIPod().Playlists.GetPlaylistById(4242).Tracks.Select(t => t.Title).ToArray());
            }
        }

        static void MediaLibrary(DeviceFolder device, string rows)
        {
            Database(device, "MediaLibrary.sqlitedb", "create table item (item_pid); create table item_stats (item_pid, date_played, play_count_user, user_rating); create table container (container_pid, name COLLATE ML3SortCollation); create index container_name on container (name); create table container_items (container_pid, item_pid, position);" + rows);
            device.Write("media/iTunes_Control/iTunes/MediaLibrary.sqlitedb-shm", "");
            device.Write("media/iTunes_Control/iTunes/MediaLibrary.sqlitedb-wal", "");
        }

        [Fact]
        public void MediaLibraryPlaylistsAndPlayCountsOfANewerDeviceAreRead()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                Track air = pod.Tracks.Add(Song("Air", "Ada", "Suites"), false, 2000);
                pod.SaveChanges();
                MediaLibrary(device, "insert into item values (" + air.DBId + "); insert into item_stats values (" + air.DBId + ", 300000000, 3, 60); insert into container values (77, 'Gym'); insert into container_items values (77, " + air.DBId + ", 0)");

                IPod reloaded = IPod.GetConnectedIPod();
                Assert.Equal(new[] { "Air" }, reloaded.Playlists.GetPlaylistById(77).Tracks.Select(t => t.Title).ToArray());

                PlayCounts counts = new PlayCounts(reloaded.ITunesDB);
                counts.MergeChanges();
                Assert.Equal(3, reloaded.Tracks.FindByDBId(air.DBId).PlayCount);
                Assert.True(reloaded.ITunesDB.IsDirty);
            }
        }

        [Fact]
        public void AMediaLibraryWithoutStatsGivesNoPlayCounts()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                Assert.Equal(0, pod.Tracks.Count);
                MediaLibrary(device, "drop table item_stats");

                Assert.Throws<SQLiteException>(() => new PlayCounts(pod.ITunesDB).MergeChanges());
                Assert.False(pod.ITunesDB.IsDirty);
            }
        }
    }
}
