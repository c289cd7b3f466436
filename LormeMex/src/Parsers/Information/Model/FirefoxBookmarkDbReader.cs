/*
 * Reads bookmark folders and bookmarks from a Firefox SQLite database at a given path.
 * GetRootBookmarks lists the titled folders under parent 1 in position order. GetFolderBookmarks
 * lists one folder's subfolders and then its bookmarks with their URLs, so a caller can walk the
 * tree by passing each folder's Key back in. Each call opens and disposes its own connection. On
 * error, the folder lookup returns whatever it has read so far, while the root lookup returns
 * null.
 */
namespace LormeMex.Parsers.Information.Model
{
    using LormeMex.Entity;
    using VelraLixTools.SysLog;
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Data.SQLite;

    public class FirefoxBookmarkDbReader
    {
        private string _bookmarkConnStr = "";

        public FirefoxBookmarkDbReader(string path)
        {
            // Each method opens a new connection from this string, and Version=3 selects the
            // SQLite 3 format.
            this._bookmarkConnStr = "Data Source=" + path + ";Version=3;";
        }

        /// <summary>
        /// Rows with type=2 are added first as folders, then rows with type=1 as bookmarks, so
        /// every subfolder comes before any bookmark in the result. The id is written into the SQL
        /// text as a number.
        /// </summary>
        public List<FirefoxDBBookmark> GetFolderBookmarks(int id)
        {
            List<FirefoxDBBookmark> list = new List<FirefoxDBBookmark>();
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(this._bookmarkConnStr))
                {
                    connection.Open();
                    // There is no order by clause, so folders come back in whatever order SQLite
                    // returns them.
                    using (SQLiteCommand command = new SQLiteCommand("select b.id,b.title from moz_bookmarks as b left join moz_places as p on b.fk=p.id where b.type=2 and b.parent=" + id, connection))
                    {
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                FirefoxDBBookmark item = new FirefoxDBBookmark();
                                // GetInt32 needs the row id to fit in 32 bits.
                                item.Key = reader.GetInt32(0);
                                // A NULL title is read as an empty string.
                                item.Name = reader.IsDBNull(1) ? "" : reader.GetString(1);
                                item.IsFolder = true;
                                list.Add(item);
                            }
                        }
                    }
                    // type=1 rows are bookmarks; the left join gives a NULL url when no moz_places
                    // row matches, and it is then read as an empty string.
                    using (SQLiteCommand command2 = new SQLiteCommand("select b.id,b.title,p.url from moz_bookmarks as b left join moz_places as p on b.fk=p.id where b.type=1 and b.parent=" + id, connection))
                    {
                        using (SQLiteDataReader reader2 = command2.ExecuteReader())
                        {
                            while (reader2.Read())
                            {
                                FirefoxDBBookmark item2 = new FirefoxDBBookmark();
                                item2.Key = reader2.GetInt32(0);
                                item2.Name = reader2.IsDBNull(1) ? "" : reader2.GetString(1);
                                item2.IsFolder = false;
                                item2.Url = reader2.IsDBNull(2) ? "" : reader2.GetString(2);
                                list.Add(item2);
                            }
                        }
                    }
                    return list;
                }
            }
            catch (SQLiteException exception)
            {
                LogMessager.WriteInfo("read firefox bookmark sqlite error:" + exception.StackTrace.ToString());
                return list;
            }
        }

        public List<FirefoxDBBookmark> GetRootBookmarks()
        {
            List<FirefoxDBBookmark> list = new List<FirefoxDBBookmark>();
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(this._bookmarkConnStr))
                {
                    connection.Open();
                    // Parent 1 is used as the root. The SQL drops NULL titles, and the check below
                    // also drops empty titles.
                    string commandText = "select id,title from moz_bookmarks where type=2 and parent=1 and title is not null order by position";
                    using (SQLiteCommand command = new SQLiteCommand(commandText, connection))
                    {
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                FirefoxDBBookmark item = new FirefoxDBBookmark {
                                    Key = reader.GetInt32(0),
                                    Name = (reader["title"] != DBNull.Value) ? reader["title"].ToString() : ""
                                };
                                item.IsFolder = true;
                                // A folder whose title is "" is left out even though it passed the
                                // SQL filter.
                                if (!string.IsNullOrEmpty(item.Name))
                                {
                                    list.Add(item);
                                }
                            }
                        }
                    }
                    return list;
                }
            }
            catch (Exception exception)
            {
                LogMessager.WriteInfo("read firefox bookmark sqlite db error:" + exception.StackTrace.ToString());
                return null;
            }
        }
    }
}
