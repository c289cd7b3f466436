/*
 * Backs up and restores database and settings files on a connected device through the
 * IPod.FileSystem abstraction, with getInstence handing out one shared instance. BackupDBFile runs
 * three steps in order: the iTunesCDB step makes today's dated folder under the iTunes folder's
 * Backup directory, rebuilds the device path inside it and fills it with several file groups; the
 * SQLite step adds the iTunes Library.itlp files to that same dated folder; the iBooks step does
 * the same under Books/Backup. Each group's file names come from a static dictionary keyed by enum
 * member names and filled once by the constructor. After a backup, ClearOldData keeps the three
 * newest dated folders and leaves '-original' and non-date folders alone. RestoreBackupFile copies
 * a chosen backup folder back onto the device root.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using IPhoneConnector;
using LormeMex.Entity;

namespace LormeMex
{
    /// <summary>
    /// 备份文件类
    /// </summary>
    public class DBFileBackUp
    {
        /// <summary>
        /// The members are used through ToString() as keys into _filePathDic, so renaming a member
        /// changes its key and breaks the lookups that use it. All has no dictionary entry, so
        /// looking it up would throw KeyNotFoundException.
        /// </summary>
        public enum BackUpFileEnum
        {
            All,// 全部
            iTunesCDB,//iTunesCDB
            SqliteDB,//Sqlitedb
            IOS5SqliteDB,//ios5.0以上的Sqlitedb
            ArtworkDB,//ArtworkDB 备份文件
            iTunesDB,
            Ringtone,
            iBooks,
            iTunesSD,
            PhotoDB,
            BackupFileLog
        }
        /// <summary>
        /// Static and shared by every instance. It is filled once by the first constructor call and
        /// only read afterwards, mapping an enum member name to the file names copied for that
        /// group.
        /// </summary>
        private static Dictionary<string, List<string>> _filePathDic = null;
        /// <summary>
        /// Singleton slot, set the first time getInstence runs and returned unchanged on later
        /// calls.
        /// </summary>
        private static DBFileBackUp _instence = null;

        /// <summary>
        /// Private, so instances only come from getInstence. The null check keeps the dictionary
        /// from being rebuilt if a second instance were ever created.
        /// </summary>
        private DBFileBackUp()
        {
            if (_filePathDic == null)
            {
                _filePathDic = CreateFileNameDirectory();
            }
        }
        /// <summary>
        /// 备份Artwork.db
        /// </summary>
        /// <param name="iPod">IPOD控件</param>
        /// <param name="backupFolder">备份文件夹路径</param>
        private void BackUpArtworkDB(IPod iPod, string backupFolder)
        {
            // Copies the ArtworkDB entries from the iTunes folder into the folder BackUpiTunesCDB
            // prepared. Names missing on the device are skipped.
            List<string> ArtworkDBNames = _filePathDic[BackUpFileEnum.ArtworkDB.ToString()];
            string iTunesFileFolderPath = Path.Combine(iPod.FileSystem.DriveLetter, iPod.FileSystem.ITunesFolderPath);

            // This only runs when the target folder exists, so an earlier failure to create it
            // quietly turns this step into a no-op.
            if (iPod.FileSystem.DirectoryExists(backupFolder))
            {
                string sourcePath = "";
                string targetPath = "";
                foreach (string ArtworkDBName in ArtworkDBNames)
                {
                    sourcePath = Path.Combine(iTunesFileFolderPath, ArtworkDBName);
                    targetPath = Path.Combine(backupFolder, ArtworkDBName);

                    if (iPod.FileSystem.FileExists(sourcePath))
                    {
                        BackupFile(iPod, sourcePath, targetPath);
                    }
                }
            }
        }
        /// <summary>
        /// 备份数据库文件
        /// </summary>
        /// <param name="iPod">IPOD控件</param>
        public void BackupDBFile(IPod iPod)
        {
            // The order matters: BackUpSqliteDB looks for the dated or '-original' folder that
            // BackUpiTunesCDB just made. The empty catch ends the whole run at the first
            // exception, so the later steps are skipped and the caller gets no signal.
            try
            {
                BackUpiTunesCDB(iPod);
                BackUpSqliteDB(iPod);
                BackUpiBooks(iPod);
            }
            catch { }
        }
        /// <summary>
        /// 备份文件
        /// </summary>
        /// <param name="iPod">IPOD控件</param>
        /// <param name="SourcePath">源文件路径</param>
        /// <param name="TargetPath">目标路径</param>
        private static void BackupFile(IPod iPod, string SourcePath, string TargetPath)
        {
            // Zero-length source files are not copied. The backup therefore never holds an empty
            // file, and a file that was empty at backup time is left untouched on restore.
            if (iPod.FileSystem.FileExists(SourcePath) && iPod.FileSystem.GetFileLength(SourcePath) > 0)
            {
                iPod.FileSystem.CopyFile(SourcePath, TargetPath);
            }
        }
        /// <summary>
        /// 备份iBooks
        /// </summary>
        /// <param name="iPod">IPOD控件</param>
        private void BackUpiBooks(IPod iPod)
        {
            // The list is the iBooks plist names, even though the local name says iTunesCDB.
            List<string> iTunesCDBNames = _filePathDic[BackUpFileEnum.iBooks.ToString()];
            // The Books folder sits directly under the drive letter, not under the iTunes folder,
            // so these backups go to Books/Backup. GetAllBackupFolderName does not list them.
            string iBooksFolderPath = Path.Combine(iPod.FileSystem.DriveLetter, "Books");

            if (iPod.FileSystem.DirectoryExists(iBooksFolderPath))
            {
                string backupRootFolderPath = Path.Combine(iBooksFolderPath, "Backup");
                if (!iPod.FileSystem.DirectoryExists(backupRootFolderPath))
                {
                    iPod.FileSystem.CreateDirectory(backupRootFolderPath);
                }
                // One backup per calendar day: if today's folder already exists, the whole block
                // is skipped, including ClearOldData.
                string backupFolderPath = Path.Combine(backupRootFolderPath, DateTime.Now.ToString("yyyy-MM-dd"));
                if (!iPod.FileSystem.DirectoryExists(backupFolderPath))
                {
                    iPod.FileSystem.CreateDirectory(backupFolderPath);
                    // Swaps the path for the deepest folder of the rebuilt Books path inside the
                    // dated folder. The plists then sit at their device-relative location, where
                    // RecursionRestore can put them back.
                    backupFolderPath = CreateDictory(iPod, backupFolderPath, iBooksFolderPath);
                    if (iPod.FileSystem.DirectoryExists(backupFolderPath))
                    {
                        string sourcePath = "";
                        string targetPath = "";
                        foreach (string iTunesCDBName in iTunesCDBNames)
                        {
                            sourcePath = Path.Combine(iBooksFolderPath, iTunesCDBName);
                            targetPath = Path.Combine(backupFolderPath, iTunesCDBName);

                            if (iPod.FileSystem.FileExists(sourcePath))
                            {
                                BackupFile(iPod, sourcePath, targetPath);
                            }
                        }
                    }

                    // Runs after a new dated folder was created, even if no file was copied,
                    // pruning Books/Backup down to three dated folders.
                    ClearOldData(iPod, backupRootFolderPath);
                }
            }
        }

        /// <summary>
        /// 备份ios5.0以上的Sqlite数据库文件
        /// </summary>
        /// <param name="iPod">IPOD控件</param>
        /// <param name="backupFolder">备份文件夹路径</param>
        private void BackUpIOS5SqliteDB(IPod iPod, string backupFolder)
        {
            // Copies MediaLibrary.sqlitedb together with its -shm and -wal companions into the
            // prepared folder, so the database and its journal files are backed up as a set.
            List<string> SqliteDBNames = _filePathDic[BackUpFileEnum.IOS5SqliteDB.ToString()];
            string iTunesFileFolderPath = Path.Combine(iPod.FileSystem.DriveLetter, iPod.FileSystem.ITunesFolderPath);

            if (iPod.FileSystem.DirectoryExists(backupFolder) && iPod.FileSystem.DirectoryExists(backupFolder))
            {
                string sourcePath = "";
                string targetPath = "";
                foreach (string SqliteDBName in SqliteDBNames)
                {
                    sourcePath = Path.Combine(iTunesFileFolderPath, SqliteDBName);
                    targetPath = Path.Combine(backupFolder, SqliteDBName);

                    if (iPod.FileSystem.FileExists(sourcePath))
                    {
                        BackupFile(iPod, sourcePath, targetPath);
                    }
                }
            }
        }

        /// <summary>
        /// 备份iTunesCDB
        /// </summary>
        /// <param name="iPod">IPOD控件</param>
        private void BackUpiTunesCDB(IPod iPod)
        {
            // Entry step of the backup: it creates the day's folder that the later steps write
            // into, then calls the per-group helpers with the rebuilt path.
            List<string> iTunesCDBNames = _filePathDic[BackUpFileEnum.iTunesCDB.ToString()];
            string iTunesFiledPath = Path.Combine(iPod.FileSystem.DriveLetter, iPod.FileSystem.ITunesFolderPath);
            if (iPod.FileSystem.DirectoryExists(iTunesFiledPath))
            {
                string backupFilePath = Path.Combine(iTunesFiledPath, "Backup");
                if (!iPod.FileSystem.DirectoryExists(backupFilePath))
                {
                    iPod.FileSystem.CreateDirectory(backupFilePath);
                }
                // The folder name is today's date in yyyy-MM-dd form. ClearOldData later parses it
                // back with Convert.ToDateTime.
                string backupFolderName = DateTime.Now.ToString("yyyy-MM-dd");
                List<FileInfoEntity> backupFolderList = iPod.FileSystem.GetAllFolders(backupFilePath);
                // When Backup holds no folders (null or empty list), this is the first backup, and
                // its folder gets the '-original' suffix so ClearOldData never deletes it.
                if (!(backupFolderList != null && backupFolderList.Count > 0))
                {
                    backupFolderName = backupFolderName + "-original";
                }

                // Skips the run when today's '-original' folder already exists, so no plain dated
                // folder is added on the day of the first backup. On a first backup this checks
                // '<date>-original-original', which is normally absent, and the run goes ahead.
                string newbackupFolderPath = Path.Combine(backupFilePath, backupFolderName + "-original");
                if (!iPod.FileSystem.DirectoryExists(newbackupFolderPath))
                {
                    // Only a folder that does not exist yet is filled, so a second call on the
                    // same day does nothing.
                    string backupFolderPath = Path.Combine(backupFilePath, backupFolderName);
                    if (!iPod.FileSystem.DirectoryExists(backupFolderPath))
                    {
                        iPod.FileSystem.CreateDirectory(backupFolderPath);
                        // Rebuilds the iTunes folder's own path segments under the dated folder
                        // and continues with the deepest one. For example, a path ending in A/B
                        // becomes Backup/<date>/A/B.
                        backupFolderPath = CreateDictory(iPod, backupFolderPath, iTunesFiledPath);
                        if (iPod.FileSystem.DirectoryExists(backupFolderPath))
                        {
                            string sourcePath = "";
                            string targetPath = "";
                            foreach (string iTunesCDBName in iTunesCDBNames)
                            {
                                sourcePath = Path.Combine(iTunesFiledPath, iTunesCDBName);
                                targetPath = Path.Combine(backupFolderPath, iTunesCDBName);

                                if (iPod.FileSystem.FileExists(sourcePath))
                                {
                                    BackupFile(iPod, sourcePath, targetPath);
                                }
                            }
                        }

                        // These helpers run even when the path check above failed. Each one checks
                        // the folder again, and all of them copy from the iTunes folder into the
                        // same rebuilt folder.
                        BackUpIOS5SqliteDB(iPod, backupFolderPath);
                        BackUpArtworkDB(iPod, backupFolderPath);
                        BackUpiTunesDB(iPod, backupFolderPath);
                        BackUpRingtone(iPod, backupFolderPath);
                        BackUpiTunesSD(iPod, backupFolderPath);
                        // Prunes the iTunes Backup folder after today's folder was made. The
                        // '-original' folder is never counted or deleted.
                        ClearOldData(iPod, backupFilePath);
                    }
                }
            }
        }
        /// <summary>
        /// 备份itunesDB
        /// </summary>
        /// <param name="iPod">IPOD控件</param>
        /// <param name="backupFolder">备份文件夹路径</param>
        private void BackUpiTunesDB(IPod iPod, string backupFolder)
        {
            // Copies the iTunesDB entry from the iTunes folder into the prepared backup folder,
            // skipping names that are absent on the device.
            List<string> iTunesDBNames = _filePathDic[BackUpFileEnum.iTunesDB.ToString()];
            string iTunesFileFolderPath = Path.Combine(iPod.FileSystem.DriveLetter, iPod.FileSystem.ITunesFolderPath);

            if (iPod.FileSystem.DirectoryExists(backupFolder))
            {
                string sourcePath = "";
                string targetPath = "";
                foreach (string iTunesDBName in iTunesDBNames)
                {
                    sourcePath = Path.Combine(iTunesFileFolderPath, iTunesDBName);
                    targetPath = Path.Combine(backupFolder, iTunesDBName);

                    if (iPod.FileSystem.FileExists(sourcePath))
                    {
                        BackupFile(iPod, sourcePath, targetPath);
                    }
                }
            }
        }
        private void BackUpiTunesSD(IPod iPod, string backupFolder)
        {
            // Same copy loop as BackUpiTunesDB, but reading the iTunesSD list.
            List<string> iTunesDBNames = _filePathDic[BackUpFileEnum.iTunesSD.ToString()];
            string iTunesFileFolderPath = Path.Combine(iPod.FileSystem.DriveLetter, iPod.FileSystem.ITunesFolderPath);

            if (iPod.FileSystem.DirectoryExists(backupFolder))
            {
                string sourcePath = "";
                string targetPath = "";
                foreach (string iTunesDBName in iTunesDBNames)
                {
                    sourcePath = Path.Combine(iTunesFileFolderPath, iTunesDBName);
                    targetPath = Path.Combine(backupFolder, iTunesDBName);

                    if (iPod.FileSystem.FileExists(sourcePath))
                    {
                        BackupFile(iPod, sourcePath, targetPath);
                    }
                }
            }
        }
        /// <summary>
        /// 备份Ringtone.plist
        /// </summary>
        /// <param name="iPod">IPOD控件</param>
        /// <param name="backupFolder">备份文件夹路径</param>
        private void BackUpRingtone(IPod iPod, string backupFolder)
        {
            // Copies Ringtones.plist from the iTunes folder into the prepared backup folder when
            // it exists.
            List<string> RingtonePaths = _filePathDic[BackUpFileEnum.Ringtone.ToString()];
            string iTunesFileFolderPath = Path.Combine(iPod.FileSystem.DriveLetter, iPod.FileSystem.ITunesFolderPath);

            if (iPod.FileSystem.DirectoryExists(backupFolder))
            {
                string sourcePath = "";
                string targetPath = "";
                foreach (string RingtonePath in RingtonePaths)
                {
                    sourcePath = Path.Combine(iTunesFileFolderPath, RingtonePath);
                    targetPath = Path.Combine(backupFolder, RingtonePath);

                    if (iPod.FileSystem.FileExists(sourcePath))
                    {
                        BackupFile(iPod, sourcePath, targetPath);
                    }
                }
            }
        }
        /// <summary>
        /// 备份sqlite
        /// </summary>
        /// <param name="iPod">IPOD控件</param>
        private void BackUpSqliteDB(IPod iPod)
        {
            // Backs up the files inside the iTunes Library.itlp directory into the rebuilt path
            // that BackUpiTunesCDB created earlier in the same BackupDBFile run.
            List<string> sqliteDBNames = _filePathDic[BackUpFileEnum.SqliteDB.ToString()];
            string iTunesFiledPath = Path.Combine(iPod.FileSystem.DriveLetter, iPod.FileSystem.ITunesFolderPath);
            if (iPod.FileSystem.DirectoryExists(iTunesFiledPath))
            {
                string backupRootfilePath = Path.Combine(iTunesFiledPath, "Backup");
                if (!iPod.FileSystem.DirectoryExists(backupRootfilePath))
                {
                    iPod.FileSystem.CreateDirectory(backupRootfilePath);
                }

                // Gives the iTunes folder path without the drive letter, so it can be appended
                // under the dated folder. This matches the segments CreateDictory built there.
                string folderPath = (iPod.FileSystem.ITunesFolderPath.StartsWith("/")) ? iPod.FileSystem.ITunesFolderPath : iPod.FileSystem.ITunesFolderPath.Replace(iPod.FileSystem.DriveLetter, "");

                // This check uses the full path with the drive prefix, like the source path built
                // further down from iTunesFiledPath.
                if (iPod.FileSystem.DirectoryExists(Path.Combine(iTunesFiledPath, "iTunes Library.itlp")))
                {
                    string formatTime = DateTime.Now.ToString("yyyy-MM-dd");

                    // Built with '/' rather than Path.Combine. It must name the same folder that
                    // BackUpiTunesCDB created when the Backup folder was empty.
                    string newOriginFilePath = backupRootfilePath + "/" + formatTime + "-original";
                    string newBackFilePath = "";
                    // Picks the '-original' folder when today's first backup used it, otherwise
                    // today's plain folder. The files then join the other groups from the same
                    // run.
                    if (iPod.FileSystem.DirectoryExists(newOriginFilePath))
                    {
                        newBackFilePath = newOriginFilePath + folderPath + "/iTunes Library.itlp";
                    }
                    else
                    {
                        newBackFilePath = backupRootfilePath + "/" + formatTime + folderPath + "/iTunes Library.itlp";
                    }
                    // If the itlp backup folder already exists, the copy and both prune calls are
                    // skipped, which keeps this step to one run per day.
                    if (!iPod.FileSystem.DirectoryExists(newBackFilePath))
                    {
                        iPod.FileSystem.CreateDirectory(newBackFilePath);
                        if (iPod.FileSystem.DirectoryExists(newBackFilePath))
                        {
                            string sourcePath = "";
                            string targetPath = "";

                            // The files are read from the itlp directory itself, not from the
                            // iTunes folder that the other groups use.
                            string iTunesLibraryDir = Path.Combine(iTunesFiledPath, "iTunes Library.itlp");

                            foreach (string sqliteDBName in sqliteDBNames)
                            {
                                sourcePath = Path.Combine(iTunesLibraryDir, sqliteDBName);
                                targetPath = Path.Combine(newBackFilePath, sqliteDBName);

                                if (iPod.FileSystem.FileExists(sourcePath))
                                {
                                    BackupFile(iPod, sourcePath, targetPath);
                                }
                            }
                        }

                        // Prunes the iTunes Backup root. This may be the second call in the same
                        // run, since BackUpiTunesCDB already pruned it.
                        ClearOldData(iPod, backupRootfilePath);
                        // Also prunes a Backup folder inside the device's iTunes Library.itlp
                        // directory. No shown code writes there.
                        ClearOldData(iPod, Path.Combine(iTunesFiledPath, Path.Combine("iTunes Library.itlp", "Backup")));
                    }
                }
            }
        }
        /// <summary>
        /// 清除旧的数据
        /// 大于三天备份文件进行删除只保留三份备份
        /// </summary>
        /// <param name="backupRoot">备份文件夹所在根目录</param>
        private static void ClearOldData(IPod iPod, string backupRoot)
        {
            // With a provider, folders are listed on the device through the IPhone connector.
            // Without one, the else branch lists folders on the local disk with
            // Directory.GetDirectories, which throws if backupRoot does not exist.
            object provider = iPod.FileSystem.GetProvider();
            if (provider != null)
            {
                // Only folders are listed, so files placed in the backup root are never counted or
                // deleted.
                List<IPhoneConnector.IPhoneFileInfo> backupFolderList = ((IPhoneConnector.IPhone)provider).GetItemsInDirectory(backupRoot, DirectoryItems.Folders);
                string fileName = "";
                if (backupFolderList != null && backupFolderList.Count() > 0)
                {
                    List<DateTime> result = new List<DateTime>();
                    foreach (var temp in backupFolderList)
                    {
                        fileName = temp.Name;
                        // '-original' folders are left out of the count, so the first backup is
                        // kept on top of the three newest dated ones.
                        if (!fileName.EndsWith("-original"))
                        {
                            //判断备份文件是否满足年月日模式,剔除mdbackup文件,
                            try
                            {
                                // Folder names that Convert.ToDateTime cannot parse under the
                                // current culture are skipped, so non-date folders are neither
                                // counted nor deleted.
                                result.Add(Convert.ToDateTime(fileName));
                            }
                            catch
                            {
                            }
                        }
                    }

                    //按日期倒着排序
                    List<DateTime> nres = result.OrderByDescending(x => x.Year).ThenByDescending(x => x.Month).ThenByDescending(x => x.Day).ToList();
                    if (nres != null)
                    {
                        string folderPath = "";
                        // Indexes 0 to 2 are the three newest dates and are kept. Every later
                        // index is deleted. For example, with five dated folders the two oldest,
                        // at index 3 and 4, are removed.
                        for (int i = 0; i < nres.Count; i++)
                        {
                            if (i >= 3)
                            {
                                // The path is rebuilt from the parsed date in yyyy-MM-dd form, so
                                // only folders named exactly that way are found. A failed delete
                                // is swallowed and the loop goes on.
                                folderPath = Path.Combine(backupRoot, nres[i].ToString("yyyy-MM-dd"));
                                try
                                {
                                    iPod.FileSystem.DeleteItem(folderPath);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Local-disk branch. It applies the same keep-three rule, but deletion still goes
                // through iPod.FileSystem.DeleteItem.
                string[] directoryList = Directory.GetDirectories(backupRoot);
                if (directoryList != null && directoryList.Count() > 0)
                {
                    List<DateTime> result = new List<DateTime>();
                    foreach (var item in directoryList)
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(item);
                        if (!dirInfo.Name.EndsWith("-original"))
                        {
                            //判断备份文件是否满足年月日模式,剔除mdbackup文件,
                            try
                            {
                                result.Add(Convert.ToDateTime(dirInfo.Name));
                            }
                            catch
                            {
                            }
                        }
                    }

                    //按日期倒着排序
                    List<DateTime> nres = result.OrderByDescending(x => x.Year).ThenByDescending(x => x.Month).ThenByDescending(x => x.Day).ToList();
                    if (nres != null)
                    {
                        string folderPath = "";
                        for (int i = 0; i < nres.Count; i++)
                        {
                            if (i >= 3)
                            {
                                // Same name rebuilding as the device branch. Only yyyy-MM-dd named
                                // folders match.
                                folderPath = Path.Combine(backupRoot, nres[i].ToString("yyyy-MM-dd"));
                                try
                                {
                                    iPod.FileSystem.DeleteItem(folderPath);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 创建路径文件夹
        /// </summary>
        /// <param name="backupFolder">备份文件夹路径</param>
        /// <param name="fileRootPath">文件路径</param>
        /// <returns></returns>
        private static string CreateDictory(IPod iPod, string backupFolder, string fileRootPath)
        {
            // If fileRootPath has no segments, backupFolder is returned unchanged.
            string resultPath = backupFolder;
            // Paths not starting with '/' are taken to carry the drive letter, which is removed so
            // only the relative folders are rebuilt.
            if (!fileRootPath.StartsWith("/"))
            {
                fileRootPath = fileRootPath.Replace(iPod.FileSystem.DriveLetter, "");
            }

            // Normalises both separators to '\\' and drops empty pieces, so leading, trailing or
            // doubled separators add no empty folder.
            string[] folderList = fileRootPath.Replace("/", "\\").Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (folderList.Length > 0)
            {
                foreach (var folder in folderList)
                {
                    // Each segment is appended and created if missing, one level at a time. For
                    // example, backupFolder X and root '\\A\\B' create X\\A and then X\\A\\B, and
                    // X\\A\\B is returned.
                    resultPath = Path.Combine(resultPath, folder);
                    if (!iPod.FileSystem.DirectoryExists(resultPath))
                    {
                        iPod.FileSystem.CreateDirectory(resultPath);
                    }
                }
            }

            return resultPath;
        }
        /// <summary>
        /// 得到需要备份数据文件的文件夹名称
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, List<string>> CreateFileNameDirectory()
        {
            // Builds a new dictionary on every call. Only the constructor's first call is kept in
            // the static field.
            Dictionary<string, List<string>> filePathDic = new Dictionary<string, List<string>>();
            filePathDic.Add(BackUpFileEnum.iTunesCDB.ToString(), new List<string>() { "iTunesCDB" });
            filePathDic.Add(BackUpFileEnum.SqliteDB.ToString(), new List<string>() { "Dynamic.itdb", "Extras.itdb", "Genius.itdb", "Library.itdb", "Locations.itdb", "Locations.itdb.cbk" });
            filePathDic.Add(BackUpFileEnum.IOS5SqliteDB.ToString(), new List<string>() { "MediaLibrary.sqlitedb", "MediaLibrary.sqlitedb-shm", "MediaLibrary.sqlitedb-wal" });
            filePathDic.Add(BackUpFileEnum.ArtworkDB.ToString(), new List<string>() { "ArtworkDB" });
            filePathDic.Add(BackUpFileEnum.iTunesDB.ToString(), new List<string>() { "iTunesDB" });
            filePathDic.Add(BackUpFileEnum.Ringtone.ToString(), new List<string>() { "Ringtones.plist" });
            filePathDic.Add(BackUpFileEnum.iBooks.ToString(), new List<string>() { "iBooksData2.plist", "iBooks.plist", "Books.plist" });
            filePathDic.Add(BackUpFileEnum.iTunesSD.ToString(), new List<string>() { "iTunesSD" });
            filePathDic.Add(BackUpFileEnum.PhotoDB.ToString(), new List<string>() { "Photos.sqlite", "Photos.sqlite-shm", "Photos.sqlite-wal" });
            filePathDic.Add(BackUpFileEnum.BackupFileLog.ToString(), new List<string>() { "AppleMobileBackup" });


            return filePathDic;
        }
        /// <summary>
        /// 获取所有备份文件夹的名称
        /// </summary>
        /// <param name="iPod">IPOD</param>
        /// <returns></returns>
        public List<FileInfoEntity> GetAllBackupFolderName(IPod iPod)
        {
            // Stays null when the iTunes folder or its Backup folder is missing, so callers must
            // check for null as well as for an empty list.
            List<FileInfoEntity> backupFolderList = null;
            string iTunesFiledPath = Path.Combine(iPod.FileSystem.DriveLetter, iPod.FileSystem.ITunesFolderPath);
            if (iPod.FileSystem.DirectoryExists(iTunesFiledPath))
            {
                string backupRootfilePath = Path.Combine(iTunesFiledPath, "Backup"); ;
                if (iPod.FileSystem.DirectoryExists(backupRootfilePath))
                {
                    backupFolderList = iPod.FileSystem.GetAllFolders(backupRootfilePath);
                }
            }

            return backupFolderList;
        }

        public static DBFileBackUp getInstence()
        {
            // Creates the instance on first use and returns that same object on every later call.
            if (_instence == null)
            {
                _instence = new DBFileBackUp();
                return _instence;
            }
            else
            {
                return _instence;
            }
        }

        private void RecursionRestore(IPod iPod, string CurrFolderPath, string filePath)
        {
            // Copies the folder tree at filePath onto CurrFolderPath. It recurses into each
            // non-empty subfolder and then copies this folder's own files.
            string tempCurrFolderPath = "";
            List<FileInfoEntity> allFolder = iPod.FileSystem.GetAllFolders(filePath);
            int allFileCount = 0;
            if (allFolder != null && allFolder.Count > 0)
            {
                List<FileInfoEntity> tempFolder = null, tempFile = null;
                foreach (var temp in allFolder)
                {
                    allFileCount = 0;

                    // A subfolder with no child folders and no files is skipped entirely, so empty
                    // backup folders are not recreated on the device.
                    tempFolder = iPod.FileSystem.GetAllFolders(temp.FilePath);
                    if (tempFolder != null)
                    {
                        allFileCount += tempFolder.Count;
                    }

                    tempFile = iPod.FileSystem.GetAllFiles(temp.FilePath);
                    if (tempFile != null)
                    {
                        allFileCount += tempFile.Count;
                    }

                    if (allFileCount > 0)
                    {
                        tempCurrFolderPath = Path.Combine(CurrFolderPath, temp.FileName);
                        if (!iPod.FileSystem.DirectoryExists(tempCurrFolderPath))
                        {
                            iPod.FileSystem.CreateDirectory(tempCurrFolderPath);
                        }

                        // Depth-first: the subfolder is restored fully before the next sibling.
                        // Paths the backup rebuilt from the device layout therefore land back at
                        // their original locations.
                        RecursionRestore(iPod, tempCurrFolderPath, temp.FilePath);
                    }
                }
            }

            // Files in the current folder are copied after all subfolders, into CurrFolderPath
            // itself.
            List<FileInfoEntity> tempFileList = iPod.FileSystem.GetAllFiles(filePath);
            if (tempFileList != null && tempFileList.Count > 0)
            {
                foreach (var temp in tempFileList)
                {
                    tempCurrFolderPath = Path.Combine(CurrFolderPath, temp.FileName);
                    // An existing device file is deleted before the copy, so the backup version
                    // replaces it.
                    if (iPod.FileSystem.FileExists(tempCurrFolderPath))
                    {
                        iPod.FileSystem.DeleteItem(tempCurrFolderPath);
                    }

                    // An exception here goes straight up to RestoreBackupFile, leaving the files
                    // copied so far in place.
                    iPod.FileSystem.CopyFile(temp.FilePath, tempCurrFolderPath);
                }
            }
        }

        /// <summary>
        /// 恢复备份的文件
        /// </summary>
        /// <param name="iPod">IPOD</param>
        /// <param name="BackupFileInfo">备份文件夹信息</param>
        /// <returns></returns>
        public bool RestoreBackupFile(IPod iPod, FileInfoEntity BackupFileInfo)
        {
            bool result = false;

            // The chosen backup folder, such as an entry from GetAllBackupFolderName, is copied
            // onto the drive letter root. Its inner folders carry the device path that
            // CreateDictory rebuilt.
            string backupFolder = BackupFileInfo.FilePath;
            if (iPod.FileSystem.DirectoryExists(backupFolder))
            {
                try
                {
                    // Returns true only if the whole tree copies without an exception. Any
                    // exception gives false, with earlier copies already applied.
                    RecursionRestore(iPod, iPod.FileSystem.DriveLetter, backupFolder);

                    result = true;
                }
                catch (Exception ex)
                {
                    string error = ex.StackTrace;
                }
            }

            return result;
        }
    }
}
