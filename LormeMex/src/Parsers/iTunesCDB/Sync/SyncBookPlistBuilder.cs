/*
 * Builds the book list for syncing to an iOS device as a plist-shaped dictionary whose "Books" key
 * holds one dictionary per book. A constructor picks add or delete mode, in delete mode records
 * the ids of the tracks to drop, and creates the local temp folder through InitBuilder.
 * LoadBookDataToDictionary then tries, in turn, the device's Books.plist, its Sync/Books.plist and
 * the device track list, copying each plist into the temp folder before parsing it. It then
 * appends the entries of the device's Purchases.plist. In delete mode, entries whose persistent id
 * is in the recorded list are left out of the parsed plist and of the track-built list.
 */
using System;
using System.Collections.Generic;
using LormeMex.Parsers.iTunesDB;
using IPhoneConnector;
using System.IO;
using System.Linq;
using VelraLixTools.Plist;
using VelraLixTools.Tool;
using VelraLixTools.SysLog;

namespace LormeMex.Parsers.iTunesCDB.Sync
{
    public partial class SyncBookPlistBuilder
    {
        private string _bookDB;
        private string _bookPlist;
        private string _bookshmDB;
        private string _bookwalDB;
        /// <summary>
        /// Add keeps every entry; Del filters out entries whose id is in _delPidList when reading
        /// the plist and when building from tracks.
        /// </summary>
        private BuilderType _builderType;
        /// <summary>
        /// Ids of the tracks to remove, stored as text: the track's DBId, or its PersistentID when
        /// the DBId is 0; empty in add mode.
        /// </summary>
        private List<string> _delPidList;
        private IPod _ipod;
        /// <summary>
        /// Local folder that device plists are copied into before parsing; empty until InitBuilder
        /// sets it to the common temp path plus "Book".
        /// </summary>
        private string _localTempFolder;
        private string _purchasesBookPlist;
        private string _syncPlist;

        /// <summary>
        /// Add-mode builder: nothing is filtered, and the local temp folder is created on disk
        /// before the constructor returns.
        /// </summary>
        public SyncBookPlistBuilder(IPod ipod)
        {
            #region ipod property

            _localTempFolder = "";
            // _bookPlist is read first, _syncPlist only when that yields nothing, and
            // _purchasesBookPlist is always read and appended.
            _syncPlist = "/Books/Sync/Books.plist";
            _bookPlist = "/Books/Books.plist";
            _purchasesBookPlist = "/Books/Purchases/Purchases.plist";
            _bookDB = "/Books/Sync/Database/OutstandingAssets_4.sqlite";
            _bookshmDB = "/Books/Sync/Database/OutstandingAssets_4.sqlite-shm";
            _bookwalDB = "/Books/Sync/Database/OutstandingAssets_4.sqlite-wal";

            #endregion
            _delPidList = new List<string>();

            _ipod = ipod;

            _builderType = BuilderType.Add;

            InitBuilder();
        }

        /// <summary>
        /// Delete-mode builder: DelTracks names the books to leave out of the rebuilt list; a null
        /// or empty list gives a delete-mode builder that filters nothing.
        /// </summary>
        public SyncBookPlistBuilder(IPod ipod, List<iTunesDB.Track> DelTracks)
        {
            #region ipod property

            _localTempFolder = "";
            _syncPlist = "/Books/Sync/Books.plist";
            _bookPlist = "/Books/Books.plist";
            _purchasesBookPlist = "/Books/Purchases/Purchases.plist";
            _bookDB = "/Books/Sync/Database/OutstandingAssets_4.sqlite";
            _bookshmDB = "/Books/Sync/Database/OutstandingAssets_4.sqlite-shm";
            _bookwalDB = "/Books/Sync/Database/OutstandingAssets_4.sqlite-wal";

            #endregion

            _delPidList = new List<string>();

            _ipod = ipod;

            _builderType = BuilderType.Del;

            if (DelTracks != null && DelTracks.Count > 0)
            {
                foreach (var item in DelTracks)
                {
                    // A DBId of 0 falls back to PersistentID, so a track with DBId 42 is recorded
                    // as "42" and one with DBId 0 as its PersistentID.
                    if (item.DBId == 0)
                    {
                        _delPidList.Add(item.PersistentID);
                    }
                    else
                    {
                        _delPidList.Add(item.DBId.ToString());
                    }
                }
            }

            InitBuilder();
        }

        /// <summary>
        /// Both existence checks look at the device file system through _ipod, not at the local
        /// disk.
        /// </summary>
        private bool CheckFileIsExist(string checkPath)
        {
            bool isExist = false;

            if (_ipod.FileSystem.FileExists(checkPath))
            {
                isExist = true;
            }

            return isExist;
        }

        private bool CheckFolderIsExist(string checkPath)
        {
            bool isExist = false;
            if (_ipod.FileSystem.DirectoryExists(checkPath))
            {
                isExist = true;
            }

            return isExist;
        }

        /// <summary>
        /// Takes the major version from the device version string: "8.1" gives 8 and true, "7.0.4"
        /// gives 7 and false; a null or non-numeric version is caught, becomes 0 and gives false.
        /// </summary>
        private bool CheckIsHigthVersion()
        {
            string version = _ipod.DeviceInfo.Version;
            int realVersion = 0;

            try
            {
                realVersion = Convert.ToInt32(version.Split('.')[0]);
            }
            catch
            {
                realVersion = 0;
            }

            return realVersion > 7;
        }

        /// <summary>
        /// Copies a device file to a local path and returns the path actually written, or an empty
        /// string when either argument is empty, the device file is missing or no usable target
        /// path could be made.
        /// </summary>
        private string CopyDeviceFileToTargetPath(string sourcePath, string targetPath)
        {
            string localFilePath = "";

            if (string.IsNullOrEmpty(sourcePath))
            {
                LogMessager.WriteInfo("Copy File Source Path Is Null.");
                return localFilePath;
            }

            if (string.IsNullOrEmpty(targetPath))
            {
                LogMessager.WriteInfo("Copy File Target Path Is Null.");
                return localFilePath;
            }


            if (_ipod.FileSystem.FileExists(sourcePath))
            {
                // An existing local file is deleted first; if the delete throws, the copy goes to
                // a timestamp-named sibling from CreateNewFilePath instead, so callers must use
                // the returned path rather than targetPath.
                if (File.Exists(targetPath))
                {
                    try
                    {
                        File.Delete(targetPath);

                        localFilePath = targetPath;
                    }
                    catch (Exception)
                    {
                        localFilePath = CreateNewFilePath(targetPath);

                        LogMessager.WriteInfo("Delete File Is Failed.");
                    }
                }
                else
                {
                    localFilePath = targetPath;
                }

                if (!string.IsNullOrEmpty(localFilePath))
                {
                    _ipod.FileSystem.CopyFileFromDevice(sourcePath, localFilePath);

                    return localFilePath;
                }
                else
                {
                    LogMessager.WriteInfo("Create Final File Path Is Failed.");

                    return localFilePath;
                }
            }
            else
            {
                localFilePath = "";

                LogMessager.WriteInfo("Device File NotExist.");

                return localFilePath;
            }
        }

        /// <summary>
        /// Builds a {"Books": [...]} dictionary from device tracks, used when neither device plist
        /// gives any data; tracks whose book file or folder is missing on the device are skipped.
        /// </summary>
        private Dictionary<string, object> CreateBooksTrackSyncPlist(IEnumerable<Track> tracks)
        {
            Dictionary<string, object> bookPlistDic = new Dictionary<string, object>();

            List<object> bookDatas = new List<object>();

            string md5Str = "";

            foreach (var item in tracks)
            {
                // Reset per track so a hash from the previous book is never attached to this one.
                md5Str = "";

                if (_builderType == BuilderType.Del)
                {
                    // In delete mode a track is dropped when its DBId text or its PersistentID
                    // equals an entry of _delPidList; DBId.ToString() is never empty, so the first
                    // check always passes.
                    string tempPid = item.DBId.ToString();

                    if (!string.IsNullOrEmpty(tempPid) && !string.IsNullOrEmpty(_delPidList.Find(d => d == tempPid || d == item.PersistentID)))
                    {
                        continue;
                    }
                }

                Dictionary<string, object> bookDic = new Dictionary<string, object>();

                // PDF books are single files on the device, and the hash comes from the whole
                // file's bytes.
                if (item.MediaType == MediaType.PDFBooks)
                {
                    if (!CheckFileIsExist(item.FilePath))
                    {
                        continue;
                    }

                    bookDic.Add("Extension", "pdf");
                    bookDic.Add("Kind", "unknown");
                    bookDic.Add("MIME Type", "application/pdf");

                    byte[] fileData = ReadFileByte(item.FilePath);

                    if (fileData != null && fileData.Count() > 0)
                    {
                        md5Str = CommonTools.GetFileMd5(fileData);
                    }
                    else
                    {
                        LogMessager.WriteInfo("Read " + item.Title + ".pdf md5 is error.");
                    }
                }
                else
                {
                    // Other books are expected as folders on the device; the hash comes from the
                    // EPUB's OPF file located by GetEPUBopfPath, not from the whole book.
                    if (!CheckFolderIsExist(item.FilePath))
                    {
                        continue;
                    }

                    bookDic.Add("Album", item.Album);
                    bookDic.Add("Artist", item.Artist);
                    bookDic.Add("Extension", "epub");
                    bookDic.Add("Genre", item.Genre);
                    bookDic.Add("Kind", "ebook");
                    bookDic.Add("MIME Type", "application/epub+zip");

                    // Devices with a major version above 7 get two extra keys.
                    if (CheckIsHigthVersion())
                    {
                        bookDic.Add("Flavor", "pluspub");
                        bookDic.Add("Page Progression Direction", "default");
                    }

                    string epubopfPath = GetEPUBopfPath(item.FilePath);

                    if (!string.IsNullOrEmpty(epubopfPath))
                    {
                        byte[] fileData = ReadFileByte(epubopfPath);

                        if (fileData != null && fileData.Count() > 0)
                        {
                            md5Str = CommonTools.GetFileMd5(fileData);
                        }
                        else
                        {
                            LogMessager.WriteInfo("Read " + item.Title + ".epub md5 is error.");
                        }
                    }
                    else
                    {
                        LogMessager.WriteInfo("Read " + item.Title + ".epub md5 is error.");
                    }
                }

                // Every kept entry gets these four keys; Persistent ID is the DBId as text, even
                // when the delete list matched on PersistentID.
                bookDic.Add("Has Artwork", true);
                bookDic.Add("Is Protected", false);
                bookDic.Add("Name", item.Title);
                bookDic.Add("Persistent ID", item.DBId.ToString());

                // Package Hash is left out when no hash could be computed, rather than written as
                // an empty string.
                if (!string.IsNullOrEmpty(md5Str))
                {
                    bookDic.Add("Package Hash", md5Str);
                }

                bookDatas.Add(bookDic);
            }

            bookPlistDic.Add("Books", bookDatas);

            return bookPlistDic;
        }

        /// <summary>
        /// Creates the local "Book" folder under the common temp path if it does not exist; called
        /// once per builder through InitBuilder.
        /// </summary>
        private void CreateLocalSaveTempPath()
        {
            string localTempFolder = CommonTools.GetLocalSaveTempPath();

            _localTempFolder = Path.Combine(localTempFolder, "Book");

            if (!Directory.Exists(_localTempFolder))
            {
                Directory.CreateDirectory(_localTempFolder);
            }
        }

        /// <summary>
        /// Returns a path in the same folder named by the current local time as yyyyMMddHHmmss plus
        /// the original extension, so Books.plist becomes a 14-digit name ending in .plist; two
        /// calls in the same second give the same name, and any exception gives an empty string.
        /// </summary>
        private string CreateNewFilePath(string filePath)
        {
            string newFilePath = "";

            try
            {
                string folderPath = Path.GetDirectoryName(filePath);

                string filedExtension = Path.GetExtension(filePath);

                string newFileName = DateTime.Now.ToString("yyyyMMddHHmmss") + filedExtension;

                newFilePath = Path.Combine(folderPath, newFileName);

                return newFilePath;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Lists the files directly in the book folder on the device, takes the first whose path
        /// does not contain META-INF, and asks the device for the OPF path from it; an empty or
        /// null listing gives an empty string.
        /// </summary>
        private string GetEPUBopfPath(string bookPath)
        {
            string opfpath = "";

            IPhoneConnector.IPhone iPhone = _ipod.iPhoneObject;

            var fileList = iPhone.GetItemsInDirectory(bookPath, DirectoryItems.Files);

            if (fileList == null || fileList.Count <= 0)
            {
                return opfpath;
            }
            var realBookPath = fileList.Find(f => !f.Path.Contains("META-INF"));

            opfpath = iPhone.GetBookOPFfilePath(realBookPath.Path);

            return opfpath;
        }

        private void InitBuilder()
        {
            CreateLocalSaveTempPath();
        }

        /// <summary>
        /// Returns the book list for the device, always with a "Books" key: the first of the device
        /// Books.plist, the Sync/Books.plist and the device tracks to give a non-null, non-empty
        /// dictionary (a parsed plist with an empty "Books" list still counts), or an empty list
        /// when all three give nothing, with purchased books appended.
        /// </summary>
        public Dictionary<string, object> LoadBookDataToDictionary()
        {
            Dictionary<string, object> bookOriginalDataDic = null;

            // Both device plists are copied to this same local file, so the second copy replaces
            // the first.
            string localSaveTmpPList = Path.Combine(_localTempFolder, "Books.plist");

            string tmpLocalFilePath = "";

            if (CheckFileIsExist(_bookPlist))
            {
                tmpLocalFilePath = CopyDeviceFileToTargetPath(_bookPlist, localSaveTmpPList);

                if (!string.IsNullOrEmpty(tmpLocalFilePath))
                {
                    bookOriginalDataDic = ReadBookPlistFile(tmpLocalFilePath);
                }
            }

            if (bookOriginalDataDic == null || bookOriginalDataDic.Count == 0)
            {
                if (CheckFileIsExist(_syncPlist))
                {
                    tmpLocalFilePath = CopyDeviceFileToTargetPath(_syncPlist, localSaveTmpPList);

                    if (!string.IsNullOrEmpty(tmpLocalFilePath))
                    {
                        bookOriginalDataDic = ReadBookPlistFile(tmpLocalFilePath);
                    }
                }
            }

            // Falls back to device tracks of type Books or PDFBooks whose IsDirty flag is false.
            if (bookOriginalDataDic == null || bookOriginalDataDic.Count == 0)
            {
                var tracks = _ipod.Tracks;

                if (tracks != null && tracks.Count > 0)
                {
                    var clouds = from track in tracks.BindingList where (track.MediaType == MediaType.Books || track.MediaType == MediaType.PDFBooks) && track.IsDirty == false select track;

                    if (clouds != null && clouds.Count() > 0)
                    {
                        bookOriginalDataDic = CreateBooksTrackSyncPlist(clouds);
                    }
                    else
                    {
                        LogMessager.WriteInfo("2. Device TrackList Not Books Data");
                    }
                }
                else
                {
                    LogMessager.WriteInfo("1. Device TrackList Not Books Data");
                }
            }

            if (bookOriginalDataDic == null || bookOriginalDataDic.Count == 0)
            {
                bookOriginalDataDic = new Dictionary<string, object>();

                List<object> empBooksDatas = new List<object>();

                bookOriginalDataDic.Add("Books", empBooksDatas);
            }

            var puchasesBooks = ReadPurchasesBook();

            // Purchased entries are appended to the "Books" list as read from Purchases.plist,
            // without the delete-mode filter or Path removal that ReadBookPlistFile applies; a
            // "Books" value that is not a List<object> is replaced by a new list holding only the
            // purchases.
            if (puchasesBooks != null && puchasesBooks.Count > 0 && bookOriginalDataDic.ContainsKey("Books"))
            {
                var tmpBookDatas = bookOriginalDataDic["Books"] as List<object>;

                if (tmpBookDatas == null)
                {
                    tmpBookDatas = new List<object>();
                }

                tmpBookDatas.AddRange(puchasesBooks);

                bookOriginalDataDic["Books"] = tmpBookDatas;
            }

            return bookOriginalDataDic;
        }

        /// <summary>
        /// Parses a local book plist and returns a new {"Books": [...]} dictionary, or null when
        /// the path is empty, the file is missing, parsing fails, the root has no "Books" key or
        /// walking the entries throws.
        /// </summary>
        private Dictionary<string, object> ReadBookPlistFile(string plistPath)
        {
            Dictionary<string, object> booksPlistDic = null;

            if (!string.IsNullOrEmpty(plistPath))
            {
                if (!File.Exists(plistPath))
                {
                    return null;
                }

                object bookOriginalData = null;

                try
                {
                    bookOriginalData = PListReadWrite.readPlist(plistPath);
                }
                catch (Exception)
                {
                    LogMessager.WriteInfo("Read Book Plist Data Is Error");

                    bookOriginalData = null;
                }


                if (bookOriginalData != null)
                {
                    var tmpBookOriginalDic = bookOriginalData as Dictionary<string, object>;

                    if (tmpBookOriginalDic.ContainsKey("Books"))
                    {
                        booksPlistDic = new Dictionary<string, object>();

                        List<object> tmpBookDatas = new List<object>();

                        try
                        {
                            var bookDatas = tmpBookOriginalDic["Books"] as List<object>;

                            foreach (var item in bookDatas)
                            {
                                // Entries that are not dictionaries are dropped.
                                var tmpBookDic = item as Dictionary<string, object>;

                                if (tmpBookDic != null)
                                {
                                    if (_builderType == BuilderType.Del)
                                    {
                                        // In delete mode an entry is skipped only when its
                                        // Persistent ID text exactly equals an entry of
                                        // _delPidList.
                                        if (tmpBookDic.ContainsKey("Persistent ID"))
                                        {
                                            string tempPid = tmpBookDic["Persistent ID"] == null ? "" : tmpBookDic["Persistent ID"].ToString();

                                            if (!string.IsNullOrEmpty(tempPid) && !string.IsNullOrEmpty(_delPidList.Find(d => d == tempPid)))
                                            {
                                                continue;
                                            }
                                        }
                                    }

                                    if (tmpBookDic.ContainsKey("Path"))
                                    {
                                        string bookPath = tmpBookDic["Path"] == null ? "" : tmpBookDic["Path"].ToString();

                                        // Entries whose Path mentions Purchases are copied without
                                        // their Path key; all other entries are kept as they are,
                                        // including their Path.
                                        if (!string.IsNullOrEmpty(bookPath) && bookPath.Contains("Purchases"))
                                        {
                                            Dictionary<string, object> tempBookDic = new Dictionary<string, object>();

                                            foreach (var item2 in tmpBookDic)
                                            {
                                                if (item2.Key != "Path")
                                                {
                                                    tempBookDic.Add(item2.Key, item2.Value);
                                                }
                                            }

                                            tmpBookDatas.Add(tempBookDic);
                                        }
                                        else
                                        {
                                            tmpBookDatas.Add(tmpBookDic);
                                        }
                                    }
                                    else
                                    {
                                        tmpBookDatas.Add(tmpBookDic);
                                    }
                                }
                            }

                            booksPlistDic.Add("Books", tmpBookDatas);


                            return booksPlistDic;
                        }
                        catch (Exception ex)
                        {
                            booksPlistDic = null;

                            LogMessager.WriteInfo("Read Book Plist Data Is Error. Exception:" + ex.Message);

                            return booksPlistDic;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Copies the device Purchases.plist locally and returns its "Books" list, or null when
        /// parsing fails or yields nothing; when the device file is missing, the local path stays
        /// empty before the read.
        /// </summary>
        private List<object> ReadPurchasesBook()
        {
            string localPurchasePlistPath = "";

            object bookOriginalData = null;

            string localSaveTmpPList = Path.Combine(_localTempFolder, "Purchases.plist");

            if (CheckFileIsExist(_purchasesBookPlist))
            {
                localPurchasePlistPath = CopyDeviceFileToTargetPath(_purchasesBookPlist, localSaveTmpPList);
            }

            try
            {
                bookOriginalData = PListReadWrite.readPlist(localPurchasePlistPath);
            }
            catch (Exception)
            {
                LogMessager.WriteInfo("Read Book Plist Data Is Error");

                bookOriginalData = null;
            }

            List<object> bookDatas = null;

            if (bookOriginalData == null)
            {
                return null;
            }
            else
            {
                var tmpBookOriginalDic = bookOriginalData as Dictionary<string, object>;

                // A root without a "Books" key, or whose value is not a List<object>, gives null.
                if (tmpBookOriginalDic.ContainsKey("Books"))
                {
                    bookDatas = tmpBookOriginalDic["Books"] as List<object>;
                }

                return bookDatas;
            }
        }
    }
}
