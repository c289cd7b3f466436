/*
 * Reads Safari browsing history from a backup into SafariHistory lists, either from a SQLite
 * database or from a plist file. Both sources are located through the one dbPath, which is set via
 * databasePath before querying. QuerySafariHistory chooses the reader by its flag. The database
 * reader opens the base-class connection, reads one entry per visit, and closes the connection.
 * The plist reader parses the file into a dictionary and maps each entry under WebHistoryDates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.IO;
using VelraLixTools.Plist;
using LormeMex.Parsers.Information.Interface;
using LormeMex.Parsers.Information.Model;
using IPhoneConnector;

namespace LormeMex.Parsers.Information.Backup
{
    /// <summary>
    /// 历史记录
    /// </summary>
    public class Backup_SafariHistory : SqliteBase, IBackupSafariHistory
    {
        #region IBackupSafariHistory 成员

        /// <summary>
        /// 历史记录数据库的路径
        /// </summary>
        public string databasePath
        {
            get
            {
                return dbPath;
            }
            set
            {
                dbPath = value;
            }
        }

        /// <summary>
        /// 从数据库中查询历史记录数据集合
        /// </summary>
        private List<SafariHistory> QueryDataFromDb()
        {
            List<SafariHistory> list = new List<SafariHistory>();

            // A failed open yields an empty list, while the plist reader returns null for a
            // missing file.
            if (!OpenDBCon()) return list;
            // Each row is one visit joined to its item, so a page visited three times yields three
            // entries that share the item's url and visit_count. Column order matters because
            // visit_time is read by ordinal 2.
            string query = "select a.url,a.visit_count, b.visit_time,b.title from history_visits as b left join history_items as a on b.history_item=a.id";
            try
            {
            using (SQLiteCommand command = new SQLiteCommand(query, dbConnection))
            using (SQLiteDataReader sqData = command.ExecuteReader())
            {
                if (sqData.HasRows)
                {
                    while (sqData.Read())
                    {
                        // An unmatched visit from the left join has a NULL visit_count, which
                        // becomes 0. LastVisitDate keeps the raw visit_time double.
                        SafariHistory owner = new SafariHistory()
                        {
                            VisitCount = sqData["visit_count"] is DBNull ? 0 : Convert.ToInt32(sqData["visit_count"]),
                            Url = sqData["url"] == null ? "" : sqData["url"].ToString(),
                            Title = sqData["title"] == null ? "" : sqData["title"].ToString(),
                            LastVisitDate = sqData.GetDouble(2),
                        };
                        list.Add(owner);
                    }
                }
            }
            }
            finally
            {
                // Runs even when the query throws, so the connection is closed before the
                // exception leaves the method.
                dbConnection.Close();
            }

            VelraLixTools.SysLog.LogMessager.WriteInfo("---------Query SafariHistory Datas end----------");
            return list;
        }

        /// <summary>
        /// 从plist配置文件中查询历史记录数据集合
        /// </summary>
        public List<SafariHistory> QueryDataFromPlist()
        {
            List<SafariHistory> list = new List<SafariHistory>();
            // A missing or empty path returns null, but every later failure returns an empty list.
            if (string.IsNullOrEmpty(dbPath) || !File.Exists(dbPath)) return null;

            Dictionary<string, object> dic = null;
            // The cast sits inside the try, so a plist whose root is not a dictionary is handled
            // like an unreadable file: it is logged and treated as empty.
            try
            {
                object o = PListReadWrite.readPlist(UtilityTool.GetXmlFileData(dbPath));
                if (o != null) dic = (Dictionary<string, object>)o;
            }
            catch
            {
                VelraLixTools.SysLog.LogMessager.WriteInfo("Read SafariHistory Files Error.");
                dic = null;
            }
            if (dic == null || dic.Count() <= 0) return list;
            if (dic.ContainsKey("WebHistoryDates") && dic["WebHistoryDates"] != null)
            {
                List<Object> histories = dic["WebHistoryDates"] as List<Object>;
                if (histories != null && histories.Count > 0)
                {
                    foreach (Object history in histories)
                    {
                        // Entries that are not dictionaries are skipped without logging.
                        Dictionary<string, object> historyInfo = history as Dictionary<string, object>;
                        if (historyInfo != null && histories.Count > 0)
                        {
                            SafariHistory his = new SafariHistory();
                            // The URL comes from the first key/value pair of the entry, whatever
                            // its key. It therefore depends on the order in which the parsed
                            // dictionary enumerates its pairs.
                            var url = historyInfo.First();
                            if (url.Value != null) his.Url = url.Value.ToString();
                            // Title, visitCount and lastVisitedDate are optional, and absent keys
                            // leave the model's defaults.
                            if(historyInfo.ContainsKey("title") && historyInfo["title"] != null)
                                his.Title = historyInfo["title"].ToString();
                            if(historyInfo.ContainsKey("visitCount") && historyInfo["visitCount"] != null)
                                his.VisitCount = Convert.ToInt32(historyInfo["visitCount"]);
                            if (historyInfo.ContainsKey("lastVisitedDate") && historyInfo["lastVisitedDate"] != null)
                                his.LastVisitDate = Convert.ToDouble(historyInfo["lastVisitedDate"]);

                            list.Add(his);
                        }
                    }
                }
                else
                {
                    VelraLixTools.SysLog.LogMessager.WriteInfo("SafariHistory WebHistoryDates Is Null.");
                }
            }
            else
            {
                VelraLixTools.SysLog.LogMessager.WriteInfo("Not Found WebHistoryDates Key.");
            }

            VelraLixTools.SysLog.LogMessager.WriteInfo("---------Query SafariHistory Datas end----------");
            return list;
        }

        /// <summary>
        /// 查询历史记录
        /// </summary>
        /// <returns></returns>
        public List<SafariHistory> QuerySafariHistory(bool fromDababase)
        {
            // Both branches read the same databasePath, so it must name a file of the matching
            // kind.
            if (fromDababase)
            {
                return QueryDataFromDb();
            }
            else
            {
                return QueryDataFromPlist();
            }
        }

        #endregion
    }
}
