using System;
using System.Collections.Generic;
using LormeMex.Parsers.Information.Interface;
using LormeMex.Parsers.Information.Model;

namespace LormeMex.Parsers.Information.Backup
{
    /// <summary>
    /// The browser bookmarks of a backup's Bookmarks.db: folders (type 1) and bookmarks, with
    /// their parent and order.
    /// </summary>
    public class Backup_Bookmark : SqliteBase, IBackupBookmark
    {
        public string databasePath
        {
            get { return dbPath; }
            set { dbPath = value; }
        }

        /// <summary>
        /// Null when the database cannot be opened or has no bookmarks table.
        /// </summary>
        public List<Bookmark> QueryBookmarks()
        {
            return ReadRows("bookmarks", "select id, parent, type, title, url, order_index from bookmarks order by parent, order_index", reader =>
                new Bookmark(Convert.ToInt32(reader["type"] == DBNull.Value ? 0 : reader["type"]) == 1)
                {
                    ID = Convert.ToInt32(reader["id"]),
                    Parent = reader["parent"] == DBNull.Value ? 0 : Convert.ToInt32(reader["parent"]),
                    Name = reader["title"] == DBNull.Value ? "" : reader["title"].ToString(),
                    Url = reader["url"] == DBNull.Value ? "" : reader["url"].ToString(),
                    Position = reader["order_index"] == DBNull.Value ? 0 : Convert.ToInt64(reader["order_index"])
                });
        }
    }
}
