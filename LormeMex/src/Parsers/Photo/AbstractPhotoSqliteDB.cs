/*
 * Reads photo albums and their photos from a SQLite photo library file. Subclasses supply only the
 * query text. Each call to GetPhotoAlbumList opens a fresh connection, walks the rows and closes
 * the connection in a finally block. The query must return rows sorted by album key, with album
 * columns 0–2 and photo columns 3–15, because consecutive rows that share a key are folded into
 * one PhotoAlbum.
 */
using System.Collections.Generic;
using System.Data.SQLite;

namespace LormeMex.Parsers.Photo
{
    public abstract class AbstractPhotoSqliteDB
    {
        /// <summary>
        /// Replaced on every GetPhotoAlbumList call and closed at its end; it is only valid during
        /// that call.
        /// </summary>
        protected SQLiteConnection _photoLibraryConnection;
        protected string _photoLibraryFile = "";

        public AbstractPhotoSqliteDB(string dbPath)
        {
            _photoLibraryFile = dbPath;
        }

        private void closeDB()
        {
            _photoLibraryConnection.Close();
            _photoLibraryConnection.Dispose();
        }

        private void connectionDB()
        {
            _photoLibraryConnection = new SQLiteConnection("Data Source=" + _photoLibraryFile + ";Version=3;");
            _photoLibraryConnection.Open();
        }

        protected abstract string CreateAllAlbumSql();
        public List<PhotoAlbum> GetPhotoAlbumList()
        {
            // Runs outside the try, so if Open throws, the exception propagates and closeDB is not
            // called.
            connectionDB();
            List<PhotoAlbum> list = new List<PhotoAlbum>();
            // The -1 sentinel makes the first row always start a new album.
            int num = -1;
            PhotoAlbum album = null;
            try
            {
            using (SQLiteCommand command = new SQLiteCommand(CreateAllAlbumSql(), _photoLibraryConnection))
            {
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Grouping works only on sorted input. Keys 3, 3, 5 give two albums, but
                        // 3, 5, 3 would give three, with album 3 split in two.
                        if (num != reader.GetInt32(0))
                        {
                            if (album != null)
                            {
                                list.Add(album);
                            }
                            album = new PhotoAlbum();
                            album.Key = reader.GetInt32(0);
                            if (!reader.IsDBNull(2))
                            {
                                album.Title = reader.GetString(2);
                            }
                            // The kind column picks the album type: 0x3e8 (1000) gives CameraRoll,
                            // 0x5e0 (1504) gives All, and any other value gives Others.
                            if (reader.GetInt32(1) == 0x3e8L)
                            {
                                album.Type = PhotoAlbumType.CameraRoll;
                            }
                            else if (reader.GetInt32(1) == 0x5e0L)
                            {
                                album.Type = PhotoAlbumType.All;
                            }
                            else
                            {
                                album.Type = PhotoAlbumType.Others;
                            }
                            num = album.Key;
                        }
                        // A null filename means the outer join found no photo for this album, so
                        // the album is kept with no photos.
                        if (!reader.IsDBNull(11))
                        {
                            Photo item = new Photo();
                            item.setType(reader.GetInt32(3));
                            // GetString and the other typed getters throw on NULL, so these
                            // columns must be non-null whenever a filename is present.
                            item.Title = reader.GetString(4);
                            item.CaptureTime = reader.GetDouble(5);
                            item.Width = reader.GetInt32(6);
                            item.Height = reader.GetInt32(7);
                            item.ThumbnailIndex = reader.GetInt32(8);
                            item.setOrientation(reader.GetInt32(9));
                            item.Directory = reader.GetString(10);
                            item.Filename = reader.GetString(11);
                            item.Duration = reader.GetDouble(12);
                            item.RecordModDate = reader.GetDouble(13);
                            item.FileSize = reader.GetInt64(14);
                            item.IsZDB = reader.GetBoolean(15);
                            album.AddPhoto(item);
                        }
                    }
                    // Albums are added only when the key changes, so the last album has to be
                    // added here after the loop.
                    if (album != null)
                    {
                        list.Add(album);
                    }
                }
            }
            }
            finally
            {
                // Closes and disposes the connection even when the query or a read throws.
                closeDB();
            }
            return list;
        }
    }
}
