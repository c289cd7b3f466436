/*
 * Keeps an iPod's SQLite music library in step with the tracks being written, for a layout that
 * has a track_artist table for per-track artists beside the artist table used for album artists.
 * ReadLookupTables loads the genre, artist, album, location kind, base location and track artist
 * rows into in-memory lists and moves each next-id counter past the ids it reads. The Get*Id
 * methods then find a value in those lists or insert a new row under the counter's value and
 * append a matching entry, so lists and tables stay paired. ReadLookupTables must therefore run
 * before any lookup. Cleanup runs after tracks are written: it drops rows no item refers to,
 * recomputes the has_songs and has_music flags, and renumbers the sort-order columns.
 */
using LormeMex.Parsers.iTunesDB;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace LormeMex.Parsers.iTunesCDB
{
    /// <summary>
    /// Overrides the lookup, cleanup and track command members of SqliteTables_Above3 so that album
    /// artists go to the artist table and per-track artists go to track_artist.
    /// </summary>
    class SqliteTables_Nano6G: SqliteTables_Above3
    {

        /// <summary>
        /// Next pid for a new track_artist row. ReadLookupTables sets it to one past the last
        /// track_artist row with a non-null name, and GetArtistId increments it after each insert.
        /// </summary>
        private long _nextTrackArtistId = 1;
        /// <summary>
        /// In-memory copy of track_artist rows, searched by GetArtistId. It has no initializer and
        /// is created only in ReadLookupTables, so GetArtistId fails on null until that method has
        /// run.
        /// </summary>
        protected List<Entry> _trackArtists;

        public SqliteTables_Nano6G(IPod iPod): base(iPod)
		{
		}
        public override void Cleanup()
        {
            // Deletes albums that no item points at, except the unknown album, then sets has_songs
            // to 0 or 1; for example, 3 matching items gives min(1, 3) = 1 and none gives 0.
            String query = "delete from album where pid not in (select album_pid from item) and is_unknown=0;" +
                "update album set has_songs = min(1, (select count(*) from item where album_pid = album.pid))";

            SQLiteCommand command = new SQLiteCommand(query, _libraryConnection);

            command.ExecuteNonQuery();
            command.Dispose();

            // Same pruning and flag refresh for album artists, keyed on item.artist_pid, which is
            // filled from the album-artist id by the insert and update commands below.
            query = "delete from artist where pid not in (select artist_pid from item) and is_unknown=0; " +
                "update artist set has_songs = min(1, (select count(*) from item where artist_pid = artist.pid))";

            command = new SQLiteCommand(query, _libraryConnection);

            command.ExecuteNonQuery();
            command.Dispose();

            // Same again for per-track artists, keyed on item.track_artist_pid; the unknown row
            // survives even when no item uses it.
            query = "delete from track_artist where pid not in (select track_artist_pid from item) and is_unknown=0;" +
                "update track_artist set has_songs = min(1, (select count(*) from item where track_artist_pid = track_artist.pid))";

            command = new SQLiteCommand(query, _libraryConnection);

            command.ExecuteNonQuery();
            command.Dispose();

            // Genres are never deleted here; only has_music is recomputed as 0 or 1 from the item
            // count per genre id.
            query = "update genre_map set has_music = min(1, (select count(*) from item where genre_id = genre_map.id))";

            command = new SQLiteCommand(query, _libraryConnection);

            command.ExecuteNonQuery();
            command.Dispose();

            // Reindexing runs last so that rows deleted above are not numbered. Artist,
            // track_artist and genre_map skip unknown rows, which keeps the fixed order value they
            // got at insert; album and item are renumbered in full.
            ReindexTable("artist", "pid", "UPPER(coalesce(sort_name, name))", "name_order", "where is_unknown=0");
            ReindexTable("track_artist", "pid", "UPPER(coalesce(sort_name, name))", "name_order", "where is_unknown=0");
            ReindexTable("album", "pid", "UPPER(coalesce(sort_name, name))", "sort_order", "");
            ReindexTable("item", "pid", "UPPER(coalesce(sort_title, title))", "title_order", "");
            ReindexTable("genre_map", "id", "UPPER(genre)", "genre_order", "where is_unknown=0");
        }

        /// <summary>
        /// Runs the base class's playlist creation first, then adds a container_ui row for the same
        /// pid with fixed play and shuffle settings, in the dynamic database rather than the
        /// library.
        /// </summary>
        protected override void CreatePlaylist(Playlist pl)
        {
            base.CreatePlaylist(pl);

            SQLiteCommand command = new SQLiteCommand("insert into container_ui (container_pid, play_order, is_reversed, album_field_order, repeat_mode, shuffle_items, has_been_shuffled) values (@pid, 1, 0, 1, 0, 0, 0)", _dynamicConnection);
            try
            {
                command.Parameters.AddWithValue("@pid", pl.Id);
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }

            // Marks the dynamic database as changed, and only after the insert has succeeded; if
            // ExecuteNonQuery throws, the flag stays as it was.
            _updatedDynamicDb = true;
        }

        /// <summary>
        /// Returns the artist-table pid used as the album artist. An empty or null name maps to one
        /// shared unknown artist; any other name is matched case-insensitively, so "ABBA" and
        /// "abba" share the row first created with its first spelling.
        /// </summary>
        protected override long GetAlbumArtistId(String artist, Track track)
        {
            if (String.IsNullOrEmpty(artist))
            {
                Entry newArtist;

                // Find the unknown artist in our collection
                newArtist = _artists.Find(delegate(Entry a) { return a.IsUnknown; });

                // If not found create one
                if (newArtist == null)
                {
                    // The unknown artist is written with both name and sort_name set and
                    // is_unknown = 1, so Cleanup never deletes it and the reindex pass leaves its
                    // name_order alone.
                    using (SQLiteCommand command2 = new SQLiteCommand("insert into artist (pid, kind, name,sort_name,name_order,has_songs,is_unknown,has_music_videos) "
                        + "values (@pid, @kind, @name,@sort_name,4294967295,1,1,@has_music_videos)", _libraryConnection))
                    {
                        command2.Parameters.AddWithValue("@pid", _nextArtistId);
                        command2.Parameters.AddWithValue("@kind", 2);
                        command2.Parameters.AddWithValue("@name", "Unknown Artist");
                        command2.Parameters.AddWithValue("@sort_name", "Unknown Artist");

                        // has_music_videos reflects only the track that triggers the insert; later
                        // tracks update it only through the branch below.
                        if (track.MediaType.Equals(LormeMex.Parsers.iTunesDB.MediaType.MusicVideo))
                        {
                            command2.Parameters.AddWithValue("@has_music_videos", true);
                        }
                        else
                        {
                            command2.Parameters.AddWithValue("@has_music_videos", false);
                        }

                        command2.ExecuteNonQuery();
                    }

                    // The pid is read before the counter advances, so the entry and the row share
                    // one id, and a failed insert leaves both the counter and the list unchanged.
                    newArtist = new Entry { Value = "Unknown Artist", Id = _nextArtistId++, IsUnknown = true, HasSongs = true };

                    _artists.Add(newArtist);
                }
                else
                {
                    // An existing unknown artist gains has_music_videos the first time a music
                    // video track maps to it; the in-memory flag is set too, so the update runs at
                    // most once per loaded entry.
                    if (!newArtist.HasMusicVideos && track.MediaType.Equals(LormeMex.Parsers.iTunesDB.MediaType.MusicVideo))
                    {
                        // Update MusicVideos
                        using (SQLiteCommand command2 = new SQLiteCommand("update artist set has_music_videos = 1 where pid = @pid", _libraryConnection))
                        {
                            command2.Parameters.AddWithValue("@pid", newArtist.Id);
                            command2.ExecuteNonQuery();
                        }
                        newArtist.HasMusicVideos = true;
                    }
                    
                }

                return newArtist.Id;
            }
            else
            {
                Entry newArtist;

                // Every list entry has a non-null Value, because ReadLookupTables skips rows with
                // a null name and the inserts below always set one, so Equals cannot be called on
                // null.
                newArtist = _artists.Find(delegate(Entry a) { return a.Value.Equals(artist, StringComparison.InvariantCultureIgnoreCase); });

                if (newArtist == null)
                {
                    // Named artists are inserted without sort_name or is_unknown. An existing
                    // named artist is returned as is, with no has_music_videos update.
                    using (SQLiteCommand command2 = new SQLiteCommand("insert into artist (pid, kind, name,has_songs,has_music_videos) values(@pid, @kind, @name,1,@has_music_videos)", _libraryConnection))
                    {
                        command2.Parameters.AddWithValue("@pid", _nextArtistId);
                        command2.Parameters.AddWithValue("@kind", 2);
                        command2.Parameters.AddWithValue("@name", artist);

                        if (track.MediaType.Equals(LormeMex.Parsers.iTunesDB.MediaType.MusicVideo))
                        {
                            command2.Parameters.AddWithValue("@has_music_videos", true);
                        }
                        else
                        {
                            command2.Parameters.AddWithValue("@has_music_videos", false);
                        }

                        command2.ExecuteNonQuery();
                    }

                    newArtist = new Entry { Value = artist, Id = _nextArtistId++, HasMusicVideos = track.MediaType.Equals(LormeMex.Parsers.iTunesDB.MediaType.MusicVideo) };

                    _artists.Add(newArtist);
                }

                return newArtist.Id; 
            }
        }
        
        /// <summary>
        /// Returns the album pid for a track. A named album is matched on both title
        /// (case-insensitive) and album-artist id, so "Greatest Hits" under two different artists
        /// gives two rows; every track without an album shares one unknown album.
        /// </summary>
        protected override long GetAlbumId(Track track, long artistId)
        {
            // Check to see if we have an album
            if (String.IsNullOrEmpty(track.Album))
            {
                AlbumEntry newAlbum;
                
                // The unknown album is found by its flag alone, so it keeps the artist_pid and
                // artwork_item_pid of whichever track created it, whatever artistId later callers
                // pass.
                newAlbum = _albums.Find(delegate(AlbumEntry a) { return a.IsUnknown; });

                if (newAlbum == null)
                {
                    using (SQLiteCommand command2 = new SQLiteCommand("insert into album (pid, kind, name, sort_name, artist_pid, artwork_status, artwork_item_pid,name_order,is_unknown,has_music_videos, has_songs) " +
                        "values(@pid, @kind, @name, @sort_name, @artist_pid, 0, @artwork_item_pid,@name_order,1,@has_music_videos,1)", _libraryConnection))
                    {
                        command2.Parameters.AddWithValue("@pid", _nextAlbumId);
                        command2.Parameters.AddWithValue("@kind", 2);
                        command2.Parameters.AddWithValue("@name", "Unknown Album");
                        command2.Parameters.AddWithValue("@sort_name", "Unknown Album");
                        command2.Parameters.AddWithValue("@artist_pid", artistId);
                        // The first track that creates an album becomes its artwork item, and
                        // artwork_status starts at 0.
                        command2.Parameters.AddWithValue("@artwork_item_pid", track.DBId);

                        if (track.MediaType.Equals(LormeMex.Parsers.iTunesDB.MediaType.MusicVideo))
                        {
                            command2.Parameters.AddWithValue("@has_music_videos", true);
                        }
                        else
                        {
                            command2.Parameters.AddWithValue("@has_music_videos", false);
                        }

                        // The long literal fills name_order for the unknown album only; named
                        // albums leave name_order to the column default.
                        command2.Parameters.AddWithValue("@name_order", 4294967295L);
                        
                        command2.ExecuteNonQuery();
                    }
                    
                    newAlbum = new AlbumEntry();
                    
                    newAlbum.Id = _nextAlbumId++;
                    newAlbum.ArtistId = artistId;
                    newAlbum.Value = "Unknown Album";
                    newAlbum.IsUnknown = true;
                    newAlbum.HasSongs = true;
                    newAlbum.HasMusicVideos = track.MediaType.Equals(LormeMex.Parsers.iTunesDB.MediaType.MusicVideo);

                    _albums.Add(newAlbum);
                }
                else
                {
                    // Mirrors the unknown-artist branch: sets has_music_videos in both the row and
                    // the entry once a music video lands in the unknown album.
                    if (!newAlbum.HasMusicVideos && track.MediaType.Equals(LormeMex.Parsers.iTunesDB.MediaType.MusicVideo))
                    {
                        // Update MusicVideos
                        using (SQLiteCommand command2 = new SQLiteCommand("update album set has_music_videos = 1 where pid = @pid", _libraryConnection))
                        {
                            command2.Parameters.AddWithValue("@pid", newAlbum.Id);
                            command2.ExecuteNonQuery();
                        }
                        newAlbum.HasMusicVideos = true;
                    }
                }

                return newAlbum.Id;
            }
            else
            {
                AlbumEntry newAlbum;

                // ArtistId comes from the album column artist_pid, read as 0 when null, so an
                // album loaded with no artist matches only a caller passing 0.
                newAlbum = _albums.Find(delegate(AlbumEntry a) { return (a.Value.Equals(track.Album, StringComparison.InvariantCultureIgnoreCase) && a.ArtistId == artistId); });

                if (newAlbum == null)
                {
                    using (SQLiteCommand command2 = new SQLiteCommand("insert into album (pid, kind, name, sort_name, artist_pid, artwork_status, artwork_item_pid, has_songs,has_music_videos) "
                        + "values(@pid, @kind, @name, @sort_name, @artist_pid, 0, @artwork_item_pid, 1,@has_music_videos)", _libraryConnection))
                    {
                        command2.Parameters.AddWithValue("@pid", _nextAlbumId);
                        command2.Parameters.AddWithValue("@kind", 2);
                        command2.Parameters.AddWithValue("@name", track.Album);
                        // The sort name comes from GetSortString on the title, while the in-memory
                        // entry keeps the raw title for matching.
                        command2.Parameters.AddWithValue("@sort_name", GetSortString(track.Album));
                        command2.Parameters.AddWithValue("@artist_pid", artistId);
                        command2.Parameters.AddWithValue("@artwork_item_pid", track.DBId);

                        if (track.MediaType.Equals(LormeMex.Parsers.iTunesDB.MediaType.MusicVideo))
                        {
                            command2.Parameters.AddWithValue("@has_music_videos", true);
                        }
                        else
                        {
                            command2.Parameters.AddWithValue("@has_music_videos", false);
                        }

                        command2.ExecuteNonQuery();
                    }
                    
                    // A new named album entry leaves HasSongs and HasMusicVideos at their
                    // defaults, even though the row was written with has_songs = 1.
                    newAlbum = new AlbumEntry { Id = _nextAlbumId++, ArtistId = artistId, Value = track.Album };

                    _albums.Add(newAlbum);
                }

                return newAlbum.Id; 
            }
        }

        /// <summary>
        /// Returns the track_artist pid for the track's own artist. It uses the same find-or-insert
        /// scheme as GetAlbumArtistId but with its own list and counter, and it does no music-video
        /// bookkeeping.
        /// </summary>
        protected override long GetArtistId(String artist, Track track)
        {
            if (String.IsNullOrEmpty(artist))
            {
                Entry newArtist;

                // Find the unknown artist in our collection
                newArtist = _trackArtists.Find(delegate(Entry a) { return a.IsUnknown; });

                // If not found create one
                if (newArtist == null)
                {
                    // The unknown track artist gets is_unknown = 1 and a fixed name_order, which
                    // Cleanup's delete and reindex both skip.
                    using (SQLiteCommand command2 = new SQLiteCommand("insert into track_artist (pid, name, sort_name, has_songs, has_non_compilation_tracks,name_order,is_unknown) values(@pid, @name, @sort_name, 1, 1, 4294967295, 1)", _libraryConnection))
                    {
                        command2.Parameters.AddWithValue("@pid", _nextTrackArtistId);
                        command2.Parameters.AddWithValue("@name", "Unknown Artist");
                        command2.Parameters.AddWithValue("@sort_name", "Unknown Artist");
                        command2.ExecuteNonQuery();
                    }

                    newArtist = new Entry();

                    newArtist.Id = _nextTrackArtistId++;
                    newArtist.Value = "Unknown Artist";
                    newArtist.HasSongs = true;
                    newArtist.IsUnknown = true;

                    _trackArtists.Add(newArtist);
                }

                return newArtist.Id;
            }
            else
            {
                Entry newArtist;

                // Matching is case-insensitive, so differently cased spellings map to a single
                // track_artist row.
                newArtist = _trackArtists.Find(delegate(Entry a) { return a.Value.Equals(artist, StringComparison.InvariantCultureIgnoreCase); });

                if (newArtist == null)
                {
                    using (SQLiteCommand command2 = new SQLiteCommand("insert into track_artist (pid, name, sort_name, has_songs, has_non_compilation_tracks) values(@pid, @name, @sort_name, 1, 1)", _libraryConnection))
                    {
                        command2.Parameters.AddWithValue("@pid", _nextTrackArtistId);
                        command2.Parameters.AddWithValue("@name", artist);
                        command2.Parameters.AddWithValue("@sort_name", GetSortString(artist));
                        command2.ExecuteNonQuery();
                    }

                    newArtist = new Entry { Id = _nextTrackArtistId++, Value = artist };

                    _trackArtists.Add(newArtist);
                }

                return newArtist.Id;
            }
        }

        /// <summary>
        /// Returns the genre_map id. Empty or null genres share one unknown genre; other names are
        /// matched case-insensitively and inserted when missing.
        /// </summary>
        protected override long GetGenreId(String genre)
        {
            if (String.IsNullOrEmpty(genre))
            {
                Entry newGenre;

                // Find the unknown genre in our collection
                newGenre = _genres.Find(delegate(Entry a) { return a.IsUnknown || a.Value.Contains("UnKnown"); });

                // If not found create one
                if (newGenre == null)
                {
                    using (SQLiteCommand command2 = new SQLiteCommand("insert into genre_map (id, genre, is_unknown, has_music,genre_order) values(@id, @genre, 1, 1, 4294967295)", _libraryConnection))
                    {
                        command2.Parameters.AddWithValue("@id", _nextGenreId);
                        command2.Parameters.AddWithValue("@genre", "Unknown Genre");
                        command2.ExecuteNonQuery();
                    }

                    newGenre = new Entry();

                    newGenre.Id = _nextGenreId++;
                    newGenre.Value = "Unknown Genre";
                    newGenre.IsUnknown = true;
                    newGenre.HasMusic = true;

                    _genres.Add(newGenre);
                }

                return newGenre.Id;
            }
            else
            {
                Entry newGenre;

                newGenre = _genres.Find(delegate(Entry g) { return g.Value.Equals(genre, StringComparison.InvariantCultureIgnoreCase); });

                if (newGenre == null)
                {
                    // New named genres get is_unknown = 0 and has_music = 1; genre_order is set
                    // later by Cleanup's reindex.
                    using (SQLiteCommand command2 = new SQLiteCommand("insert into genre_map (id, genre, is_unknown, has_music) values(@id, @genre, 0, 1)", _libraryConnection))
                    {
                        command2.Parameters.AddWithValue("@id", _nextGenreId);
                        command2.Parameters.AddWithValue("@genre", genre);
                        command2.ExecuteNonQuery();
                    }

                    newGenre = new Entry { Id = _nextGenreId++, Value = genre };

                    _genres.Add(newGenre);
                }

                return newGenre.Id;
            }
        }
        
        /// <summary>
        /// Returns a command with no connection and no parameters; the caller must attach the
        /// library connection and add every @ parameter named in the text before executing it.
        /// </summary>
        public override SQLiteCommand GetInsertTrackCommand()
        {
            SQLiteCommand command = new SQLiteCommand();
            // Two statements share @pid: the item row and an empty avformat_info row for the same
            // item. Columns such as is_voice_memo, is_rental and bpm are fixed at 0 rather than
            // bound.
            command.CommandText = "insert into item (pid, media_kind, is_song, is_audio_book, is_music_video, is_movie, is_tv_show, is_ringtone," +
                "is_voice_memo, is_rental, is_podcast, date_modified, year, content_rating, content_rating_level, is_compilation," +
                "is_user_disabled, remember_bookmark, exclude_from_shuffle, artwork_status, artwork_cache_id, start_time_ms, total_time_ms, track_number," +
                "track_count, disc_number, disc_count, bpm, relative_volume, genius_id, genre_id, category_id, album_pid, artist_pid, composer_pid, title,"+
                "artist, album, album_artist, track_artist_pid, composer, comment, description, description_long) " +
                " VALUES (@pid, @media_kind, @is_song, @is_audio_book, @is_music_video, @is_movie, @is_tv_show, @is_ringtone,"+
                "0, 0, 0, @date_modified, @year, 0, 0, @is_compilation,"+
                "0, @remember_bookmark, 0, @artwork_status, @artwork_cache_id, 0, @total_time_ms, @track_number,"+
                "@track_count, @disc_number, @disc_count, 0, 0, 0, @genre_id, 0, @album_pid, @album_artist_pid, @composer_pid, @title,"+
                "@artist, @album, @album_artist, @artist_pid, @composer, @comment, @description, @description_long);" +

                "insert into avformat_info(item_pid) values (@pid)";
            
            return command;
        }

        public override SQLiteCommand GetUpdateTrackCommand()
        {
            SQLiteCommand command = new SQLiteCommand();
            command.CommandText = "update item set year=@year, is_compilation=@is_compilation,sort_title=@sort_title,title=@title,track_number=@track_number, disc_number=@disc_number,genre_id=@genre_id," +
                "sort_artist=@sort_artist,artist_pid=@album_artist_pid,artist=@artist,sort_album=@sort_album,album_pid=@album_pid,album=@album,album_artist=@album_artist,track_artist_pid=@artist_pid,"+
                "is_song=@is_song,is_audio_book=@is_audio_book,is_music_video=@is_music_video,is_movie=@is_movie,is_tv_show=@is_tv_show,is_ringtone=@is_ringtone,"+
                "date_modified=@date_modified,remember_bookmark=@remember_bookmark,artwork_status=@artwork_status,artwork_cache_id=@artwork_cache_id where pid=@pid";

            return command;
        }

        /// <summary>
        /// Rebuilds the in-memory lookup lists from the databases and sets each next-id counter.
        /// Rows are read in id order, so a counter ends at the last id plus one; for example,
        /// artist pids 1, 2 and 5 give _nextArtistId = 6.
        /// </summary>
        protected override void ReadLookupTables()
        {
            this._baseLocations = new List<Entry>();
            this._genres = new List<Entry>();
            this._albums = new List<AlbumEntry>();
            this._artists = new List<Entry>();

            // Base locations come from the locations connection, and every other table comes from
            // the library connection.
            SQLiteCommand bl_command = new SQLiteCommand("select id, path from base_location order by id", this._locationsConnection);

            using (SQLiteDataReader sq = bl_command.ExecuteReader())
            {
                while (sq.Read())
                {
                    int id = sq.GetInt32(0);
                    Entry evalue;
                    if (!sq.IsDBNull(1))
                    {
                        string path = sq.GetString(1);

                        evalue = new Entry() { Id = id, Value = path };
                        _baseLocations.Add(evalue);
                        // Here the counter advances only for rows with a non-null path, unlike the
                        // genre, artist and album loops below, which advance it for every row.
                        _nextBaseLocationId = id + 1;
                    }
                }
            }

            bl_command.Dispose();
            
            //Genre
            SQLiteCommand g_command = new SQLiteCommand("select id, genre,is_unknown,has_music from genre_map order by id", this._libraryConnection);

            using (SQLiteDataReader sq = g_command.ExecuteReader())
            {
                while (sq.Read())
                {
                    int id = sq.GetInt32(0);

                    if (!sq.IsDBNull(1))
                    {
                        Entry evalue;
                        evalue = new Entry { Id = id, Value = sq.GetString(1),IsUnknown = sq.GetBoolean(2),HasMusic= sq.GetBoolean(3) };
                        _genres.Add(evalue);

                    }
                    // A genre row with a null name is left out of the list but still pushes the
                    // counter past its id, so a new genre never reuses that id.
                    _nextGenreId = id + 1;
                }
            }

            g_command.Dispose();

            //Artist
            SQLiteCommand ar_command = new SQLiteCommand("select pid, name,is_unknown,has_songs,has_music_videos from artist order by pid", this._libraryConnection);

            using (SQLiteDataReader sq = ar_command.ExecuteReader())
            {
                while (sq.Read())
                {
                    long id = sq.GetInt64(0);

                    if (!sq.IsDBNull(1))
                    {
                        Entry evalue;
                        evalue = new Entry { Id = id, Value = sq.GetString(1), IsUnknown = sq.GetBoolean(2), HasSongs = sq.GetBoolean(3), HasMusicVideos = sq.GetBoolean(4) };
                        _artists.Add(evalue);
                    }
                    _nextArtistId = id + 1;
                }
            }

            ar_command.Dispose();

            //Album
            SQLiteCommand al_command = new SQLiteCommand("select pid, ifnull(artist_pid,0), name,is_unknown,has_songs,has_music_videos,has_movies from album order by pid", this._libraryConnection);

            using (SQLiteDataReader sq = al_command.ExecuteReader())
            {
                while (sq.Read())
                {
                    long id = sq.GetInt64(0);

                    if (!sq.IsDBNull(2))
                    {
                        AlbumEntry evalue;
                        evalue = new AlbumEntry { Id = id, ArtistId = sq.GetInt64(1), Value = sq.GetString(2), IsUnknown = sq.GetBoolean(3), HasSongs = sq.GetBoolean(4), HasMusicVideos = sq.GetBoolean(5), HasMovies = sq.GetBoolean(6) };
                        _albums.Add(evalue);
                    }
                    _nextAlbumId = id + 1;
                }
            }

            al_command.Dispose();

            SQLiteCommand lkm_command = new SQLiteCommand("select id, kind from location_kind_map order by id", this._libraryConnection);

            using (SQLiteDataReader sq = lkm_command.ExecuteReader())
            {

                while (sq.Read())
                {

                    int id = sq.GetInt32(0);

                    if (!sq.IsDBNull(1))
                    {

                        // _locationKinds is not cleared here; it maps each kind name to its id.
                        _locationKinds.Add(sq.GetString(1), id);

                    }

                    _nextKindId = id + 1;
                }
            }

            lkm_command.Dispose();

            // Created here, after the other lists, which is the only place _trackArtists is
            // assigned.
            _trackArtists = new List<Entry>();
            
            SQLiteCommand ta_command = new SQLiteCommand("select pid, name,is_unknown,has_songs,has_music_videos from track_artist order by pid", this._libraryConnection);

            using (SQLiteDataReader sq = ta_command.ExecuteReader())
            {

                while (sq.Read())
                {

                    long id = sq.GetInt64(0);

                    if (!sq.IsDBNull(1))
                    {
                        String artist = sq.GetString(1);
                        Entry evalue;
                        evalue = new Entry { Id = id, Value = artist, IsUnknown = sq.GetBoolean(2), HasSongs = sq.GetBoolean(3), HasMusicVideos = sq.GetBoolean(4) };

                        _trackArtists.Add(evalue);

                        // Unlike artist and album, a track_artist row with a null name does not
                        // advance the counter. With an empty table it keeps its current value, 1
                        // on a fresh instance.
                        _nextTrackArtistId = id + 1;
                    }

                }

            }

            ta_command.Dispose();

        }

        /// <summary>
        /// Rewrites orderColumn for the selected rows as 100, 200, 300 and so on, in the order
        /// given by the orderby expression. For example, sort names "beta", "Alpha" and "gamma"
        /// compare as ALPHA, BETA, GAMMA and get 100, 200 and 300.
        /// </summary>
        private void ReindexTable(string table, string idColumn, string orderby, string orderColumn, string where)
        {
            List<long> items = new List<long>();

            //get list of items to reindex
            SQLiteCommand command = new SQLiteCommand("select " + idColumn + " from " + table + " " + where + " order by " + orderby, this._libraryConnection);
            // All ids are read first, and the reader is closed before any update runs on the same
            // connection.
            using (SQLiteDataReader dr = command.ExecuteReader())
            {
                while (dr.Read())
                {
                    items.Add(dr.GetInt64(0));
                }
            }
            command.Dispose();

            Int64 index = 100;
            //reindex the items
            command = new SQLiteCommand("update " + table + " set " + orderColumn + " = @order where " + idColumn + "=@pid", this._libraryConnection);
            // A single prepared command is reused for every row, with only the two parameter
            // values changing each time.
            command.Parameters.Add(new SQLiteParameter("@pid"));
            command.Parameters.Add(new SQLiteParameter("@order"));
            foreach (long item in items)
            {
                command.Parameters["@pid"].Value = item;
                command.Parameters["@order"].Value = index;
                command.ExecuteNonQuery();
                // The step of 100 leaves gaps between neighbours; an empty selection writes
                // nothing.
                index = index + 100;
            }

            command.Dispose();
        }
        
    }
}
