using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;

namespace LormeMex.Parsers.Information
{
    /// <summary>
    /// A reader of one SQLite database file: its connection, table checks and date conversion.
    /// </summary>
    public class SqliteBase
    {
        protected string dbPath;
        protected SQLiteConnection dbConnection;

        /// <summary>
        /// False when there is no database file or it does not open.
        /// </summary>
        protected bool OpenDBCon()
        {
            if (string.IsNullOrEmpty(dbPath) || !File.Exists(dbPath))
            {
                return false;
            }
            try
            {
                dbConnection = new SQLiteConnection("Data Source=" + dbPath + ";Version=3;");
                dbConnection.Open();
                return true;
            }
            catch (Exception)
            {
                dbConnection = null;
                return false;
            }
        }

        protected void CloseDBCon()
        {
            if (dbConnection != null)
            {
                dbConnection.Close();
                dbConnection.Dispose();
                dbConnection = null;
            }
        }

        protected bool CheckTableExist(string table)
        {
            using (SQLiteCommand command = new SQLiteCommand("select count(*) from sqlite_master where type='table' and tbl_name like @tableName", dbConnection))
            {
                command.Parameters.AddWithValue("@tableName", table);
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// One item per row of the query; null when the database cannot be opened or has no such
        /// table.
        /// </summary>
        protected List<T> ReadRows<T>(string table, string sql, Func<SQLiteDataReader, T> read)
        {
            if (!OpenDBCon())
            {
                return null;
            }
            try
            {
                if (!CheckTableExist(table))
                {
                    return null;
                }
                List<T> rows = new List<T>();
                using (SQLiteCommand command = new SQLiteCommand(sql, dbConnection))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rows.Add(read(reader));
                    }
                }
                return rows;
            }
            finally
            {
                CloseDBCon();
            }
        }

        protected DateTime GetDateTimeFromTimeStamp2001(double seconds)
        {
            return Helpers.GetDateTimeFromTimeStamp2001(seconds);
        }
    }
}
