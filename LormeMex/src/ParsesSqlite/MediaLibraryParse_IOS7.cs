using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;

namespace LormeMex.ParsesSqlite
{
    /// <summary>
    /// Reads the playlists of the MediaLibrary database of iOS 7 and later (the copy extracted to
    /// IPod.MediaDBPath): each named container with the pids of its items, in order.
    /// </summary>
    internal class MediaLibraryParse_IOS7
    {
        private readonly IPod _iPod;
        private SQLiteConnection _connection;

        public MediaLibraryParse_IOS7(IPod iPod)
        {
            _iPod = iPod;
            PlaylistList = new List<PlaylistFromSqlite>();
        }

        public List<PlaylistFromSqlite> PlaylistList { get; private set; }

        /// <summary>
        /// Fills PlaylistList; a device without a MediaLibrary database has no playlists here.
        /// </summary>
        public void QueryMediaLibrary()
        {
            string path = _iPod.MediaDBPath;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            CloseDB();
            _connection = new SQLiteConnection("Data Source=" + path + ";Version=3;");
            _connection.Open();
            using (SQLiteCommand command = new SQLiteCommand("SELECT container_pid, name FROM container WHERE name IS NOT NULL", _connection))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    PlaylistList.Add(new PlaylistFromSqlite { DBID = reader.GetInt64(0), Name = reader.GetString(1) });
                }
            }
            foreach (PlaylistFromSqlite playlist in PlaylistList)
            {
                using (SQLiteCommand command = new SQLiteCommand("SELECT item_pid FROM container_items WHERE container_pid = @pid ORDER BY position", _connection))
                {
                    command.Parameters.AddWithValue("@pid", playlist.DBID);
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            playlist.TrackItems.Add(reader.GetInt64(0));
                        }
                    }
                }
            }
        }

        public void CloseDB()
        {
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
        }
    }
}
