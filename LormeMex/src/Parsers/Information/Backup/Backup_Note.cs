using System;
using System.Collections.Generic;
using LormeMex.Parsers.Information.Interface;
using LormeMex.Parsers.Information.Model;

namespace LormeMex.Parsers.Information.Backup
{
    /// <summary>
    /// The notes of a backup's notes.sqlite: ZNOTE with its body in ZNOTEBODY; dates are seconds
    /// since 2001.
    /// </summary>
    public class Backup_Note : SqliteBase, IBackupNote
    {
        public string databasePath
        {
            get { return dbPath; }
            set { dbPath = value; }
        }

        /// <summary>
        /// Null when the database cannot be opened or has no notes table.
        /// </summary>
        public List<Note> QueryNotes()
        {
            return ReadRows("ZNOTE", "select n.Z_PK, n.ZTITLE, n.ZAUTHOR, cast(n.ZCREATIONDATE as real) as ZCREATIONDATE, cast(n.ZMODIFICATIONDATE as real) as ZMODIFICATIONDATE, b.ZCONTENT from ZNOTE n left join ZNOTEBODY b on b.ZOWNER = n.Z_PK order by n.Z_PK", reader =>
            {
                Note note = new Note
                {
                    NoteKey = "Note/" + reader["Z_PK"],
                    Subject = reader["ZTITLE"] == DBNull.Value ? "" : reader["ZTITLE"].ToString(),
                    Content = reader["ZCONTENT"] == DBNull.Value ? "" : reader["ZCONTENT"].ToString(),
                    CreatedDate = reader["ZCREATIONDATE"] == DBNull.Value ? 0 : Convert.ToDouble(reader["ZCREATIONDATE"]),
                    ModifiedDate = reader["ZMODIFICATIONDATE"] == DBNull.Value ? 0 : Convert.ToDouble(reader["ZMODIFICATIONDATE"])
                };
                if (reader["ZAUTHOR"] != DBNull.Value)
                {
                    note.Author = reader["ZAUTHOR"].ToString();
                }
                note.DateCreated = GetDateTimeFromTimeStamp2001(note.CreatedDate);
                note.DateModified = GetDateTimeFromTimeStamp2001(note.ModifiedDate);
                return note;
            });
        }
    }
}
