/*
 * Builds an in-memory picture of a device's SQLite music library so that tracks being added or
 * removed can be given consistent row ids before they are written. OpenDataBase connects to the
 * file named by TargetDB. GetInfoFromDirtyTracks then reloads the artist, album artist, album and
 * location-kind tables and the highest artwork cache id. It fills any table that came back empty
 * from the device's clean tracks, and finally assigns artist, album artist, album and artwork
 * cache ids to every track in DirtyTracks. The lists and next-id counters are shared state across
 * these steps, so the reads must run before any id is handed out. CloseDB and ReleaseSqliteData
 * end the session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using LormeMex.Parsers.iTunesDB;
using VelraLixTools.SysLog;

namespace LormeMex.Parsers.iTunesCDB.Sync
{
    /// <summary>
    /// Holds one open library connection plus the lookup lists and counters that turn names into
    /// row ids; one instance is meant to serve one sync pass for the iPod it was built with.
    /// </summary>
    class SqliteTable_5
    {
        /// <summary>
        /// Device whose track list, session, file system and version are read throughout; the
        /// constructor stores it unchecked and most methods dereference it directly.
        /// </summary>
        protected IPod _iPod;
        /// <summary>
        /// Tracks queued for removal; only ReleaseSqliteData touches this list here, while
        /// GenerateDeleteTracksInfo works on the session's own deleted list instead.
        /// </summary>
        private List<Track> _deletedTracks = new List<Track>();
        /// <summary>
        /// Tracks whose artist, album artist, album and artwork cache ids GetInfoFromDirtyTracks
        /// fills in.
        /// </summary>
        private List<Track> _dirtyTracks = new List<Track>();
        protected SQLiteConnection _libraryConnection;
        /// <summary>
        /// Maps a location kind string to its location_kind_id, loaded from the table and extended
        /// by GetKindId.
        /// </summary>
        protected Dictionary<string, long> _locationKinds = new Dictionary<string, long>();
        /// <summary>
        /// Next album artist id to hand out; unlike the other counters it starts at 0, and it is
        /// only meaningful once ReadSqliteTables or CheckSongBaseInfo has set it.
        /// </summary>
        protected long _nextAlbumArtistId;
        protected long _nextAlbumId = 1;
        protected long _nextArtistId = 1;
        protected long _nextBaseLocationId = 1;
        /// <summary>
        /// Highest artwork cache id known so far; new ids are made by incrementing this first, so
        /// it always holds the last id used rather than the next free one.
        /// </summary>
        private long _nextArtworkCacheId;

        protected long _nextKindId = 1;
        protected string targetShmDB;
        protected string targetWalDB;
        /// <summary>
        /// Library id read from db_info by ReadDataBasePID.
        /// </summary>
        private long _dbPid;

        /// <summary>
        /// These three lists stay null until ReadSqliteTables creates them, so CheckSongBaseInfo
        /// and the Get…Id lookups need that read to have run first.
        /// </summary>
        List<Entry> _albumArtists = null;
        List<AlbumEntry> _albums = null;
        List<Entry> _artists = null;

        /// <summary>
        /// Only stores the device; no connection is opened until OpenDataBase is called.
        /// </summary>
        public SqliteTable_5(IPod iPod)
        {
            _iPod = iPod;
        }
        #region Property
        public List<Entry> AlbumArtists
        {
            get { return _albumArtists; }
            set { _albumArtists = value; }
        }

        public List<AlbumEntry> Albums
        {
            get { return _albums; }
            set { _albums = value; }
        }

        public List<Entry> Artists
        {
            get { return _artists; }
            set { _artists = value; }
        }

        /// <summary>
        /// Read-only; it carries a useful value only after ReadDataBasePID has run against an open
        /// connection.
        /// </summary>
        public long DbPid
        {
            get { return _dbPid; }
        }

        string _targetDB;
        /// <summary>
        /// Path of the local library file that OpenDataBase puts into the connection string.
        /// </summary>
        public string TargetDB
        {
            get { return _targetDB; }
            set { _targetDB = value; }
        }

        /// <summary>
        /// The setter swaps in the caller's list object, so later clears in ReleaseSqliteData empty
        /// the caller's list too.
        /// </summary>
        public List<Track> DeletedTracks
        {
            get
            {
                return _deletedTracks;
            }

            set
            {
                _deletedTracks = value;
            }
        }

        /// <summary>
        /// Same sharing as DeletedTracks: the caller's list is cleared by ReleaseSqliteData.
        /// </summary>
        public List<Track> DirtyTracks
        {
            get
            {
                return _dirtyTracks;
            }

            set
            {
                _dirtyTracks = value;
            }
        }

        /// <summary>
        /// Exposes the artwork counter so callers can read the last id assigned after
        /// GetInfoFromDirtyTracks or seed it beforehand; CheckSongBaseInfo only derives it from
        /// tracks when it is still 0.
        /// </summary>
        public long NextArtworkCacheId
        {
            get { return _nextArtworkCacheId; }
            set { _nextArtworkCacheId = value; }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Decides which column layout the library tables use, based on the device's major version
        /// number.
        /// </summary>
        private bool CheckIosIsHighVersion()
        {
            string strVersion = _iPod.DeviceInfo.Version;
            int nVersion = 0;
            try
            {
                // Takes the text before the first dot, e.g. "12.4.1" gives 12; an empty,
                // non-numeric or null version throws inside the try and falls back to 0, which
                // reads as low.
                nVersion = Convert.ToInt32(strVersion.Split('.')[0]);
            }
            catch
            {
                nVersion = 0;
            }

            // High means a major version of 8 or later; callers then read album_artist and album
            // without artwork_cache_id and take the max artwork id from the artwork table instead
            // of artwork_info.
            if (nVersion > 7)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 检查本地内存是否含有足够的艺术家、专辑、专辑艺术家
        /// </summary>
        private void CheckSongBaseInfo()
        {
            if (_iPod == null || _iPod.Tracks == null)
            {
                return;
            }
            // Only tracks already on the device (not dirty) are used as a source, so ids come from
            // rows the device already knows.
            var listTracks = _iPod.Tracks.FindAll(t => t.IsDirty == false);
            if (listTracks != null)
            {
                // Each list is rebuilt from tracks only when the table read left it empty; a list
                // with even one row from the database is kept as is.
                if (_artists.Count == 0)
                {
                    foreach (var item in listTracks)
                    {
                        // Duplicates are skipped by exact, case-sensitive name match, so the first
                        // track with a given name decides the stored id.
                        var artists = _artists.Find(a => a.Value == item.Artist);
                        if (artists == null)
                        {
                            var artistItem = new Entry() { Id = item.Item_artist_pid, Value = item.Artist, IsDirty = false };
                            _artists.Add(artistItem);
                        }
                    }

                    // Next id is one past the largest id taken from the tracks; with ids 3, 7 and
                    // 5 it becomes 8, and an empty list gives 1.
                    var maxArtistId = _artists.Count > 0 ? _artists.Max(a => a.Id) : 0;
                    _nextArtistId = maxArtistId + 1;

                }
                if (_albumArtists.Count == 0)
                {
                    foreach (var item in listTracks)
                    {
                        // The album artist list is keyed on each track's Artist text, with the
                        // track's album artist pid and artwork cache id.
                        var albunmArtistInfo = _albumArtists.Find(a => a.Value == item.Artist);
                        if (albunmArtistInfo == null)
                        {
                            var albunmArtistItem = new Entry() { Id = item.Album_artist_pid, Value = item.Artist, IsDirty = false, ArtworkCacheId = item.Artworkcacheid };
                            _albumArtists.Add(albunmArtistItem);
                        }
                    }


                    var maxAlbumArtistId = _albumArtists.Count > 0 ? _albumArtists.Max(a => a.Id) : 0;
                    _nextAlbumArtistId = maxAlbumArtistId + 1;

                }
                if (_albums.Count == 0)
                {
                    foreach (var item in listTracks)
                    {
                        var albumInfo = _albums.Find(a => a.Value == item.Album);
                        if (albumInfo == null)
                        {
                            // Albums are matched by title only, and each new entry takes the first
                            // track's item artist pid as its ArtistId.
                            var albumItem = new AlbumEntry() { Id = item.Album_pid, ArtistId = item.Item_artist_pid, Value = item.Album, IsDirty = false, ArtworkCacheId = item.Artworkcacheid };
                            _albums.Add(albumItem);
                        }
                    }

                    var maxAlbumId = _albums.Count > 0 ? _albums.Max(a => a.Id) : 0;
                    _nextAlbumId = maxAlbumId + 1;

                }
                // The artwork counter is only derived from tracks when the table reads left it at
                // 0, so a value from artwork tables or a caller wins.
                if (_nextArtworkCacheId == 0)
                {
                    if (listTracks == null || listTracks.Count == 0)
                    {
                        _nextArtworkCacheId = 0;
                    }
                    else
                    {
                        // Takes the largest Artworkcacheid of the clean tracks, so the next
                        // increment yields an id above every existing one.
                        _nextArtworkCacheId = listTracks.Max(t => t.Artworkcacheid);
                    }
                }
            }
        }

        /// <summary>
        /// 判断数据表格是否存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns>true,存在，false,不存在</returns>
        private bool CheckTableExist(string tableName)
        {
            bool bFlag = false;
            // LIKE with a parameter keeps the name out of the SQL text; the pattern matches any
            // table name that contains the given text.
            StringBuilder sqlSB = new StringBuilder("SELECT tbl_name FROM sqlite_master WHERE type='table' and tbl_name like @tableName");


            using (SQLiteCommand select = new SQLiteCommand(sqlSB.ToString(), _libraryConnection))
            {
                // Wraps the name in % so that, for example, "album" also matches a table named
                // album_artist; ExecuteScalar returns null only when no table matches at all.
                select.Parameters.AddWithValue("@tableName", "%" + tableName + "%");

                if (select.ExecuteScalar() != null)
                {
                    bFlag = true;
                }


            }


            LogMessager.WriteInfo(string.Format("Check {0} Table Exist:{1}", tableName, bFlag));
            return bFlag;
        }


        /// <summary>
        /// 关闭数据库
        /// </summary>
        public void CloseDB()
        {
            LogMessager.WriteInfo("Closing sqlite databases...");

            if (_libraryConnection != null)
            {
                _libraryConnection.Close();
                _libraryConnection.Dispose();
            }
        }


        /// <summary>
        /// Copies one device file to a local path, returning true only when the source exists and
        /// the copy completed.
        /// </summary>
        private bool CopyFileToComputer(string sourcePath, string targetPath)
        {


            bool result = false;
            if (_iPod.FileSystem.FileExists(sourcePath))
            {
                try
                {
                    // Removes any existing local file first, so a stale copy is never mistaken for
                    // the fresh one.
                    if (File.Exists(targetPath))
                        File.Delete(targetPath);
                    _iPod.FileSystem.CopyFileFromDevice(sourcePath, targetPath);
                    result = true;
                }
                catch (Exception err)
                {
                    result = false;
                    LogMessager.WriteInfo("copy file to pc exception:" + err.ToString());
                }
            }
            else
            {
                result = false;
                LogMessager.WriteInfo("File not exist:" + sourcePath);
            }
            return result;
        }

        /// <summary>
        /// Reads the artist, album and album artist pids of each session-deleted track from the
        /// item table and stores them on the Track, so later steps can find the related rows; needs
        /// an open connection.
        /// </summary>
        internal void GenerateDeleteTracksInfo()
        {
            LogMessager.WriteInfo("Removing tracks from sqlite databases...");
            if (_iPod.Session.DeletedTracks != null && _iPod.Session.DeletedTracks.Count > 0)
            {
                foreach (var item in _iPod.Session.DeletedTracks)
                {
                    // Looks up by the track's DBId as item_pid; a track with no item row is left
                    // with whatever pids it already had.
                    using (SQLiteCommand GetAlbumPid = new SQLiteCommand("select item_artist_pid,album_pid,album_artist_pid from item where item_pid = @pid", _libraryConnection))
                    {
                        GetAlbumPid.Parameters.AddWithValue("@pid", item.DBId);
                        using (SQLiteDataReader reader = GetAlbumPid.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                item.Item_artist_pid = reader.GetInt64(0);
                                // Null album or album artist columns are logged and leave the
                                // track's existing value untouched, while item_artist_pid is read
                                // unconditionally.
                                if (!reader.IsDBNull(1))
                                {
                                    item.Album_pid = reader.GetInt64(1);
                                }
                                else
                                {
                                    LogMessager.WriteInfo("album_pid is null");
                                }
                                if (!reader.IsDBNull(2))
                                {
                                    item.Album_artist_pid = reader.GetInt64(2);
                                }
                                else
                                {
                                    LogMessager.WriteInfo("album_artist_pid is null");
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns the id of the album artist whose name matches ignoring case, creating a dirty
        /// entry with the next counter value when none exists, e.g. with the counter at 12 a new
        /// name gets 12 and the counter moves to 13.
        /// </summary>
        protected long GetAlbumArtistId(Track track, string artist)
        {
            Entry artistItem = _albumArtists.Find(a => a.Value.Equals(artist, StringComparison.InvariantCultureIgnoreCase));

            if (artistItem == null)
            {
                long num = _nextAlbumArtistId++;
                artistItem = new Entry { Value = artist, Id = num, IsDirty = true };
                _albumArtists.Add(artistItem);
            }


            // Gives the entry an artwork cache id only once, the first time a track with artwork
            // reaches it; the id is one past the counter, and the counter itself is not advanced
            // here.
            if (track.ArtworkPath != null && artistItem.ArtworkCacheId == 0)
            {

                artistItem.ArtworkCacheId = _nextArtworkCacheId + 1;
                artistItem.ArtworkPid = track.DBId;

            }

            return artistItem.Id;
        }

        /// <summary>
        /// Finds an album by title (ignoring case) and owning artist id, so the same title under
        /// two artists yields two albums; a miss creates a dirty entry from the album counter.
        /// </summary>
        protected long GetAlbumId(Track track, long artistId)
        {
            Predicate<Entry> procedure = null;
            AlbumEntry albumItem = _albums.Find(a => a.Value.Equals(track.Album, StringComparison.InvariantCultureIgnoreCase) && a.ArtistId == artistId);
            if (albumItem == null)
            {
                long num = _nextAlbumId++;
                albumItem = new AlbumEntry { Id = num, ArtistId = artistId, Value = track.Album, IsDirty = true };
                if (procedure == null)
                {
                    procedure = g => g.Id.Equals(artistId);
                }
                // A new album borrows the artwork cache id of the artist entry in _artists whose
                // Id equals artistId, with the current track as its artwork owner; if none matches
                // the album keeps 0.
                Entry bEntry = _artists.Find(procedure);
                if (bEntry != null)
                {
                    albumItem.ArtworkCacheId = bEntry.ArtworkCacheId;
                    albumItem.ArtworkPid = track.DBId;
                }

                _albums.Add(albumItem);
            }

            return albumItem.Id;
        }

        /// <summary>
        /// Returns the artist id for a name matched ignoring case, so "abc" and "ABC" share one id;
        /// an unknown name takes the next counter value and is marked dirty for insertion.
        /// </summary>
        protected long GetArtistId(string artist)
        {
            Entry item = _artists.Find(a => a.Value.Equals(artist, StringComparison.InvariantCultureIgnoreCase));
            if (item == null)
            {
                long num = _nextArtistId++;
                item = new Entry { Value = artist, Id = num, IsDirty = true };
                _artists.Add(item);
            }
            return item.Id;
        }
        /// <summary>
        /// 从要添加歌曲的list中读取信息
        /// </summary>
        public void GetInfoFromDirtyTracks()
        {
            // Order matters here: the tables are reloaded, empty lists are filled from device
            // tracks, and only then are ids assigned, because every lookup below searches those
            // lists.
            LogMessager.WriteInfo("Updating tracks in sqlite databases...");
            try
            {
                // Read failures are only logged; processing continues with whatever the read
                // managed to load, and CheckSongBaseInfo makes up for lists left empty.
                ReadSqliteTables();
            }

            catch (SQLiteException er)
            {
                LogMessager.WriteInfo("lookupTables sqlite exception" + er.ToString());
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("Read Device DataBase Exception:" + ex.Message);
            }

            CheckSongBaseInfo();

            // Tracks are handled in list order, so earlier tracks claim new artist, album and
            // artwork ids before later ones with the same names reuse them.
            if (_dirtyTracks != null && _dirtyTracks.Count > 0)
            {
                List<Track>.Enumerator trackEnumer = _dirtyTracks.GetEnumerator();
                while (trackEnumer.MoveNext())
                {
                    Track t = trackEnumer.Current;
                    t.Item_artist_pid = GetArtistId(t.Artist);
                    t.Album_artist_pid = GetAlbumArtistId(t, t.Artist);
                    // The album is looked up under the album artist id, not the item artist id, so
                    // the album artist must be resolved first.
                    t.Album_pid = GetAlbumId(t, t.Album_artist_pid);
                    bool bSetArtworkCacheId = false;
                    // Only tracks with a local or device artwork path get an artwork cache id;
                    // others keep whatever value they had.
                    if (!string.IsNullOrEmpty(t.ArtworkPath) || !string.IsNullOrEmpty(t.DeviceArtworkPath))
                    {
                        bSetArtworkCacheId = true;
                    }
                    if (bSetArtworkCacheId)
                    {

                        //判断歌曲的专辑是否与已经存在的相同，如果一样，则用原有的ArtworkCacheID

                        AlbumEntry albumEntry = _albums.Find(a => a.Id.Equals(t.Album_pid));
                        // Reuse needs an album with a nonzero cache id whose representative track
                        // is still on the device; otherwise the counter is incremented and the new
                        // value used, e.g. 40 becomes 41 and the track gets 41.
                        if (albumEntry != null && albumEntry.ArtworkCacheId != 0)
                        {
                            try
                            {
                                // RepresentativePid is 0 for albums created in this pass, so such
                                // albums normally fall through to a fresh id unless a device track
                                // has DBId 0.
                                var bFindTrack = _iPod.Tracks.Find(p => p.DBId.Equals(albumEntry.RepresentativePid));
                                if (bFindTrack != null)
                                {
                                    t.Artworkcacheid = albumEntry.ArtworkCacheId;

                                }
                                else
                                {
                                    _nextArtworkCacheId++;
                                    t.Artworkcacheid = _nextArtworkCacheId;
                                }

                            }
                            catch
                            {
                                _nextArtworkCacheId++;
                                t.Artworkcacheid = _nextArtworkCacheId;
                            }
                        }
                        else
                        {
                            _nextArtworkCacheId++;
                            t.Artworkcacheid = _nextArtworkCacheId;
                        }

                    }
                }
            }
            else
            {
                LogMessager.WriteInfo("update track id is error. dirtyTracks is Null.");
            }
        }

        /// <summary>
        /// Returns the id for a location kind, adding unseen kinds with the next counter value;
        /// with kinds at ids 1 and 2 and the counter at 3, a new kind gets 3 and the counter
        /// becomes 4.
        /// </summary>
        private long GetKindId(string kind)
        {
            if (!_locationKinds.ContainsKey(kind))
            {
                _locationKinds.Add(kind, _nextKindId);
                _nextKindId++;
            }
            return _locationKinds[kind];
        }

        /// <summary>
        /// 获取数据库中最大的trackPID。
        /// </summary>
        /// <returns></returns>
        public long GetMaxTrackDBID()
        {
            // Returns the largest item_pid, 0 when the query reads no row, and -1 when the query
            // or the read fails, including when item is empty and Max returns null.
            long count = 0;
            try
            {
                using (SQLiteCommand maxID = new SQLiteCommand("select Max(item_pid) from item", _libraryConnection))
                {

                    using (SQLiteDataReader reader = maxID.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            count = (Int64)(reader.GetInt64(0));

                        }
                    }
                }
            }
            catch (Exception)
            {
                count = -1;
                LogMessager.WriteInfo("get max trackDBID fail");
            }
            finally
            {
                // The connection is closed in every case, so callers must reopen with OpenDataBase
                // before further queries.
                CloseDB();
            }
            return count;
        }

        /// <summary>
        /// Opens its own connection, counts container rows with the playlist's id and closes again,
        /// so it replaces whatever connection was open before.
        /// </summary>
        internal bool IsExistPlaylist(Playlist pl)
        {
            OpenDataBase();
            long count = 0;
            using (SQLiteCommand selectplaylist = new SQLiteCommand("select count(*) from container where container_pid = @pid", _libraryConnection))
            {
                selectplaylist.Parameters.AddWithValue("@pid", pl.Id);
                // count(*) always yields one row, so the cast to long receives a value even when
                // no row matches.
                count = (long)selectplaylist.ExecuteScalar();
            }
            _libraryConnection.Close();


            if (count > 0)
            {
                return true;
            }
            else
            {
                LogMessager.WriteInfo("container is a empty table");
                return false;
            }
        }

        /// <summary>
        /// 打开数据库
        /// </summary>
        /// <returns></returns>
        public bool OpenDataBase()
        {
            // Replaces the current connection with a new one to TargetDB and returns false on any
            // failure, so callers should check the result before querying.
            try
            {
                // An empty path is only logged; the open is still attempted and its failure is
                // what produces the false result.
                if (string.IsNullOrEmpty(TargetDB))
                {
                    LogMessager.WriteInfo("SqliteTable_5 Get DataBase Is Error.");
                }

                _libraryConnection = new SQLiteConnection("Data Source=" + TargetDB + ";Version=3;");
                _libraryConnection.Open();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Stores db_pid from the first db_info row; needs an open connection, and a missing table
        /// throws to the caller.
        /// </summary>
        public void ReadDataBasePID()
        {

            using (SQLiteCommand selectDbPid = new SQLiteCommand("select db_pid from db_info", _libraryConnection))
            {
                using (SQLiteDataReader reader = selectDbPid.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        _dbPid = (Int64)reader["db_pid"];

                    }
                    else
                    {
                        // With an empty db_info table a fixed fallback id is used instead of
                        // leaving the field at 0.
                        _dbPid = -9169427743689195151;
                    }
                }
            }
        }
        /// <summary>
        /// 从sqlie表格中读取数据
        /// </summary>
        private void ReadSqliteTables()
        {
            // Fresh lists are created before any query, so a failing read still leaves empty,
            // non-null lists for CheckSongBaseInfo to fill.
            _albums = new List<AlbumEntry>();
            _artists = new List<Entry>();
            _albumArtists = new List<Entry>();
            // The device version is judged by its major number, so "10.x" counts as high; an
            // unreadable major number gives 0, which counts as low.
            bool bIos8hadHighVersion = CheckIosIsHighVersion();
            // Runs outside the per-table try blocks, so its failure aborts the whole read and is
            // caught by GetInfoFromDirtyTracks.
            ReadDataBasePID();

            LogMessager.WriteInfo("Getting item_artist");
            // Each table is read only if it exists and inside its own try, so one missing or
            // failing table does not stop the others.
            if (CheckTableExist("item_artist"))
            {
                try
                {
                    using (SQLiteCommand getArtist = new SQLiteCommand("select item_artist_pid, item_artist from item_artist order by item_artist_pid", _libraryConnection))
                    {
                        using (SQLiteDataReader artistReader = getArtist.ExecuteReader())
                        {
                            while (artistReader.Read())
                            {
                                long artistPid = artistReader.GetInt64(0);
                                if (!artistReader.IsDBNull(1))
                                {
                                    Entry artistItem = new Entry();
                                    artistItem.Id = artistPid;
                                    artistItem.Value = artistReader.GetString(1);
                                    artistItem.IsDirty = false;
                                    _artists.Add(artistItem);
                                }
                                // Rows come in ascending pid order, so the counter ends one past
                                // the largest pid, e.g. pids 1, 2 and 5 give 6; rows with a null
                                // name still move it.
                                _nextArtistId = artistPid + 1;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogMessager.WriteInfo("Query artist table exception." + ex.Message);
                }
            }
            LogMessager.WriteInfo("Getting album_artist");
            if (CheckTableExist("album_artist"))
            {
                string albumArtistQuery = "";
                // High-version libraries have no artwork_cache_id column in album_artist, so the
                // query and the column index differ.
                if (bIos8hadHighVersion)
                {
                    albumArtistQuery = "select album_artist_pid, album_artist from album_artist order by album_artist_pid";
                }
                else
                {
                    albumArtistQuery = "select album_artist_pid, album_artist,artwork_cache_id from album_artist order by album_artist_pid";
                }
                try
                {
                    using (SQLiteCommand getAlbumArtist = new SQLiteCommand(albumArtistQuery, _libraryConnection))
                    {

                        using (SQLiteDataReader albumArtistReader = getAlbumArtist.ExecuteReader())
                        {
                            while (albumArtistReader.Read())
                            {
                                long artistPid = albumArtistReader.GetInt64(0);
                                long artworkCacheId = 0;
                                // A failed read of the third column falls back to 0 for just that
                                // row, leaving the rest of the read intact.
                                if (!bIos8hadHighVersion)
                                {
                                    try
                                    {
                                        artworkCacheId = albumArtistReader.GetInt64(2);
                                    }
                                    catch
                                    {
                                        artworkCacheId = 0;
                                    }
                                }
                                if (!albumArtistReader.IsDBNull(1))
                                {
                                    Entry artistItem = new Entry();
                                    artistItem.Id = artistPid;
                                    artistItem.Value = albumArtistReader.GetString(1);
                                    artistItem.IsDirty = false;
                                    artistItem.ArtworkCacheId = artworkCacheId;
                                    _albumArtists.Add(artistItem);
                                }
                                // As with artists, the counter follows the last pid read even when
                                // that row's name is null and no entry is kept.
                                _nextAlbumArtistId = artistPid + 1;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogMessager.WriteInfo("Query album_artist exception." + ex.Message);
                }
            }

            LogMessager.WriteInfo("Getting album");
            // Column positions shift between layouts: representative_item_pid is index 4 in the
            // low layout and index 3 in the high one.
            if (CheckTableExist("album"))
            {
                string albumQuery = "";
                if (bIos8hadHighVersion)
                {
                    albumQuery = "select album_pid,album_artist_pid, album,representative_item_pid from album order by album_pid";
                }
                else
                {
                    albumQuery = "select album_pid,album_artist_pid, album,artwork_cache_id,representative_item_pid from album order by album_pid";
                }

                try
                {
                    using (SQLiteCommand getAlbums = new SQLiteCommand(albumQuery, _libraryConnection))
                    {
                        using (SQLiteDataReader albumReader = getAlbums.ExecuteReader())
                        {
                            while (albumReader.Read())
                            {
                                long albumPid = albumReader.GetInt64(0);
                                long artworkCacheId = 0;
                                long representPid = 0;
                                if (!bIos8hadHighVersion)
                                {
                                    try
                                    {
                                        artworkCacheId = albumReader.GetInt64(3);
                                    }
                                    catch
                                    {
                                        LogMessager.WriteInfo("artworkCacheId not exist");
                                        artworkCacheId = 0;
                                    }
                                    // A null representative_item_pid leaves the pid at 0.
                                    if (!albumReader.IsDBNull(4))
                                        representPid = albumReader.GetInt64(4);
                                }
                                else
                                {

                                    if (!albumReader.IsDBNull(3))
                                        representPid = albumReader.GetInt64(3);
                                }
                                // Albums with a null title are not kept, but their pid still
                                // advances the album counter below.
                                if (!albumReader.IsDBNull(2))
                                {
                                    AlbumEntry albumItem = new AlbumEntry();
                                    albumItem.Id = albumPid;
                                    albumItem.ArtistId = albumReader.GetInt64(1);
                                    albumItem.Value = albumReader.GetString(2);
                                    albumItem.IsDirty = false;
                                    albumItem.ArtworkCacheId = artworkCacheId;
                                    albumItem.RepresentativePid = representPid;
                                    _albums.Add(albumItem);
                                }
                                _nextAlbumId = albumPid + 1;
                            }
                        }
                        LogMessager.WriteInfo("Getting locationkinds");
                    }
                }
                catch (Exception ex)
                {
                    LogMessager.WriteInfo("Query album exception." + ex.Message);
                }
            }
            //location_kind
            if (CheckTableExist("location_kind"))
            {
                try
                {
                    using (SQLiteCommand getLocations = new SQLiteCommand("select location_kind_id, kind from location_kind order by location_kind_id", _libraryConnection))
                    {
                        using (SQLiteDataReader locationsReader = getLocations.ExecuteReader())
                        {
                            while (locationsReader.Read())
                            {
                                long locationID = locationsReader.GetInt64(0);
                                if (!locationsReader.IsDBNull(1))
                                {
                                    // A kind string seen twice makes Add throw, which is caught
                                    // below and ends the location kind read at that row.
                                    _locationKinds.Add(locationsReader.GetString(1), locationID);
                                }
                                _nextKindId = locationID + 1;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogMessager.WriteInfo("Query location_kind exception." + ex.Message);
                }
            }

            LogMessager.WriteInfo("Getting artwork cache id");
            long maxAlbumArtCacheId = 0;
            // Only low-version libraries keep artwork_cache_id in album, so this second source of
            // cache ids is read only there.
            if (!bIos8hadHighVersion && CheckTableExist("album"))
            {
                using (SQLiteCommand getMaxAlbumArt = new SQLiteCommand("Select Max(cast(artwork_cache_id as integer)) as maxid from album", _libraryConnection))
                {
                    try
                    {
                        maxAlbumArtCacheId = System.Convert.ToInt64(getMaxAlbumArt.ExecuteScalar());
                    }
                    catch
                    {
                        maxAlbumArtCacheId = 0;
                        LogMessager.WriteInfo("maxAlbumArtCacheId is null");
                    }
                }
            }
            long maxArtInfoCacheId = 0;
            string maxArtInfoSQL = "";
            string maxArtInfoTable = "";
            if (bIos8hadHighVersion)
            {
                maxArtInfoSQL = "select max(cast(artwork_token as integer)) as id from artwork where artwork_type=1";
                maxArtInfoTable = "artwork";
            }
            else
            {
                // Keeps only Cache_id values that are plain integers: "12" casts to 12 with equal
                // lengths and is kept, while "12a" casts to 12 but has length 3 and is left out.
                maxArtInfoSQL = "Select Max(cast(Cache_id as integer)) as id from artwork_info where length(cast(Cache_id as integer)) = length(trim(Cache_id))";
                maxArtInfoTable = "artwork_info";
            }
            // The counter is only set when the artwork table exists and the query succeeds;
            // otherwise it keeps its earlier value, which CheckSongBaseInfo may then fill when it
            // is 0.
            if (CheckTableExist(maxArtInfoTable))
            {


                try
                {
                    using (SQLiteCommand getMaxArtInfo = new SQLiteCommand(maxArtInfoSQL, _libraryConnection))
                    {
                        using (SQLiteDataReader maxArtInfoReader = getMaxArtInfo.ExecuteReader())
                        {
                            if (maxArtInfoReader.Read())
                            {
                                maxArtInfoCacheId = maxArtInfoReader["id"] == System.DBNull.Value ? 0 : System.Convert.ToInt64(maxArtInfoReader["id"]);
                            }
                        }
                    }
                    // Takes the larger of the two maxima, e.g. 30 from album and 45 from the
                    // artwork table gives 45, so new ids start above both sources.
                    _nextArtworkCacheId = maxArtInfoCacheId < maxAlbumArtCacheId ? maxAlbumArtCacheId : maxArtInfoCacheId;
                }
                catch (Exception ex)
                {
                    maxArtInfoCacheId = 0;
                    LogMessager.WriteInfo("Query artwork_info exception." + ex.Message);
                }
            }
        }

        /// <summary>
        /// 清空所有内存
        /// </summary>
        public void ReleaseSqliteData()
        {
            // Empties the lists and the kind map but leaves every next-id counter, the artwork
            // counter and the connection as they were.
            if (Albums != null)
            {
                Albums.Clear();
            }
            if (AlbumArtists != null)
            {
                AlbumArtists.Clear();
            }
            if (Artists != null)
            {
                Artists.Clear();
            }
            if (DirtyTracks != null)
            {
                DirtyTracks.Clear();
            }
            if (DeletedTracks != null)
            {
                DeletedTracks.Clear();
            }
            if (_locationKinds != null)
            {
                _locationKinds.Clear();
            }
        }

        #endregion
    }
}
