using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using LormeMex.Parsers.iTunesDB;

namespace LormeMex.Parsers.iTunesCDB
{
    /// <summary>
    /// Writes the music database into the device's side databases (iTunes Library.itlp:
    /// Library.itdb, Locations.itdb, Dynamic.itdb) beside iTunesCDB: local copies are opened,
    /// the lookup tables read, tracks inserted, updated and deleted, playlists written, orphans
    /// cleaned up, Locations.itdb.cbk recomputed and the files copied back.
    /// </summary>
    internal abstract class SqliteTables
    {
        protected IPod _iPod;
        protected SQLiteConnection _libraryConnection;
        protected SQLiteConnection _locationsConnection;
        protected SQLiteConnection _dynamicConnection;
        protected List<Entry> _baseLocations;
        protected List<Entry> _genres;
        protected List<Entry> _artists;
        protected List<AlbumEntry> _albums;
        protected long _nextAlbumId = 1;
        protected long _nextArtistId = 1;
        protected long _nextBaseLocationId = 1;
        protected long _nextGenreId = 1;
        protected long _nextKindId = 1;
        protected Dictionary<string, int> _locationKinds = new Dictionary<string, int>();
        protected bool _updatedDynamicDb;

        private static readonly string[] DatabaseNames = { "Library.itdb", "Locations.itdb", "Dynamic.itdb" };

        protected SqliteTables(IPod iPod)
        {
            _iPod = iPod;
        }

        private string DevicePath(string name)
        {
            return _iPod.FileSystem.ITunesFolderPath + "/iTunes Library.itlp/" + name;
        }

        private string LocalPath(string name)
        {
            return Path.Combine(_iPod.Session.TempFilesPath, name);
        }

        /// <summary>
        /// True when the device keeps its library in iTunes Library.itlp.
        /// </summary>
        public static bool IsOnDevice(IPod iPod)
        {
            return iPod.FileSystem.FileExists(iPod.FileSystem.ITunesFolderPath + "/iTunes Library.itlp/Library.itdb");
        }

        public void Save(MusicDatabase database)
        {
            Initialize();
            try
            {
                using (SQLiteTransaction library = _libraryConnection.BeginTransaction())
                using (SQLiteTransaction locations = _locationsConnection.BeginTransaction())
                {
                    WriteTracks(database.TracksList.ToList());
                    WritePlaylists(database.PlaylistsList.Where(p => !p.IsMaster).ToList(), database.PlaylistsList.RemovedIds);
                    Cleanup();
                    library.Commit();
                    locations.Commit();
                    database.PlaylistsList.RemovedIds.Clear();
                }
            }
            finally
            {
                _libraryConnection.Close();
                _locationsConnection.Close();
                _dynamicConnection.Close();
                SQLiteConnection.ClearAllPools();
            }
            foreach (string name in DatabaseNames)
            {
                if (name != "Dynamic.itdb" || _updatedDynamicDb)
                {
                    _iPod.FileSystem.CopyFileToDevice(LocalPath(name), DevicePath(name));
                }
            }
            string cbk = LocalPath("Locations.itdb.cbk");
            File.WriteAllBytes(cbk, CreateCBK(File.ReadAllBytes(LocalPath("Locations.itdb"))));
            _iPod.FileSystem.CopyFileToDevice(cbk, DevicePath("Locations.itdb.cbk"));
        }

        /// <summary>
        /// The checksum file: the device hash of the final SHA-1, the final SHA-1 (of the block
        /// hashes), then the SHA-1 of each 1024-byte block of Locations.itdb.
        /// </summary>
        private byte[] CreateCBK(byte[] locations)
        {
            List<byte> blocks = new List<byte>();
            using (SHA1 sha1 = SHA1.Create())
            {
                for (int offset = 0; offset < locations.Length; offset += 1024)
                {
                    blocks.AddRange(sha1.ComputeHash(locations, offset, Math.Min(1024, locations.Length - offset)));
                }
                byte[] final = sha1.ComputeHash(blocks.ToArray());
                return CalculateHashForCBK(final).Concat(final).Concat(blocks).ToArray();
            }
        }

        protected abstract SQLiteCommand CreateDeleteItemCommand();

        protected virtual byte[] CalculateHashForCBK(byte[] finalSha1Hash)
        {
            return new byte[0];
        }

        /// <summary>
        /// Copies the side databases from the device and opens them, then reads the lookup
        /// tables.
        /// </summary>
        public virtual void Initialize()
        {
            SQLiteConnection[] connections = new SQLiteConnection[DatabaseNames.Length];
            for (int i = 0; i < DatabaseNames.Length; i++)
            {
                string local = LocalPath(DatabaseNames[i]);
                if (File.Exists(local))
                {
                    File.Delete(local);
                }
                _iPod.FileSystem.CopyFileFromDevice(DevicePath(DatabaseNames[i]), local);
                connections[i] = new SQLiteConnection("Data Source=" + local + ";Version=3;");
                connections[i].Open();
            }
            _libraryConnection = connections[0];
            _locationsConnection = connections[1];
            _dynamicConnection = connections[2];
            ReadLookupTables();
        }

        private List<Entry> ReadEntries(string sql, SQLiteConnection connection, ref long nextId)
        {
            List<Entry> entries = new List<Entry>();
            using (SQLiteCommand command = new SQLiteCommand(sql, connection))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    if (!reader.IsDBNull(1))
                    {
                        entries.Add(new Entry { Id = reader.GetInt64(0), Value = reader.GetString(1) });
                    }
                    nextId = Math.Max(nextId, reader.GetInt64(0) + 1);
                }
            }
            return entries;
        }

        protected virtual void ReadLookupTables()
        {
            _baseLocations = ReadEntries("select id, path from base_location order by id", _locationsConnection, ref _nextBaseLocationId);
            _genres = ReadEntries("select id, genre from genre_map order by id", _libraryConnection, ref _nextGenreId);
            _artists = ReadEntries("select pid, name from item_artist order by pid", _libraryConnection, ref _nextArtistId);
            foreach (Entry kind in ReadEntries("select id, kind from location_kind_map order by id", _libraryConnection, ref _nextKindId))
            {
                _locationKinds[kind.Value] = (int)kind.Id;
            }
            _albums = new List<AlbumEntry>();
            using (SQLiteCommand command = new SQLiteCommand("select pid, ifnull(artist_pid,0), name from album order by pid", _libraryConnection))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    if (!reader.IsDBNull(2))
                    {
                        _albums.Add(new AlbumEntry { Id = reader.GetInt64(0), ArtistId = reader.GetInt64(1), Value = reader.GetString(2) });
                    }
                    _nextAlbumId = reader.GetInt64(0) + 1;
                }
            }
        }

        /// <summary>
        /// Looks a name up in a lookup list, inserting a row with the next id when it is new.
        /// </summary>
        private long GetOrInsert(List<Entry> entries, string value, ref long nextId, string insertSql, SQLiteConnection connection)
        {
            Entry entry = entries.Find(e => e.Value.Equals(value ?? "", StringComparison.InvariantCultureIgnoreCase));
            if (entry == null)
            {
                entry = new Entry { Id = nextId++, Value = value ?? "" };
                using (SQLiteCommand command = new SQLiteCommand(insertSql, connection))
                {
                    command.Parameters.AddWithValue("@id", entry.Id);
                    command.Parameters.AddWithValue("@name", entry.Value);
                    command.Parameters.AddWithValue("@sort_name", GetSortString(entry.Value));
                    command.ExecuteNonQuery();
                }
                entries.Add(entry);
            }
            return entry.Id;
        }

        protected virtual long GetArtistId(string artist, Track track)
        {
            return GetOrInsert(_artists, artist, ref _nextArtistId, "insert into item_artist (pid, name, sort_name, artwork_album_pid) values(@id, @name, @sort_name, 0)", _libraryConnection);
        }

        /// <summary>
        /// Before iOS 4 the album artist is an item artist.
        /// </summary>
        protected virtual long GetAlbumArtistId(string artist, Track track)
        {
            return GetArtistId(artist, track);
        }

        protected virtual long GetAlbumId(Track track, long artistId)
        {
            AlbumEntry album = _albums.Find(a => a.Value.Equals(track.Album ?? "", StringComparison.InvariantCultureIgnoreCase) && a.ArtistId == artistId);
            if (album == null)
            {
                album = new AlbumEntry { Id = _nextAlbumId++, ArtistId = artistId, Value = track.Album ?? "" };
                using (SQLiteCommand command = new SQLiteCommand("insert into album (pid, kind, name, sort_name, artist_pid, artwork_status, artwork_item_pid) values(@pid, 2, @name, @sort_name, @artist_pid, 0, 0)", _libraryConnection))
                {
                    command.Parameters.AddWithValue("@pid", album.Id);
                    command.Parameters.AddWithValue("@name", album.Value);
                    command.Parameters.AddWithValue("@sort_name", GetSortString(album.Value));
                    command.Parameters.AddWithValue("@artist_pid", artistId);
                    command.ExecuteNonQuery();
                }
                _albums.Add(album);
            }
            return album.Id;
        }

        protected virtual long GetGenreId(string genre)
        {
            return GetOrInsert(_genres, genre, ref _nextGenreId, "insert into genre_map (id, genre) values(@id, @name)", _libraryConnection);
        }

        /// <summary>
        /// Sort key: upper case, without a leading article.
        /// </summary>
        protected string GetSortString(string value)
        {
            string sort = (value ?? "").Trim().ToUpperInvariant();
            foreach (string article in new[] { "THE ", "A ", "AN " })
            {
                if (sort.StartsWith(article) && sort.Length > article.Length)
                {
                    return sort.Substring(article.Length);
                }
            }
            return sort;
        }

        public virtual SQLiteCommand GetInsertTrackCommand()
        {
            return new SQLiteCommand("insert into item (pid, media_kind, is_song, is_audio_book, is_music_video, is_movie, is_tv_show, is_ringtone, date_modified, year, is_compilation, remember_bookmark, artwork_status, artwork_cache_id, total_time_ms, track_number, track_count, disc_number, disc_count, genre_id, album_pid, artist_pid, album_artist_pid, composer_pid, title, artist, album, album_artist, composer, comment, description, description_long, sort_title, sort_artist, sort_album) "
                + "values (@pid, @media_kind, @is_song, @is_audio_book, @is_music_video, @is_movie, @is_tv_show, @is_ringtone, @date_modified, @year, @is_compilation, @remember_bookmark, @artwork_status, @artwork_cache_id, @total_time_ms, @track_number, @track_count, @disc_number, @disc_count, @genre_id, @album_pid, @artist_pid, @album_artist_pid, @composer_pid, @title, @artist, @album, @album_artist, @composer, @comment, @description, @description_long, @sort_title, @sort_artist, @sort_album);"
                + "insert into avformat_info (item_pid) values (@pid)");
        }

        public virtual SQLiteCommand GetUpdateTrackCommand()
        {
            return new SQLiteCommand("update item set media_kind=@media_kind, is_song=@is_song, is_audio_book=@is_audio_book, is_music_video=@is_music_video, is_movie=@is_movie, is_tv_show=@is_tv_show, is_ringtone=@is_ringtone, date_modified=@date_modified, year=@year, is_compilation=@is_compilation, remember_bookmark=@remember_bookmark, total_time_ms=@total_time_ms, track_number=@track_number, track_count=@track_count, disc_number=@disc_number, disc_count=@disc_count, genre_id=@genre_id, album_pid=@album_pid, artist_pid=@artist_pid, album_artist_pid=@album_artist_pid, composer_pid=@composer_pid, "
                + "title=@title, artist=@artist, album=@album, album_artist=@album_artist, composer=@composer, comment=@comment, sort_title=@sort_title, sort_artist=@sort_artist, sort_album=@sort_album where pid=@pid");
        }

        public virtual void FillTrackParameters(SQLiteCommand cmd, Track track)
        {
            MediaType kind = track.MediaType;
            string albumArtist = string.IsNullOrEmpty(track.AlbumArtist) ? track.Artist : track.AlbumArtist;
            long albumArtistId = GetAlbumArtistId(albumArtist, track);
            Dictionary<string, object> values = new Dictionary<string, object>
            {
                { "@pid", track.DBId },
                { "@media_kind", (int)kind },
                { "@is_song", kind == MediaType.Audio },
                { "@is_audio_book", kind == MediaType.Audiobook },
                { "@is_music_video", kind == MediaType.MusicVideo },
                { "@is_movie", kind == MediaType.Video },
                { "@is_tv_show", kind == MediaType.TVShow },
                { "@is_ringtone", kind == MediaType.Ringtone },
                { "@date_modified", (long)Helpers.GetTimeStampFromDate(DateTime.Now) },
                { "@year", track.Year },
                { "@is_compilation", false },
                { "@remember_bookmark", track.RememberPlaybackPosition },
                { "@artwork_status", track.Artworkcacheid == 0 ? 0 : 1 },
                { "@artwork_cache_id", track.Artworkcacheid },
                { "@total_time_ms", track.Length == null ? 0 : track.Length.MilliSeconds },
                { "@track_number", track.TrackNumber },
                { "@track_count", track.AlbumTrackCount },
                { "@disc_number", track.DiscNumber },
                { "@disc_count", track.TotalDiscCount },
                { "@genre_id", GetGenreId(track.Genre) },
                { "@album_pid", GetAlbumId(track, albumArtistId) },
                { "@artist_pid", GetArtistId(track.Artist, track) },
                { "@album_artist_pid", albumArtistId },
                { "@composer_pid", 0L },
                { "@title", track.Title },
                { "@artist", track.Artist },
                { "@album", track.Album },
                { "@album_artist", albumArtist },
                { "@composer", track.Composer },
                { "@comment", track.Comment },
                { "@description", null },
                { "@description_long", null },
                { "@sort_title", GetSortString(track.Title) },
                { "@sort_artist", GetSortString(track.Artist) },
                { "@sort_album", GetSortString(track.Album) }
            };
            foreach (KeyValuePair<string, object> value in values)
            {
                cmd.Parameters.AddWithValue(value.Key, value.Value);
            }
        }

        private List<long> ReadIds(string sql, SQLiteConnection connection)
        {
            List<long> ids = new List<long>();
            using (SQLiteCommand command = new SQLiteCommand(sql, connection))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    ids.Add(reader.GetInt64(0));
                }
            }
            return ids;
        }

        private void Execute(SQLiteCommand command, Track track)
        {
            using (command)
            {
                command.Connection = _libraryConnection;
                FillTrackParameters(command, track);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// New tracks are inserted with their file location, changed ones updated, and items no
        /// longer in the database deleted with their locations.
        /// </summary>
        private void WriteTracks(List<Track> tracks)
        {
            HashSet<long> stored = new HashSet<long>(ReadIds("select pid from item", _libraryConnection));
            foreach (Track track in tracks)
            {
                if (!stored.Contains(track.DBId))
                {
                    Execute(GetInsertTrackCommand(), track);
                    InsertLocation(track);
                }
                else if (track.IsDirty)
                {
                    Execute(GetUpdateTrackCommand(), track);
                }
            }
            foreach (long pid in stored.Except(tracks.Select(t => t.DBId)))
            {
                using (SQLiteCommand command = CreateDeleteItemCommand())
                {
                    command.Parameters.AddWithValue("@pid", pid);
                    command.ExecuteNonQuery();
                }
                using (SQLiteCommand command = new SQLiteCommand("delete from location where item_pid=@pid", _locationsConnection))
                {
                    command.Parameters.AddWithValue("@pid", pid);
                    command.ExecuteNonQuery();
                }
            }
        }

        private void InsertLocation(Track track)
        {
            string path = (track.FilePath ?? "").Replace('\\', '/').TrimStart('/');
            string folder = Path.GetDirectoryName(path).Replace('\\', '/');
            long baseId = GetOrInsert(_baseLocations, folder, ref _nextBaseLocationId, "insert into base_location (id, path) values(@id, @name)", _locationsConnection);
            string kind = track.FileType ?? Path.GetExtension(path).TrimStart('.').ToUpperInvariant();
            if (!_locationKinds.ContainsKey(kind))
            {
                _locationKinds.Add(kind, (int)_nextKindId++);
                using (SQLiteCommand command = new SQLiteCommand("insert into location_kind_map (id, kind) values(@id, @kind)", _libraryConnection))
                {
                    command.Parameters.AddWithValue("@id", _locationKinds[kind]);
                    command.Parameters.AddWithValue("@kind", kind);
                    command.ExecuteNonQuery();
                }
            }
            using (SQLiteCommand command = new SQLiteCommand("insert into location (item_pid, sub_id, base_location_id, location_type, location, extension, kind_id, date_created, file_size) values(@pid, 0, @base, 1179208773, @location, @extension, @kind, @date, @size)", _locationsConnection))
            {
                command.Parameters.AddWithValue("@pid", track.DBId);
                command.Parameters.AddWithValue("@base", baseId);
                command.Parameters.AddWithValue("@location", Path.GetFileName(path));
                command.Parameters.AddWithValue("@extension", Path.GetExtension(path).TrimStart('.'));
                command.Parameters.AddWithValue("@kind", _locationKinds[kind]);
                command.Parameters.AddWithValue("@date", (long)Helpers.GetTimeStampFromDate(DateTime.Now));
                command.Parameters.AddWithValue("@size", track.FileSize == null ? 0 : track.FileSize.ByteCount);
                command.ExecuteNonQuery();
            }
        }

        protected virtual void CreatePlaylist(Playlist pl)
        {
            using (SQLiteCommand command = new SQLiteCommand("insert into container (pid, name, name_order, parent_pid, media_kinds, is_hidden) values(@pid, @name, 0, 0, 1, 0)", _libraryConnection))
            {
                command.Parameters.AddWithValue("@pid", pl.Id);
                command.Parameters.AddWithValue("@name", pl.Name);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Containers follow the playlists: new ones are created, kept ones renamed, removed ones
        /// deleted, and every container's items rewritten in playlist order. Containers made on
        /// the device stay for the sync-playlist strategies to bring in.
        /// </summary>
        private void WritePlaylists(List<Playlist> playlists, List<long> removed)
        {
            List<long> stored = ReadIds("select pid from container", _libraryConnection);
            foreach (long pid in removed)
            {
                using (SQLiteCommand command = new SQLiteCommand("delete from container where pid=@pid; delete from item_to_container where container_pid=@pid", _libraryConnection))
                {
                    command.Parameters.AddWithValue("@pid", pid);
                    command.ExecuteNonQuery();
                }
            }
            foreach (Playlist playlist in playlists)
            {
                if (stored.Contains(playlist.Id))
                {
                    using (SQLiteCommand command = new SQLiteCommand("update container set name=@name where pid=@pid", _libraryConnection))
                    {
                        command.Parameters.AddWithValue("@pid", playlist.Id);
                        command.Parameters.AddWithValue("@name", playlist.Name);
                        command.ExecuteNonQuery();
                    }
                }
                else
                {
                    CreatePlaylist(playlist);
                }
                using (SQLiteCommand command = new SQLiteCommand("delete from item_to_container where container_pid=@pid", _libraryConnection))
                {
                    command.Parameters.AddWithValue("@pid", playlist.Id);
                    command.ExecuteNonQuery();
                }
                int order = 0;
                foreach (Track track in playlist.Tracks)
                {
                    using (SQLiteCommand command = new SQLiteCommand("insert into item_to_container (item_pid, container_pid, physical_order) values(@item, @pid, @order)", _libraryConnection))
                    {
                        command.Parameters.AddWithValue("@item", track.DBId);
                        command.Parameters.AddWithValue("@pid", playlist.Id);
                        command.Parameters.AddWithValue("@order", order++);
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Drops albums and artists no item refers to any more.
        /// </summary>
        public virtual void Cleanup()
        {
            using (SQLiteCommand command = new SQLiteCommand("delete from album where pid not in (select album_pid from item); delete from item_artist where pid not in (select artist_pid from item) and pid not in (select album_artist_pid from item)", _libraryConnection))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
