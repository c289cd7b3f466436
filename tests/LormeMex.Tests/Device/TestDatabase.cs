using System.Data.SQLite;
using System.IO;

namespace LormeMex.Tests.Device
{
    /// <summary>
    /// SQLite databases the tests make: created with the given statements and closed.
    /// </summary>
    internal static class TestDatabase
    {
        public static void Create(string path, string sql)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + path + ";Version=3;"))
            {
                conn.Open();
                using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                {
                    command.ExecuteNonQuery();
                }
            }
            SQLiteConnection.ClearAllPools();
        }
    }
}
