using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text.RegularExpressions;

namespace U.SQLLite
{
    /// <summary>
    /// Runs SQL on the SQLite file a connection string names. The i-th value binds to the i-th
    /// distinct @name in the order the SQL first names it. A database file that does not exist yet
    /// is created with its folder, and the schema file beside it (same name, .sql) is applied.
    /// </summary>
    public static class SQLiteHelper
    {
        public static int ExecuteNonQuery(string connStr, string sql, object[] values)
        {
            using (SQLiteConnection conn = Open(connStr))
            using (SQLiteCommand cmd = CreateCommand(conn, sql, values))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// SQL NULL, and no row at all, come back as DBNull.Value, never as null.
        /// </summary>
        public static object ExecuteScalar(string connStr, string sql)
        {
            using (SQLiteConnection conn = Open(connStr))
            using (SQLiteCommand cmd = CreateCommand(conn, sql, null))
            {
                return cmd.ExecuteScalar() ?? DBNull.Value;
            }
        }

        /// <summary>
        /// The reader owns its connection and closes it when it is disposed.
        /// </summary>
        public static IDataReader ExecuteReader(string connStr, string sql, params object[] values)
        {
            SQLiteConnection conn = Open(connStr);
            try
            {
                return CreateCommand(conn, sql, values).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                conn.Dispose();
                throw;
            }
        }

        static SQLiteCommand CreateCommand(SQLiteConnection conn, string sql, object[] values)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            if (values != null)
            {
                List<string> names = new List<string>();
                foreach (Match match in Regex.Matches(sql, @"@\w+"))
                {
                    if (!names.Contains(match.Value))
                    {
                        names.Add(match.Value);
                    }
                }
                for (int i = 0; i < names.Count && i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue(names[i], values[i]);
                }
            }
            return cmd;
        }

        static SQLiteConnection Open(string connStr)
        {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder(connStr);
            string file = Path.GetFullPath(builder.DataSource.Replace('\\', Path.DirectorySeparatorChar));
            builder.DataSource = file;
            bool isNew = !File.Exists(file);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            SQLiteConnection conn = new SQLiteConnection(builder.ToString());
            conn.Open();
            string schema = Path.ChangeExtension(file, ".sql");
            if (isNew && File.Exists(schema))
            {
                using (SQLiteCommand cmd = new SQLiteCommand(File.ReadAllText(schema), conn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
            return conn;
        }
    }
}
