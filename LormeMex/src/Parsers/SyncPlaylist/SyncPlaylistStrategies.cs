using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using LormeMex.Parsers.iTunesDB;
using LormeMex.ParsesSqlite;
using LormeMex.Util;

namespace LormeMex.Parsers.SyncPlaylist
{
    /// <summary>
    /// Brings the playlists made on the device, which its SQLite library holds, into iTunesCDB:
    /// a playlist iTunesCDB lacks is added under the device's id, and a device track missing from
    /// a playlist is appended. The database becomes dirty only when something was added.
    /// </summary>
    internal static class PlaylistMerge
    {
        public static void Merge(IPod iPod, long pid, string name, IEnumerable<long> trackPids)
        {
            Playlist playlist = iPod.Playlists.GetPlaylistById(pid);
            if (playlist == null)
            {
                playlist = iPod.Playlists.Add(pid, name);
            }
            List<Track> present = playlist.Tracks.ToList();
            foreach (long trackPid in trackPids)
            {
                Track track = iPod.Tracks.FindByDBId(trackPid);
                if (track != null && !present.Contains(track))
                {
                    playlist.AddTrack(track);
                    present.Add(track);
                }
            }
        }
    }

    /// <summary>
    /// iOS 5 and later: the playlists of MediaLibrary.sqlitedb.
    /// </summary>
    public class SyncPlaylistToCDB_AboveIOS5 : ISyncPlaylistToCDB
    {
        private readonly IPod _iPod;
        private readonly MediaLibraryParse_IOS7 _mediaLibrary;

        public SyncPlaylistToCDB_AboveIOS5(IPod iPod)
        {
            _iPod = iPod;
            _mediaLibrary = new MediaLibraryParse_IOS7(iPod);
        }

        public void CleanUp()
        {
            _mediaLibrary.CloseDB();
        }

        public void StartSync()
        {
            new ExtractDeviceDBFiles(_iPod, ExtractType.MediaLibrary).StartExtract();
            _mediaLibrary.QueryMediaLibrary();
            foreach (PlaylistFromSqlite playlist in _mediaLibrary.PlaylistList)
            {
                PlaylistMerge.Merge(_iPod, playlist.DBID, playlist.Name, playlist.TrackItems);
            }
        }
    }

    /// <summary>
    /// iOS 4: the containers of iTunes Library.itlp/Library.itdb.
    /// </summary>
    public class SyncPlaylistToCDB_BelowIOS5 : ISyncPlaylistToCDB
    {
        private readonly IPod _iPod;
        private readonly string _localLibrary;

        public SyncPlaylistToCDB_BelowIOS5(IPod iPod)
        {
            _iPod = iPod;
            _localLibrary = Path.Combine(iPod.Session.TempFilesPath, "SyncPlaylist.itdb");
        }

        public void CleanUp()
        {
            SQLiteConnection.ClearAllPools();
            File.Delete(_localLibrary);
        }

        public void StartSync()
        {
            string library = _iPod.FileSystem.ITunesFolderPath + "/iTunes Library.itlp/Library.itdb";
            if (!_iPod.FileSystem.FileExists(library))
            {
                return;
            }
            _iPod.FileSystem.CopyFileFromDevice(library, _localLibrary);
            Dictionary<long, string> names = new Dictionary<long, string>();
            Dictionary<long, List<long>> items = new Dictionary<long, List<long>>();
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + _localLibrary + ";Version=3;"))
            {
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand("select pid, name from container where name is not null", connection))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        names[reader.GetInt64(0)] = reader.GetString(1);
                        items[reader.GetInt64(0)] = new List<long>();
                    }
                }
                using (SQLiteCommand command = new SQLiteCommand("select container_pid, item_pid from item_to_container order by container_pid, physical_order", connection))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (items.ContainsKey(reader.GetInt64(0)))
                        {
                            items[reader.GetInt64(0)].Add(reader.GetInt64(1));
                        }
                    }
                }
            }
            foreach (KeyValuePair<long, string> container in names)
            {
                PlaylistMerge.Merge(_iPod, container.Key, container.Value, items[container.Key]);
            }
        }
    }

    /// <summary>
    /// Before iOS 4: the same Library.itdb containers.
    /// </summary>
    public class SnycPlaylistToCDB_BelowIOS4 : SyncPlaylistToCDB_BelowIOS5
    {
        public SnycPlaylistToCDB_BelowIOS4(IPod iPod)
            : base(iPod)
        {
        }
    }
}
