/*
 * Reads voicemail records from a backup SQLite database into VoiceMail objects, using the
 * SqliteBase connection helpers and the path set through databasePath. QueryVoicemail opens the
 * connection, checks that the voicemail table exists, maps each row, and then closes the
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using VelraLixTools.Plist;
using LormeMex.Parsers.Information.Interface;
using LormeMex.Parsers.Information.Model;
using VelraLixTools.SysLog;

namespace LormeMex.Parsers.Information.Backup
{
    /// <summary>
    /// 语音邮件
    /// </summary>
    public class Backup_VoiceMail : SqliteBase, IBackupVoiceMail
    {
        #region IBackupVoiceMail 成员

        /// <summary>
        /// 语音邮箱数据库路径
        /// </summary>
        public string databasePath
        {
            set
            {
                dbPath = value;
            }
            get
            {
                return dbPath;
            }
        }

        /// <summary>
        /// 查询语音邮件
        /// </summary>
        /// <returns>语音邮件信息列表</returns>
        public List<VoiceMail> QueryVoicemail()
        {
            List<VoiceMail> list = null;
            // Returns null, not an empty list, when the connection cannot be opened or the table
            // is missing. An existing but empty table gives an empty list.
            if (!OpenDBCon()) return list;
            if (!CheckTableExist("voicemail"))
            {
                // The connection is already open at this point, so it is closed before the early
                // return.
                CloseDBCon();//关闭连接
                return list;
            }

            // Every column is read by name, so the table must contain sender, remote_uid, flags,
            // token, callback_num, date, duration, trashed_date and expiration.
            string query = "select * from voicemail";
            using (SQLiteCommand command = new SQLiteCommand(query, dbConnection))
            using (SQLiteDataReader sqData = command.ExecuteReader())
            {
                list = new List<VoiceMail>();
                while (sqData.Read())
                {                    
                    VoiceMail info = new VoiceMail()
                    {
                        Sender = sqData["sender"] == null ? "" : sqData["sender"].ToString(),
                        RemoteUid = sqData["remote_uid"] == null ? "" : sqData["remote_uid"].ToString(),
                        Flags = sqData["flags"] == null ? "" : sqData["flags"].ToString(),
                        Token = sqData["token"] == null ? "" : sqData["token"].ToString(),
                    };
                    // Optional fields are assigned only when the value's text is non-empty. A NULL
                    // column turns into an empty string through ToString, so it keeps the model's
                    // default and never reaches Convert.
                    if (sqData["callback_num"] != null && !string.IsNullOrEmpty(sqData["callback_num"].ToString()))
                    {
                        info.CallbackNum = sqData["callback_num"].ToString();
                    }
                    if (sqData["date"] != null && !string.IsNullOrEmpty(sqData["date"].ToString()))
                    {
                        info.Date = Convert.ToDouble(sqData["date"]);
                    }
                    if (sqData["duration"] != null && !string.IsNullOrEmpty(sqData["duration"].ToString()))
                    {
                        info.Duration = Convert.ToDouble(sqData["duration"]);
                    }
                    if (sqData["trashed_date"] != null && !string.IsNullOrEmpty(sqData["trashed_date"].ToString()))
                    {
                        info.TrashedDate = Convert.ToDouble(sqData["trashed_date"]);
                    }
                    if (sqData["expiration"] != null && !string.IsNullOrEmpty(sqData["expiration"].ToString()))
                    {
                        info.Expiration = Convert.ToDouble(sqData["expiration"]);
                    }
                    // The audio file name is derived from the remote id; for example, remote_uid
                    // 42 gives 42.amr. Without a remote id, FileName stays unset.
                    if (!string.IsNullOrEmpty(info.RemoteUid))
                    {
                        info.FileName = info.RemoteUid + ".amr";
                    }
                    list.Add(info);;
                }
            }
            CloseDBCon();//关闭连接

            return list;
        }
        #endregion
    }
}
