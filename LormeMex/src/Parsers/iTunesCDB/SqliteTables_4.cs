using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Track = LormeMex.Parsers.iTunesDB.Track;
namespace LormeMex.Parsers.iTunesCDB
{
    internal class SqliteTables_4 : SqliteTables_Above3
    {
        protected List<Entry> _albumArtists;

        protected List<Entry> _composers;

        protected long _nextAlbumArtistId;

        protected long _nextComposerId;

        public SqliteTables_4(IPod iPod)
            : base(iPod)
        {
            _nextComposerId = 1L;
        }

        protected override byte[] CalculateHashForCBK(byte[] finalSha1Hash)
        {
            byte[] result;
            if (_iPod.DeviceInfo.NeedHashABChkSum)
            {
                result = DatabaseHash.HashAB.CalcuateHash(finalSha1Hash, _iPod.DeviceInfo.SerialNumberForHashing);
                return result;
            }
            result = base.CalculateHashForCBK(finalSha1Hash);
            return result;
        }

        public override void Cleanup()
        {
            string cmdText = "delete from album where pid not in (select album_pid from item )";
            SQLiteCommand sQLiteCommand = new SQLiteCommand(cmdText, _libraryConnection);
            sQLiteCommand.ExecuteNonQuery();
            sQLiteCommand.Dispose();
            cmdText = "delete from item_artist where pid not in (select artist_pid from item )";
            sQLiteCommand = new SQLiteCommand(cmdText, _libraryConnection);
            sQLiteCommand.ExecuteNonQuery();
            sQLiteCommand.Dispose();
            cmdText = "delete from album_artist where pid not in (select artist_pid from album )";
            sQLiteCommand = new SQLiteCommand(cmdText, _libraryConnection);
            sQLiteCommand.ExecuteNonQuery();
            sQLiteCommand.Dispose();
            VelraLixTools.SysLog.LogMessager.WriteInfo("Delete Data From Sort_Map");
            cmdText = "delete from sort_map";
            sQLiteCommand = new SQLiteCommand(cmdText, _libraryConnection);
            sQLiteCommand.ExecuteNonQuery();
            sQLiteCommand.Dispose();
        }

        public override void FillTrackParameters(SQLiteCommand cmd, Track track)
        {
            base.FillTrackParameters(cmd, track);
            cmd.Parameters["@composer_pid"].Value = GetComposerId(track.Composer);
            cmd.Parameters["@composer"].Value = track.Composer;
        }

        protected override long GetAlbumArtistId(string artist, Track track)
        {
            Entry entry = _albumArtists.Find((Entry a) => a.Value.Equals(artist, StringComparison.InvariantCultureIgnoreCase));
            long result;
            if (entry == null)
            {
                SQLiteCommand sQLiteCommand = new SQLiteCommand("insert into album_artist (pid, kind, name, sort_name, artwork_status, artwork_album_pid) values(@pid, @kind, @name, @sort_name, 0, 0)", _libraryConnection);
                try
                {
                    sQLiteCommand.Parameters.AddWithValue("@pid", _nextAlbumArtistId);
                    sQLiteCommand.Parameters.AddWithValue("@kind", 2);
                    sQLiteCommand.Parameters.AddWithValue("@name", artist);
                    sQLiteCommand.Parameters.AddWithValue("@sort_name", GetSortString(artist));
                    sQLiteCommand.ExecuteNonQuery();
                }
                finally
                {
                    if (sQLiteCommand != null)
                    {
                        sQLiteCommand.Dispose();
                    }
                }
                entry = new Entry
                {
                    Value = artist
                };
                SqliteTables_4 sqliteTables_ = this;
                long num = sqliteTables_._nextAlbumArtistId;
                entry.Id = num;
                sqliteTables_._nextAlbumArtistId = num + 1L;
                _albumArtists.Add(entry);
            }
            result = entry.Id;
            return result;
        }

        protected override long GetAlbumId(Track track, long artistId)
        {
            AlbumEntry albumEntry = _albums.Find((AlbumEntry a) => a.Value.Equals(track.Album, StringComparison.InvariantCultureIgnoreCase) && a.ArtistId == artistId);
            long result;
            if (albumEntry == null)
            {
                SQLiteCommand sQLiteCommand = new SQLiteCommand("insert into album (pid, kind, name, sort_name, artist_pid, artwork_status, artwork_item_pid) values(@pid, @kind, @name, @sort_name, @artist_pid, 0, 0)", _libraryConnection);
                try
                {
                    sQLiteCommand.Parameters.AddWithValue("@pid", _nextAlbumId);
                    sQLiteCommand.Parameters.AddWithValue("@kind", 2);
                    sQLiteCommand.Parameters.AddWithValue("@name", track.Album);
                    sQLiteCommand.Parameters.AddWithValue("@sort_name", GetSortString(track.Album));
                    sQLiteCommand.Parameters.AddWithValue("@artist_pid", artistId);
                    sQLiteCommand.ExecuteNonQuery();
                }
                finally
                {
                    if (sQLiteCommand != null)
                    {
                        sQLiteCommand.Dispose();
                    }
                }
                albumEntry = new AlbumEntry();
                SqliteTables_4 sqliteTables_ = this;
                long num = sqliteTables_._nextAlbumId;
                long id = num;
                sqliteTables_._nextAlbumId = num + 1L;
                albumEntry.Id = id;
                albumEntry.ArtistId = artistId;
                albumEntry.Value = track.Album;
                _albums.Add(albumEntry);
            }
            result = albumEntry.Id;
            return result;
        }

        protected override long GetArtistId(string artist, Track track)
        {
            Entry entry = _artists.Find((Entry a) => a.Value.Equals(artist, StringComparison.InvariantCultureIgnoreCase));
            long result;
            if (entry == null)
            {
                SQLiteCommand sQLiteCommand = new SQLiteCommand("insert into item_artist (pid, name, sort_name, artwork_album_pid) values(@pid, @name, @sort_name, 0)", _libraryConnection);
                try
                {
                    sQLiteCommand.Parameters.AddWithValue("@pid", _nextArtistId);
                    sQLiteCommand.Parameters.AddWithValue("@name", artist);
                    sQLiteCommand.Parameters.AddWithValue("@sort_name", GetSortString(artist));
                    sQLiteCommand.ExecuteNonQuery();
                }
                finally
                {
                    if (sQLiteCommand != null)
                    {
                        sQLiteCommand.Dispose();
                    }
                }
                entry = new Entry
                {
                    Value = artist
                };
                SqliteTables_4 sqliteTables_ = this;
                long num = sqliteTables_._nextArtistId;
                entry.Id = num;
                sqliteTables_._nextArtistId = num + 1L;
                _artists.Add(entry);
            }
            result = entry.Id;
            return result;
        }

        protected long GetComposerId(string composer)
        {
            Entry entry = _composers.Find((Entry a) => a.Value.Equals(composer, StringComparison.InvariantCultureIgnoreCase));
            long result;
            if (entry == null)
            {
                SQLiteCommand sQLiteCommand = new SQLiteCommand("insert into composer (pid , name, sort_name ) values( @pid, @name, @sort_name )", _libraryConnection);
                try
                {
                    sQLiteCommand.Parameters.AddWithValue("@pid", _nextComposerId);
                    sQLiteCommand.Parameters.AddWithValue("@name", composer);
                    sQLiteCommand.Parameters.AddWithValue("@sort_name", composer);
                    sQLiteCommand.ExecuteNonQuery();
                }
                finally
                {
                    if (sQLiteCommand != null)
                    {
                        sQLiteCommand.Dispose();
                    }
                }
                entry = new Entry
                {
                    Value = composer
                };
                SqliteTables_4 sqliteTables_ = this;
                long num = sqliteTables_._nextComposerId;
                entry.Id = num;
                sqliteTables_._nextComposerId = num + 1L;
                _composers.Add(entry);
            }
            result = entry.Id;
            return result;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void ReadLookupTables()
        {
            _baseLocations = new List<Entry>();
            _genres = new List<Entry>();
            _albums = new List<AlbumEntry>();
            _artists = new List<Entry>();
            _albumArtists = new List<Entry>();
            _composers = new List<Entry>();
            VelraLixTools.SysLog.LogMessager.WriteInfo("Getting baselocations");
            using (SQLiteCommand sQLiteCommand = new SQLiteCommand("select id, path from base_location order by id", _locationsConnection))
            {
                using (SQLiteDataReader sQLiteDataReader = sQLiteCommand.ExecuteReader())
                {
                    while (sQLiteDataReader.Read())
                    {
                        int id = sQLiteDataReader.GetInt32(0);
                        if (!sQLiteDataReader.IsDBNull(1))
                        {
                            string path = sQLiteDataReader.GetString(1);
                            Entry item = new Entry
                            {
                                Id = id,
                                Value = path
                            };
                            _baseLocations.Add(item);
                            _nextBaseLocationId = id + 1;
                        }
                    }
                }
            }
            VelraLixTools.SysLog.LogMessager.WriteInfo("Getting genres");
            using (SQLiteCommand sQLiteCommand2 = new SQLiteCommand("select id, genre from genre_map order by id", _libraryConnection))
            {
                using (SQLiteDataReader sQLiteDataReader2 = sQLiteCommand2.ExecuteReader())
                {
                    while (sQLiteDataReader2.Read())
                    {
                        int id = sQLiteDataReader2.GetInt32(0);
                        if (!sQLiteDataReader2.IsDBNull(1))
                        {
                            Entry item2 = new Entry
                            {
                                Id = id,
                                Value = sQLiteDataReader2.GetString(1)
                            };
                            _genres.Add(item2);
                        }
                        _nextGenreId = id + 1;
                    }
                }
            }
            VelraLixTools.SysLog.LogMessager.WriteInfo("Getting item_artist");
            using (SQLiteCommand sQLiteCommand3 = new SQLiteCommand("select pid, name from item_artist order by pid", _libraryConnection))
            {
                using (SQLiteDataReader sQLiteDataReader3 = sQLiteCommand3.ExecuteReader())
                {
                    while (sQLiteDataReader3.Read())
                    {
                        long pid = sQLiteDataReader3.GetInt64(0);
                        if (!sQLiteDataReader3.IsDBNull(1))
                        {
                            Entry item3 = new Entry
                            {
                                Id = pid,
                                Value = sQLiteDataReader3.GetString(1)
                            };
                            _artists.Add(item3);
                        }
                        _nextArtistId = pid + 1L;
                    }
                }
            }
            VelraLixTools.SysLog.LogMessager.WriteInfo("Getting album_artist");
            using (SQLiteCommand sQLiteCommand4 = new SQLiteCommand("select pid, name from album_artist order by pid", _libraryConnection))
            {
                using (SQLiteDataReader sQLiteDataReader4 = sQLiteCommand4.ExecuteReader())
                {
                    while (sQLiteDataReader4.Read())
                    {
                        long pid = sQLiteDataReader4.GetInt64(0);
                        if (!sQLiteDataReader4.IsDBNull(1))
                        {
                            Entry item4 = new Entry
                            {
                                Id = pid,
                                Value = sQLiteDataReader4.GetString(1)
                            };
                            _albumArtists.Add(item4);
                        }
                        _nextAlbumArtistId = pid + 1L;
                    }
                }
            }
            VelraLixTools.SysLog.LogMessager.WriteInfo("Getting album");
            using (SQLiteCommand sQLiteCommand5 = new SQLiteCommand("select pid, ifnull(artist_pid,0), name from album order by pid", _libraryConnection))
            {
                using (SQLiteDataReader sQLiteDataReader5 = sQLiteCommand5.ExecuteReader())
                {
                    while (sQLiteDataReader5.Read())
                    {
                        long pid = sQLiteDataReader5.GetInt64(0);
                        if (!sQLiteDataReader5.IsDBNull(2))
                        {
                            AlbumEntry item5 = new AlbumEntry
                            {
                                Id = pid,
                                ArtistId = sQLiteDataReader5.GetInt64(1),
                                Value = sQLiteDataReader5.GetString(2)
                            };
                            _albums.Add(item5);
                        }
                        _nextAlbumId = pid + 1L;
                    }
                }
            }
            VelraLixTools.SysLog.LogMessager.WriteInfo("Getting composer");
            using (SQLiteCommand sQLiteCommand6 = new SQLiteCommand("select pid,name from composer", _libraryConnection))
            {
                using (SQLiteDataReader sQLiteDataReader6 = sQLiteCommand6.ExecuteReader())
                {
                    while (sQLiteDataReader6.Read())
                    {
                        long pid = sQLiteDataReader6.GetInt64(0);
                        if (!sQLiteDataReader6.IsDBNull(1))
                        {
                            Entry item6 = new Entry
                            {
                                Id = pid,
                                Value = sQLiteDataReader6.GetString(1)
                            };
                            _composers.Add(item6);
                        }
                        _nextComposerId = pid + 1L;
                    }
                }
            }
            VelraLixTools.SysLog.LogMessager.WriteInfo("Getting locationkinds");
            using (SQLiteCommand sQLiteCommand7 = new SQLiteCommand("select id, kind from location_kind_map order by id", _libraryConnection))
            {
                using (SQLiteDataReader sQLiteDataReader7 = sQLiteCommand7.ExecuteReader())
                {
                    while (sQLiteDataReader7.Read())
                    {
                        int id = sQLiteDataReader7.GetInt32(0);
                        if (!sQLiteDataReader7.IsDBNull(1))
                        {
                            _locationKinds.Add(sQLiteDataReader7.GetString(1), id);
                        }
                        _nextKindId = id + 1;
                    }
                }
            }
        }
    }
}
