/*
 * Copies the device's Dynamic.itdb SQLite database into the session temp folder and reads per-item
 * play statistics from the copy. The constructor checks free space on the temp drive against the
 * device file's length, then copies the file up to three times until the local length matches. It
 * logs copy errors instead of rethrowing them, then opens _dynamicConnection on the local path.
 * GetPlayCoutsAndRating queries item_stats through that connection, so it relies on the
 * constructor having run.
 */
namespace LormeMex.Parsers.PlayCounts.Sqlite
{
    using LormeMex.Exceptions;
    using LormeMex.Parsers.PlayCounts;
    using VelraLixTools.SysLog;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.IO;

    public class IOSSqlite : SqliteTables
    {
        protected string _localDynamicFile;

        public IOSSqlite(IPod pod) : base(pod)
        {
            DriveInfo info = new DriveInfo(new DirectoryInfo(this._iPod.Session.TempFilesPath).Root.ToString());
            long availableFreeSpace = info.AvailableFreeSpace;
            long num2 = 0L;
            long num3 = 0L;
            // When the device file is absent, num3 stays 0, so the space check fails only if the
            // drive has no free space at all.
            if (this._iPod.FileSystem.FileExists(this._iPod.FileSystem.ITunesFolderPath + @"\iTunes Library.itlp\Dynamic.itdb"))
            {
                num3 = this._iPod.FileSystem.GetFileLength(this._iPod.FileSystem.ITunesFolderPath + @"\iTunes Library.itlp\Dynamic.itdb");
            }
            num2 = num3;
            // The comparison is <=, so free space exactly equal to the file length also throws.
            if (availableFreeSpace <= num2)
            {
                throw new OutOfDiskSpaceException("MSG_COM_System_Out_Of_Space", new string[] { info.Name });
            }
            this._localDynamicFile = Path.Combine(this._iPod.Session.TempFilesPath, "dynamic.itdb");
            try
            {
                // The loop breaks once the copy's length equals the device length. Otherwise the
                // next pass deletes the stale copy and copies again. If every attempt fails, the
                // connection is still opened on whatever file is there.
                for (int i = 3; i > 0; i--)
                {
                    if (File.Exists(this._localDynamicFile))
                    {
                        try
                        {
                            File.Delete(this._localDynamicFile);
                        }
                        catch (Exception exception)
                        {
                            // A failed delete is only logged; the copy is still attempted.
                            LogMessager.Write(exception.StackTrace, LogMessager.LogMessageType.Error);
                        }
                    }
                    this._iPod.FileSystem.CopyFileFromDevice(this._iPod.FileSystem.ITunesFolderPath + @"\iTunes Library.itlp\Dynamic.itdb", this._localDynamicFile);
                    if (File.Exists(this._localDynamicFile) && (new FileInfo(this._localDynamicFile).Length == num3))
                    {
                        break;
                    }
                }
            }
            catch (Exception exception2)
            {
                LogMessager.Write(exception2.StackTrace, LogMessager.LogMessageType.Error);
            }
            this._dynamicConnection = new SQLiteConnection("Data Source=" + this._localDynamicFile + ";Version=3;");
            this._dynamicConnection.Open();
        }

        public override List<Entry> GetPlayCoutsAndRating()
        {
            List<Entry> list = new List<Entry>();
            using (SQLiteCommand command = new SQLiteCommand("select item_pid, date_played, play_count_user, user_rating from item_stats order by item_pid", this._dynamicConnection))
            {
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    Entry entry = null;
                    while (reader.Read())
                    {
                        // A row that fails to read is logged and skipped, and reading continues
                        // with the next row.
                        try
                        {
                            Entry entry2 = new Entry();
                            // PersistentID holds the 64-bit item_pid as a decimal string.
                            entry2.PersistentID = reader.GetInt64(0).ToString();
                            entry = entry2;
                            try
                            {
                                // The date is read as a decimal, rounded and converted to unsigned
                                // seconds since 2001. If that conversion fails, DateLastPlayed
                                // stays unset but the entry is still added.
                                entry.DateLastPlayed = Helpers.GetDateTimeFromTimeStamp2001(Convert.ToUInt32(Math.Round(reader.GetDecimal(1))));
                            }
                            catch
                            {
                            }
                            entry.PlayCount = reader.GetInt32(2);
                            entry.Rating = reader.GetInt32(3);
                            list.Add(entry);
                        }
                        catch (Exception exception)
                        {
                            LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", exception.StackTrace, exception.Message), LogMessager.LogMessageType.Error);
                        }
                    }
                }
            }
            return list;
        }
    }
}
