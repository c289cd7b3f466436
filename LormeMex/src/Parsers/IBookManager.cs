/*
 * Builds a PC-side view of the books on one connected device. It copies the book plists and SQLite
 * databases from the device into a per-device temp folder, parses them into Track objects and
 * collection entries, and loads or generates cover thumbnails. The constructor sets the local
 * paths and checks whether the books app is installed. RefreshBooksData then empties the temp
 * folder, rebuilds the collections (which copies the app database and sets IsCollectionEnabled)
 * and runs GetiBooksByPlist, which fills the shared BookTracks list, assigns collection keys and
 * loads artwork. Callers query by collection through GetCollectionBooks, and DeleteCollectionItem
 * edits the local database copy and pushes it back to the device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;

using System.Data.SQLite;
using IPhoneConnector;
using VelraLixTools.Plist;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Parsers.Application;
using VelraLixTools.Tool;
using VelraLixTools.SysLog;
using Microsoft.WindowsAPICodePack.Shell;
using System.Drawing.Imaging;
using System.Drawing;
using System.Linq;
using LormeMex.Parsers.Books;

namespace LormeMex.Parsers
{
    /// <summary>
    /// One instance serves one device. The *OnPc path fields and BookTracks are reused across
    /// refreshes, so any method that reads a local copy relies on CopyPlistToPcTemp or
    /// CopyBookDBToPcTemp having run in the current temp folder.
    /// </summary>
    public class IBookManager
    {
        #region variant

        /// <summary>
        /// The /Documents and /Library paths in this class are read only while a connection opened
        /// with this key through AppConnection is active. The /Books paths are reached through
        /// FileSystem without it.
        /// </summary>
        private const string _iBookAppkey = "com.apple.iBooks";
        /// <summary>
        /// Device path of the app's collection database. Its -shm and -wal siblings are copied
        /// together with it, and removed before it is replaced in DeleteCollectionItem.
        /// </summary>
        private const string _iBookAppSqliteDbOnDevice = "/Documents/BKLibrary_database/iBooks_v10252011_2152.sqlite";
        private const string _iBookPlistOnDevice = "/Books/Books.plist";
        /// <summary>
        /// Device database that CaculateiBooksSize queries for ZCOMPUTEDSIZE by persistent ID. It
        /// only supplies book sizes.
        /// </summary>
        private const string _iBookSqliteDbOnDevice = "/Books/Sync/Database/OutstandingAssets_4.sqlite";
        private const string _iBookSyncPlistOnDevice = "/Books/Sync/Books.plist";
        private const string _PurchasedBookPlistOnDevice = "/Books/Purchases/Purchases.plist";
        /// <summary>
        /// Set once by HasInstallediBook from the constructor. CopyBookDBToPcTemp refuses to copy
        /// while it is false.
        /// </summary>
        bool _hasInstalled = false;
        IPod _ipod = null;
        /// <summary>
        /// True only after CreateBooksCollections has copied the app database. While it is false,
        /// MacthCollectionBooksData leaves every track's collection key untouched.
        /// </summary>
        bool _isCollectionEnabled = false;
        /// <summary>
        /// Every parsed book. ConvertDictionaryToBookTracks skips persistent IDs that are already
        /// present, so when a book appears in more than one plist, the plist parsed first decides
        /// its fields.
        /// </summary>
        List<iTunesDB.Track> _bookTracks = new List<Track>();
        /// <summary>
        /// Local copy paths. CreateLocalFilePath points them at fixed names in BookTemp, and
        /// ResetLocalFilePath swaps one for a path in a fresh GUID subfolder when copying to the
        /// fixed name fails.
        /// </summary>
        string _iBookAppSqliteDbOnPc = "";
        /// <summary>
        /// Not const because it can be switched to the .4 cache name when the .5 file is absent on
        /// the device.
        /// </summary>
        string _iBookImageSqlite = "/Library/Caches/BKImageCache/ic-Shared.5.cache";
        string _iBookLocalImageSqlite = "";
        string _iBookPlistOnPc = "";
        string _iBookSqliteDbOnPc = "";
        string _iBookSyncPlistOnPc = "";
        string _purchasedBookPlistOnPc = "";
        /// <summary>
        /// CreateBooksCollections replaces this with a new list sorted by SortKey.
        /// </summary>
        List<IBookCollection> _bookCollectionList = new List<IBookCollection>();

        #endregion variant

        #region constructor

        /// <summary>
        /// The order matters. CreateLocalFilePath needs _ipod's serial number through
        /// GetTempFilePath. HasInstallediBook dereferences _ipod.AppTools, so passing a null device
        /// throws NullReferenceException here.
        /// </summary>
        public IBookManager(IPod ipod)
        {
            this._ipod = ipod;
            this._bookTracks = new List<Track>();
            this.CreateLocalFilePath();
            this.HasInstallediBook();
        }

        #endregion constructor

        #region property

        /// <summary>
        /// CreateBooksCollections assigns a new list on each run, so a reference taken from this
        /// getter earlier stops reflecting later refreshes.
        /// </summary>
        public List<IBookCollection> BookCollectionList
        {
            get { return this._bookCollectionList; }
            set { this._bookCollectionList = value; }
        }

        /// <summary>
        /// The property and the field are the same list. ConvertDictionaryToBookTracks adds through
        /// the field and the other methods go through the property, so the setter redirects both.
        /// </summary>
        public List<Track> BookTracks
        {
            get { return this._bookTracks; }
            set { this._bookTracks = value; }
        }

        public bool HasInstalled
        {
            get
            {
                return this._hasInstalled;
            }
            set
            {
                this._hasInstalled = value;
            }
        }

        public bool IsCollectionEnabled
        {
            get { return this._isCollectionEnabled; }
            set { this._isCollectionEnabled = value; }
        }

        #endregion property

        #region method

        /// <summary>
        /// Add book to all books.
        /// </summary>
        /// <param name="track"></param>
        public void AddiBooksToAllBooks(Track track)
        {
            // Null is ignored. Unlike the plist parsing, this does no duplicate check on the
            // persistent ID.
            if (track != null)
            {
                BookTracks.Add(track);
            }
        }

        /// <summary>
        /// Calculates the i book size.
        /// </summary>
        /// <param name="ibookSize">Size of the ibook.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="type">The type.</param>
        private void CaculateiBookSize(ref long ibookSize, string filePath, MediaType type)
        {
            // Chooses the query by media type: PDFBooks go to GetPDFfileSize, and everything else
            // (EPUB packages, which the parser checks as directories) goes to GetEPUBFileSize. The
            // size comes back through the ref parameter.
            IPhone phone = this._ipod.iPhoneObject;
            if (type == MediaType.PDFBooks)
            {
                phone.GetPDFfileSize(filePath, ref ibookSize);
            }
            else
            {
                phone.GetEPUBFileSize(filePath, ref ibookSize);
            }
        }

        /// <summary>
        /// Calculates the i books size.
        /// </summary>
        /// <param name="track">The track.</param>
        /// <returns></returns>
        private long CaculateiBooksSize(Track track)
        {
            // Returns 0 when the local outstanding-assets copy is missing, when the query finds no
            // usable value and the device fallback gives nothing, or when an exception is caught.
            long size = 0;
            bool isStatus;
            isStatus = !String.IsNullOrEmpty(this._iBookSqliteDbOnPc);
            if (isStatus)
            {
                isStatus = File.Exists(this._iBookSqliteDbOnPc);
            }
            if (isStatus)
            {
                try
                {
                    SQLiteConnection connection = new SQLiteConnection("Data Source=" + this._iBookSqliteDbOnPc + ";Version=3;");
                    connection.Open();
                    // The persistent ID is passed as a parameter rather than concatenated, so IDs
                    // with quotes cannot break the SQL.
                    using (SQLiteCommand cmd = new SQLiteCommand("select ZCOMPUTEDSIZE from ZBCINSTALLEDASSET where zpersistentid=@pid", connection))
                    {
                        cmd.Parameters.AddWithValue("@pid", track.PersistentID);
                        SQLiteDataReader rdr = cmd.ExecuteReader();
                        // If several rows match, the last row's value is kept.
                        while (rdr.Read())
                        {
                            // A NULL column yields 0, which triggers the on-device size query
                            // below.
                            size = rdr["ZCOMPUTEDSIZE"] == DBNull.Value ? 0 : long.Parse(rdr["ZCOMPUTEDSIZE"].ToString());
                        }
                    }
                    // Falls back to asking the device only when the database gave 0 and the
                    // track's path exists there. GetiBookFileSize keeps the /Books prefix that the
                    // parser already added.
                    isStatus = size == 0 && this._ipod.FileSystem.FileExists(track.FilePath);
                    if (isStatus)
                    {
                        size = GetiBookFileSize(track.FilePath, track.MediaType);
                    }
                    connection.Close();
                }
                catch (Exception ex1)
                {
                    // Failures are only logged, and size keeps whatever was read before the
                    // exception.
                    LogMessager.WriteInfo("Query Book DataBase Exception:" + ex1.Message);
                }
            }
            return size;
        }

        /// <summary>
        /// Reads the cached PDF artwork image.
        /// </summary>
        /// <param name="bookTrack">The book track.</param>
        /// <returns></returns>
        public byte[] CheckKPDFArtworkImage(Track bookTrack)
        {
            // Returns null when the track is null, when the local Thumbnails folder is missing
            // (ReadBookAlbumImage creates it), or when the device thumbnail folder or the
            // <PersistentID>.png file is absent. So artwork only shows up after GetiBooksByPlist
            // has run for this temp folder.
            if (bookTrack == null)
            {
                return null;
            }
            string itemArtworkPath = Path.Combine(GetTempFilePath(), "Thumbnails");
            if (!Directory.Exists(itemArtworkPath))
            {
                return null;
            }
            string devideArtworkPath = "/Books/Thumbnails";
            if (!_ipod.FileSystem.DirectoryExists(devideArtworkPath))
            {
                return null;
            }
            byte[] artworkData = null;
            // The cached file is looked up through the device file system, using the device
            // thumbnails folder.
            var fileName = bookTrack.PersistentID + ".png";
            var artworkFilePath = devideArtworkPath + "/" + fileName;
            if (_ipod.FileSystem.FileExists(artworkFilePath))
            {
                artworkData = ReadDeviceFileToBytes(artworkFilePath);
            }
            return artworkData;
        }

        /// <summary>
        /// Cleans the temp files.
        /// </summary>
        private void CleanTempFiles()
        {
            // Removes the whole BookTemp folder recursively, including GUID fallback subfolders
            // and local thumbnails. A failed delete is only logged, and the refresh carries on.
            string localPath = this.GetTempFilePath();
            if (Directory.Exists(localPath))
            {
                this.DeleteTempDirectory(localPath, true);
            }
        }

        /// <summary>
        /// Copies the book DB to pc temp.
        /// </summary>
        /// <returns></returns>
        private bool CopyBookDBToPcTemp()
        {
            // Returns false when there is no device object, when the app is not installed, or when
            // AppConnection fails. The app database path can only be reached while that connection
            // is open, so all copies happen between AppConnection and CloseAppConnection.
            bool status = false;
            bool isStatus;
            if (this._ipod != null)
            {
                if (this._ipod.iPhoneObject == null)
                {
                    return false;
                }
                isStatus = this.HasInstalled;
                if (!isStatus)
                {
                    return false;
                }
                status = this._ipod.iPhoneObject.AppConnection(_iBookAppkey);
                isStatus = status;
                if (isStatus)
                {
                    //Sync books will be copy from outstandingAssets database.there are not include in iBook appDatabase
                    status = this.CopyFileFromDevice(_iBookAppSqliteDbOnDevice, this._iBookAppSqliteDbOnPc);
                    isStatus = !status;
                    if (isStatus)
                    {
                        this._iBookAppSqliteDbOnPc = this.ResetLocalFilePath("iBooks_v10252011_2152.sqlite");
                        status = this.CopyFileFromDevice(_iBookAppSqliteDbOnDevice, this._iBookAppSqliteDbOnPc);
                    }
                    isStatus = status;
                    //try copy db wal and shm file
                    if (isStatus)
                    {
                        // SQLite keeps recent writes in the -wal file until a checkpoint, so
                        // copying both sidecars lets the local copy show the latest collections.
                        // When they don't exist, CopyFileFromDevice just logs and returns false,
                        // and that result is ignored.
                        this.CopyFileFromDevice(_iBookAppSqliteDbOnDevice + "-shm", this._iBookAppSqliteDbOnPc + "-shm");
                        this.CopyFileFromDevice(_iBookAppSqliteDbOnDevice + "-wal", this._iBookAppSqliteDbOnPc + "-wal");
                    }
                    this._ipod.iPhoneObject.CloseAppConnection();
                    return true;
                }
                else
                {
                    LogMessager.WriteInfo("Open iBooks App Is Error.");
                }
            }
            return status;
        }

        /// <summary>
        /// Copies the file from device.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        /// <param name="targerPath">The targer path.</param>
        /// <returns></returns>
        private bool CopyFileFromDevice(string sourcePath, string targerPath)
        {
            // Returns true only when the source exists on the device and the device copy does not
            // throw. An existing target is deleted first; if that delete fails it is only logged,
            // the copy is still attempted, and a failure there returns false so callers retry
            // under ResetLocalFilePath.
            bool status = true;
            bool isStatus = this._ipod.FileSystem.FileExists(sourcePath);
            if (isStatus)
            {
                isStatus = File.Exists(targerPath);
                if (isStatus)
                {
                    try
                    {
                        File.Delete(targerPath);
                    }
                    catch
                    {
                        LogMessager.WriteInfo(targerPath + " file is locked.");
                    }
                }
                try
                {
                    this._ipod.FileSystem.CopyFileFromDevice(sourcePath, targerPath);
                    return true;
                }
                catch
                {
                    LogMessager.WriteInfo("Copy File Plist To PC Is Error.");
                    return false;
                }
            }
            LogMessager.WriteInfo(sourcePath + "NOT exist");
            return false;
        }

        /// <summary>
        /// Copies the plist to pc temp.
        /// </summary>
        /// <returns></returns>
        private bool CopyPlistToPcTemp()
        {
            // Each of the four copies gets one retry at a fresh GUID path. The result is true when
            // the main plist or the purchases plist was copied, and otherwise equals the sync
            // plist result. For example, main and purchases missing with sync present gives true,
            // and all three missing gives false.
            bool status = true;
            bool isPurchased = true;
            bool isSync = true;

            //get Plist
            status = this.CopyFileFromDevice(_iBookPlistOnDevice, this._iBookPlistOnPc);
            if (!status)
            {
                this._iBookPlistOnPc = this.ResetLocalFilePath("Books.plist");
                status = this.CopyFileFromDevice(_iBookPlistOnDevice, this._iBookPlistOnPc);
            }
            //get SyncPlist
            isSync = this.CopyFileFromDevice(_iBookSyncPlistOnDevice, this._iBookSyncPlistOnPc);

            if (!isSync)
            {
                this._iBookSyncPlistOnPc = this.ResetLocalFilePath("Books_Sync.plist");
                isSync = this.CopyFileFromDevice(_iBookSyncPlistOnDevice, this._iBookSyncPlistOnPc);
            }
            isPurchased = this.CopyFileFromDevice(_PurchasedBookPlistOnDevice, this._purchasedBookPlistOnPc);

            if (!isPurchased)
            {
                this._purchasedBookPlistOnPc = this.ResetLocalFilePath("Purchases.plist");
                isPurchased = this.CopyFileFromDevice(_PurchasedBookPlistOnDevice, this._purchasedBookPlistOnPc);
            }

            //get SqliteDb
            bool isSQLiteDB = CopyFileFromDevice(_iBookSqliteDbOnDevice, _iBookSqliteDbOnPc);
            if (!isSQLiteDB)
            {
                this._iBookSqliteDbOnPc = this.ResetLocalFilePath("OutstandingAssets_4.sqlite");
                isSQLiteDB = this.CopyFileFromDevice(_iBookSqliteDbOnDevice, this._iBookSqliteDbOnPc);
            }

            // try get shm and wal file
            if (isSQLiteDB)
            {
                CopyFileFromDevice(_iBookSqliteDbOnDevice + "-shm", this._iBookSqliteDbOnPc + "-shm");
                CopyFileFromDevice(_iBookSqliteDbOnDevice + "-wal", this._iBookSqliteDbOnPc + "-wal");
            }

            if (!status && !isPurchased)
            {
                return isSync;
            }
            return true;
        }

        /// <summary>
        /// Creates the books collections.
        /// </summary>
        public void CreateBooksCollections()
        {
            // The built-in entries use negative keys and negative SortKeys. After the final
            // OrderBy, All Books (-3) comes first, then the Books row (-2) or the PDF fallback
            // (-2), then Purchased (-1), then the PDFs row (0), then other collections by their
            // database sort key.
            List<IBookCollection> collectionsList = new List<IBookCollection>();
            //set default collection (all book,purchased book ,PDFs)
            IBookCollection allBook = new IBookCollection()
            {
                CollectionKey = -1,
                CollectionName = "All Books",
                CollectionType = CollectionEnum.AllBooks,
                SortKey = -3
            };
            collectionsList.Add(allBook);

            IBookCollection purchased = new IBookCollection()
            {
                CollectionKey = -2,
                CollectionName = "Purchased Books",
                CollectionType = CollectionEnum.Purchased,
                SortKey = -1
            };
            collectionsList.Add(purchased);

            // The app database is copied here, so this method must run before GetiBooksByPlist for
            // collection matching to work. RefreshBooksData keeps that order.
            this.IsCollectionEnabled = this.CopyBookDBToPcTemp();
            // Without the app database there are no user collections, only a synthetic PDF entry
            // that GetCollectionBooks serves by filtering on media type.
            if (!IsCollectionEnabled)
            {
                IBookCollection pdfs = new IBookCollection()
                {
                    CollectionKey = -3,
                    CollectionName = "PDF",
                    CollectionType = CollectionEnum.PDFs,
                    SortKey = -2
                };
                collectionsList.Add(pdfs);
            }
            else
            {
                if (File.Exists(this._iBookAppSqliteDbOnPc))
                {
                    SQLiteConnection conn = new SQLiteConnection
                        ("Data Source=" + this._iBookAppSqliteDbOnPc + ";Version=3;");
                    conn.Open();
                    try
                    {
                        // The query orders by abs(ZSORTKEY), but the list is re-sorted by SortKey
                        // at the end. OrderBy is stable, so rows with equal SortKey keep the query
                        // order.
                        using (SQLiteCommand cmd = new SQLiteCommand("select Z_PK,ZTITLE,ZSERVERSYNCUNIQUEID,ZSORTKEY from ZBKCOLLECTION order by abs(ZSORTKEY) Asc", conn))
                        {
                            SQLiteDataReader rdr = cmd.ExecuteReader();
                            while (rdr.Read())
                            {
                                IBookCollection row = new IBookCollection();
                                row.CollectionKey = rdr.GetInt32(0);
                                // A NULL title gives a collection with a null name.
                                row.CollectionName = DBNull.Value == rdr["ZTITLE"] ? null : rdr.GetString(1);
                                // The value is lower-cased so the substring tests below ignore
                                // case. "books" is tested before "pdfs", so an ID containing both
                                // becomes a Books collection.
                                var serverSyncUniqueID = DBNull.Value == rdr["ZSERVERSYNCUNIQUEID"] ? "" : rdr["ZSERVERSYNCUNIQUEID"].ToString().ToLower();
                                // A NULL sort key becomes 70000, which places such collections
                                // after those with smaller keys.
                                row.DbSortKey = DBNull.Value == rdr["ZSORTKEY"] ? 70000 : rdr.GetInt32(3);

                                if (serverSyncUniqueID.Contains("books"))
                                {
                                    row.CollectionType = CollectionEnum.Books;
                                    // The Books and PDFs rows get fixed sort keys so they stay
                                    // next to the built-in entries whatever their database order.
                                    row.SortKey = -2;
                                }
                                else if (serverSyncUniqueID.Contains("pdfs"))
                                {
                                    row.CollectionType = CollectionEnum.PDFs;
                                    row.SortKey = 0;
                                }
                                else
                                {
                                    row.CollectionType = CollectionEnum.Other;
                                    row.SortKey = DBNull.Value == rdr["ZSORTKEY"] ? 70000 : rdr.GetInt32(3);
                                }
                                collectionsList.Add(row);
                            }
                            rdr.Close();
                            rdr.Dispose();
                        }
                    }
                    catch (SQLiteException)
                    {
                        LogMessager.WriteInfo("iBooks_v10252011_2152.sqlite ,can not get ibook collection");
                    }
                    conn.Close();
                }
                else
                {
                    LogMessager.WriteInfo("Books App DataBase Not Exist.");
                }
            }
            // Sorting here rather than in SQL lets the built-in entries and the database rows be
            // ordered together.
            this._bookCollectionList = new List<IBookCollection>(collectionsList.OrderBy(p => p.SortKey));
        }

        /// <summary>
        /// Creates the local file path.
        /// </summary>
        private void CreateLocalFilePath()
        {
            // Resets every local path field to its fixed name in BookTemp, undoing any GUID
            // fallback from an earlier refresh. The folder is created first so the copies have
            // somewhere to land.
            string localPath = this.GetTempFilePath();
            if (!Directory.Exists(localPath))
            {
                Directory.CreateDirectory(localPath);
            }
            this._iBookPlistOnPc = Path.Combine(localPath, "Books.plist");
            this._iBookSyncPlistOnPc = Path.Combine(localPath, "Books_Sync.plist");
            this._purchasedBookPlistOnPc = Path.Combine(localPath, "Purchases.plist");
            this._iBookSqliteDbOnPc = Path.Combine(localPath, "OutstandingAssets_4.sqlite");
            this._iBookAppSqliteDbOnPc = Path.Combine(localPath, "iBooks_v10252011_2152.sqlite");
            this._iBookLocalImageSqlite = Path.Combine(localPath, "BKImageCache");
        }

        /// <summary>
        /// Deletes the collection item.
        /// </summary>
        /// <param name="collectionKey">The collection key.</param>
        /// <returns></returns>
        public bool DeleteCollectionItem(int collectionKey)
        {
            // Deletes one ZBKCOLLECTION row from the local copy by primary key, then replaces the
            // device database with the edited copy. It needs a copy made earlier by
            // CopyBookDBToPcTemp; without one it logs and returns false.
            bool status = false;
            if (File.Exists(this._iBookAppSqliteDbOnPc))
            {

                using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + this._iBookAppSqliteDbOnPc + ";Version=3;"))
                {
                    try
                    {
                        connection.Open();
                        using (SQLiteCommand cmd = new SQLiteCommand("delete from ZBKCOLLECTION where Z_PK=@PK", connection))
                        {
                            cmd.Parameters.AddWithValue("@PK", collectionKey);
                            // ExecuteNonQuery returns the affected row count. Any count other than
                            // 1 (0 for an unknown key) means nothing is pushed to the device and
                            // false is returned.
                            if (cmd.ExecuteNonQuery() == 1)
                            {
                                status = true;
                            }
                            else
                            {
                                status = false;
                            }
                        }
                        // The local connection is closed before the upload so the file handed to
                        // CopyFileToDevice is not held open by this connection.
                        connection.Close();
                        if (status)
                        {
                            //Remove wal  and shm  file on Ios
                            try
                            {
                                if (this._ipod.iPhoneObject.AppConnection(_iBookAppkey))
                                {
                                    try
                                    {
                                        // The device -shm and -wal files are removed before the
                                        // database is replaced, so an old write-ahead log is not
                                        // left next to the new file.
                                        if (this._ipod.iPhoneObject.ItemExists("/Documents/BKLibrary_database/iBooks_v10252011_2152.sqlite-shm"))
                                            this._ipod.iPhoneObject.DeleteFile("/Documents/BKLibrary_database/iBooks_v10252011_2152.sqlite-shm");
                                        if (this._ipod.iPhoneObject.ItemExists("/Documents/BKLibrary_database/iBooks_v10252011_2152.sqlite-wal"))
                                            this._ipod.iPhoneObject.DeleteFile("/Documents/BKLibrary_database/iBooks_v10252011_2152.sqlite-wal");

                                        // The device file is deleted, then the local copy is
                                        // uploaded in its place.
                                        if (this._ipod.iPhoneObject.ItemExists(_iBookAppSqliteDbOnDevice))
                                            this._ipod.iPhoneObject.DeleteFile(_iBookAppSqliteDbOnDevice);
                                        this._ipod.iPhoneObject.CopyFileToDevice(this._iBookAppSqliteDbOnPc, _iBookAppSqliteDbOnDevice);
                                    }
                                    finally
                                    {
                                        // CloseAppConnection runs in finally, so the app
                                        // connection is released even when a delete or the upload
                                        // throws.
                                        this._ipod.iPhoneObject.CloseAppConnection();
                                    }
                                }
                                else
                                {
                                    status = false;
                                }
                                // This returns false when the app connection failed to open and
                                // the device copy was never replaced.
                                return status;
                            }
                            catch (IOException ex)
                            {

                                // An IOException from the device calls is logged and reported as
                                // false.
                                LogMessager.WriteInfo("refresh db fail:" + _iBookAppSqliteDbOnDevice + ex);
                                status = false;
                            }
                        }
                        return status;
                    }
                    catch (SQLiteException ex)
                    {
                        LogMessager.WriteInfo("IBook delete collection exception:\n" + ex);
                        connection.Close();
                        status = false;
                    }
                    finally
                    {
                        connection.Close();
                    }
                    return status;
                }
            }
            else
            {
                LogMessager.WriteInfo(this._iBookAppSqliteDbOnPc + "Not exist!");
            }
            return false;
        }

        /// <summary>
        /// Deletes the temp directory.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="isRecursive">if set to <c>true</c> [is recursive].</param>
        private void DeleteTempDirectory(string directory, bool isRecursive)
        {
            // Errors are logged, not thrown, so a locked temp folder does not abort a refresh.
            try
            {
                if (Directory.Exists(directory))
                {
                    Directory.Delete(directory, isRecursive);
                }
            }
            catch
            {
                LogMessager.WriteInfo("Delete File is Failed, File Path:" + directory);
            }
        }

        /// <summary>
        /// Deletes the temp file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        private void DeleteTempFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch
            {
                LogMessager.WriteInfo("Delete File is Failed, File Path:" + filePath);
            }
        }

        /// <summary>
        /// Gets the book tracks.
        /// </summary>
        /// <param name="bookPid">The book pid.</param>
        /// <returns></returns>
        public Track GetBookTracks(string bookPid)
        {
            // Returns null for a null or empty ID, otherwise the first track whose PersistentID
            // matches. IDs loaded from plists are unique within BookTracks.
            if (string.IsNullOrEmpty(bookPid))
            {
                return null;
            }
            return this.BookTracks.Find(b => b.PersistentID == bookPid);
        }

        /// <summary>
        /// Gets the collection books.
        /// </summary>
        /// <param name="collectionKey">The collection key.</param>
        /// <returns></returns>
        public List<Track> GetCollectionBooks(int collectionKey, CollectionEnum collectionType)
        {
            // Returns null, not an empty list, when no books are loaded, so callers must check for
            // null. For AllBooks it returns BookTracks itself, so changing that list changes the
            // manager's state; the other cases return new lists from FindAll.
            if (BookTracks == null || BookTracks.Count <= 0)
            {
                return null;
            }
            switch (collectionType)
            {
                case CollectionEnum.AllBooks:
                    return BookTracks;
                case CollectionEnum.Books:
                    // Books and PDFs leave out purchased tracks, which appear under Purchased and
                    // All Books instead.
                    return BookTracks.FindAll(b => !b.IsPurchaseFile && b.MediaType == MediaType.Books);
                case CollectionEnum.PDFs:
                    return BookTracks.FindAll(b => !b.IsPurchaseFile && b.MediaType == MediaType.PDFBooks);
                case CollectionEnum.Purchased:
                    return BookTracks.FindAll(b => b.IsPurchaseFile);
                default:
                    // User collections match on the CollectionKey that MacthCollectionBooksData
                    // copied from ZBKCOLLECTIONMEMBER.
                    return BookTracks.FindAll(b => b.CollectionKey == collectionKey);
            }
        }

        /// <summary>
        /// Get iBook File Size
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <returns></returns>
        public long GetiBookFileSize(string filePath, MediaType mediaType)
        {
            // Paths not starting with "/Books" are taken as relative to the device books folder.
            // For example, "abc.epub" becomes "/Books/abc.epub", while "/Books/Purchases/x.pdf" is
            // used as it is. A null or empty path returns 0 without touching the device.
            long size = 0;
            if (!string.IsNullOrEmpty(filePath))
            {
                string filepath = filePath;
                if (!filePath.StartsWith("/Books"))
                {
                    filepath = "/Books/" + filePath;
                }
                this.CaculateiBookSize(ref size, filepath, mediaType);
            }
            return size;
        }

        /// <summary>
        /// Gets the i books by plist.
        /// </summary>
        public void GetiBooksByPlist()
        {
            // Parsing order matters. The main plist goes first, then the sync plist, then the
            // purchases plist, and because duplicates are skipped, a book in several of them keeps
            // the path and IsPurchaseFile of the earliest. Collection matching needs the finished
            // track list, and artwork loading comes last. Nothing is parsed if CopyPlistToPcTemp
            // reports failure.
            LogMessager.WriteInfo("Get iBooks Plist Data.");
            bool isSuccessed = CopyPlistToPcTemp();
            if (!isSuccessed)
            {
                LogMessager.WriteInfo("Get iBooks Files Is Failed.");
                return;
            }
            //1.Plist
            LogMessager.WriteInfo("Get Usually Books");
            this.GetUsuallyBooks();
            //2.Sync Plist
            LogMessager.WriteInfo("Get Sync Books");
            this.GetSyncBooks();
            LogMessager.WriteInfo("Get Purchased Books");
            this.GetPurchasedBooksPlist();
            LogMessager.WriteInfo("Macth Collection Book Type");
            this.MacthCollectionBooksData();
            LogMessager.WriteInfo("Read EPUB book album image");
            ReadBookAlbumImage();
        }

        /// <summary>
        /// Gets the PDF artwork image.
        /// </summary>
        /// <param name="bookTrack">The book track.</param>
        /// <returns></returns>
        public System.Drawing.Bitmap GetPDFArtworkImage(Track bookTrack)
        {
            // Copies the PDF to BookTemp/<PersistentID>.pdf, asks the shell for its thumbnail, and
            // deletes the temp copy. It returns null when no local copy exists. If ReadPDFImage
            // throws, the error is logged, null is returned, and the temp file stays. A null
            // bookTrack throws.
            string filePath = bookTrack.FilePath;
            string tempFileName = Path.Combine(GetTempFilePath(), bookTrack.PersistentID + ".pdf");
            if (_ipod.FileSystem.FileExists(filePath))
            {
                _ipod.FileSystem.CopyFileFromDevice(filePath, tempFileName);
            }
            if (!File.Exists(tempFileName))
            {
                return null;
            }
            System.Drawing.Bitmap bitmap = null;
            try
            {
                bitmap = ReadPDFImage(tempFileName);
                if (File.Exists(tempFileName))
                {
                    File.Delete(tempFileName);
                }
            }
            catch
            {
                LogMessager.WriteInfo("Delete Caches Books Is Error.");
            }
            return bitmap;
        }

        /// <summary>
        /// Gets the purchased books plist.
        /// </summary>
        public List<IBookEntity> GetPurchasedBooksPlist()
        {
            // Entries parsed here go into BookTracks with isPurchase set, so their paths get the
            // /Books/Purchases/ prefix and they are flagged IsPurchaseFile.
            List<IBookEntity> list = new List<IBookEntity>();
            if (File.Exists(this._purchasedBookPlistOnPc))
            {
                object obj = null;
                try
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(this._purchasedBookPlistOnPc);
                    // A zero-length file is not handed to the plist reader; obj stays null and the
                    // error branch logs it.
                    if (file.Length > 0)
                    {
                        obj = PListReadWrite.readPlist(this._purchasedBookPlistOnPc);
                    }
                }
                catch (IOException ioex)
                {
                    obj = null;
                    LogMessager.WriteInfo("plist corrupted! or IOex:" + ioex.ToString());
                }
                // The top level must be a dictionary, because ConvertDictionaryToBookTracks reads
                // its "Books" array.
                if (obj != null && obj is Dictionary<string, object>)
                {
                    this.ConvertDictionaryToBookTracks((Dictionary<string, object>)obj, true, false);
                }
                else
                {
                    LogMessager.WriteInfo("Read iBooks purchase Plist Is Error.");
                    return list;
                }
            }
            else
            {
                LogMessager.WriteInfo("purchase books plist not exist");
            }
            return list;
        }

        /// <summary>
        /// Gets the sync books.
        /// </summary>
        public void GetSyncBooks()
        {
            // Sync entries are parsed with isSyncBook set, so each path is built from the
            // persistent ID and the "Extension" value instead of a "Path" key.
            if (File.Exists(this._iBookSyncPlistOnPc))
            {
                object readObj = null;
                try
                {
                    readObj = PListReadWrite.readPlist(this._iBookSyncPlistOnPc);
                }
                catch (IOException ioex)
                {
                    readObj = null;
                    LogMessager.WriteInfo("plist corrupted! or IOex:" + ioex.ToString());
                }
                if (readObj != null && readObj is Dictionary<string, object>)
                {
                    Dictionary<string, object> plistDict = readObj as Dictionary<string, object>;
                    this.ConvertDictionaryToBookTracks(plistDict, false, true);
                }
                else
                {
                    LogMessager.WriteInfo("Read iBooks Plist Is Error.");
                }
            }
            else
            {
                LogMessager.WriteInfo("iBooks Plist file doesn't exist!");
            }
        }

        /// <summary>
        /// Gets the temp file path.
        /// </summary>
        /// <returns></returns>
        private string GetTempFilePath()
        {
            // The folder is keyed by the device serial number, so repeated calls for one device
            // return the same BookTemp path. With a null device, each call makes a new GUID, so
            // two calls give different folders.
            string deviceSerialNumber = "";
            if (this._ipod == null)
            {
                Guid temp = System.Guid.NewGuid();
                deviceSerialNumber = temp.ToString().Replace("-", "");
            }
            else
            {
                deviceSerialNumber = this._ipod.DeviceInfo.SerialNumber;
            }
            string filePath = CommonTools.GetProgramTempPath(deviceSerialNumber);
            return Path.Combine(filePath, "BookTemp");
        }

        /// <summary>
        /// Gets the thumbnail data from stream.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <returns></returns>
        private byte[] GetThumbnailDataFromStream(byte[] buffer)
        {
            // Only DecodePixelHeight is set, so WPF scales the width in proportion; a 600x900
            // cover decodes to about 113x170. The frame is built and encoded inside the using
            // block, so the source stream is still open when WPF reads it. The output is JPEG
            // bytes.
            byte[] imageBytes = null;
            BitmapImage image = new BitmapImage();
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer))
            {
                image.BeginInit();
                image.StreamSource = ms;
                image.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                image.DecodePixelHeight = 170;
                image.EndInit();
                BitmapFrame frame = BitmapFrame.Create(image);
                JpegBitmapEncoder jpegEncoder = new JpegBitmapEncoder();
                jpegEncoder.Frames.Add(frame);
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    jpegEncoder.Save(stream);
                    imageBytes = stream.ToArray();
                }
            }
            GC.Collect();
            return imageBytes;
        }

        /// <summary>
        /// Gets the usually books.
        /// </summary>
        public void GetUsuallyBooks()
        {
            // Reads the main plist with neither flag set, so each path comes from the entry's
            // "Path" key under "/Books/".
            if (File.Exists(this._iBookPlistOnPc))
            {
                object obj = null;
                try
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(this._iBookPlistOnPc);
                    if (file.Length > 0)
                    {
                        obj = PListReadWrite.readPlist(this._iBookPlistOnPc);
                    }
                }
                catch (IOException ioex)
                {
                    obj = null;
                    LogMessager.WriteInfo("plist corrupted! or IOex:" + ioex.ToString());
                }

                if (obj != null && obj is Dictionary<string, object>)
                {
                    Dictionary<string, object> plistDict = obj as Dictionary<string, object>;
                    this.ConvertDictionaryToBookTracks(plistDict, false, false);
                }
                else
                {
                    LogMessager.WriteInfo("Read iBooks Plist Is Error.");
                    return;
                }
            }
            else
            {
                LogMessager.WriteInfo("iBooks Plist file doesn't exist!");
            }
        }

        /// <summary>
        /// Check iPhone Is installed book app.
        /// </summary>
        public void HasInstallediBook()
        {
            // Creates AppTools on the shared device object only if it is missing, and refreshes
            // the app list through GetDeskTopAppNames before CheckInstalliBooksApp decides
            // HasInstalled.
            if (this._ipod.AppTools == null)
            {
                this._ipod.AppTools = new AppInfoTools(this._ipod);
            }
            this._ipod.AppTools.GetDeskTopAppNames(false);
            this.HasInstalled = this._ipod.AppTools.CheckInstalliBooksApp();
        }

        /// <summary>
        /// Macths the collection books data.
        /// </summary>
        public void MacthCollectionBooksData()
        {
            // Runs only when tracks are loaded, IsCollectionEnabled is true, and the local app
            // database exists. It joins book info with collection membership and writes each row's
            // collection key and plugin asset ID onto the matching track.
            bool isStatus;
            if (BookTracks != null && BookTracks.Count != 0 && this.IsCollectionEnabled)
            {
                isStatus = !String.IsNullOrEmpty(this._iBookAppSqliteDbOnPc);
                if (isStatus)
                {
                    isStatus = File.Exists(this._iBookAppSqliteDbOnPc);
                }
            }
            else
            {
                isStatus = false;
            }
            if (isStatus)
            {
                try
                {
                    SQLiteConnection connection = new SQLiteConnection("Data Source=" + this._iBookAppSqliteDbOnPc + ";Version=3;");

                    connection.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand("select b.ZTEMPORARYITEMIDENTIFIER,b.ZPLUGINASSETID, m.ZCOLLECTION from ZBKBOOKINFO b , " +
                           "ZBKCOLLECTIONMEMBER m where b.ZDATABASEKEY=m.ZDATABASEKEY", connection))
                    {
                        SQLiteDataReader rdr = cmd.ExecuteReader();
                        while (rdr.Read())
                        {
                            IBookEntity row = new IBookEntity();
                            row.persistenId = DBNull.Value == rdr["ZTEMPORARYITEMIDENTIFIER"] ? null : rdr.GetString(0);

                            // A row matches a track either by PersistentID or by the string form
                            // of the track's DBId. If a book belongs to several collections, each
                            // row overwrites the last, so a track ends up with only one
                            // CollectionKey: the last row read.
                            int trackIndex = BookTracks.FindIndex(b => b.PersistentID == row.persistenId || b.DBId.ToString() == row.persistenId);
                            if (trackIndex > -1)
                            {
                                // A NULL collection becomes -1.
                                BookTracks[trackIndex].CollectionKey = DBNull.Value == rdr["ZCOLLECTION"] ? -1 : Convert.ToInt32(rdr["ZCOLLECTION"]);
                                BookTracks[trackIndex].PluginassetID = DBNull.Value == rdr["ZPLUGINASSETID"] ? "" : rdr["ZPLUGINASSETID"].ToString();
                            }
                        }
                        rdr.Close();
                    }
                    connection.Close();
                }
                catch (SQLiteException)
                {
                    // SQLite errors, such as a missing table in the copy, are logged and leave the
                    // tracks as they were.
                    LogMessager.WriteInfo("iBooks_v10252011_2152.sqlite not exist in temp folder,can not get ibook collection");
                }
                catch (Exception ex)
                {
                    LogMessager.WriteInfo("Get Book DataBase Failed. Exception:" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads the book album image.
        /// </summary>
        private void ReadBookAlbumImage()
        {
            // For each track, an existing /Books/Thumbnails/<PersistentID>.png on the device is
            // used first. Otherwise, for EPUB packages, the cover inside the package is shrunk and
            // written back to that cache so the next load takes the fast path. PDFs get no artwork
            // here; GetPDFArtworkImage with ConvertBitmapToSourceAndSaveFile fills the cache for
            // them.
            string itemArtworkPath = Path.Combine(GetTempFilePath(), "Thumbnails");
            if (!Directory.Exists(itemArtworkPath))
            {
                // The local Thumbnails folder is created here; CheckKPDFArtworkImage returns null
                // until it exists.
                Directory.CreateDirectory(itemArtworkPath);
            }

            string devideArtworkPath = "/Books/Thumbnails";
            if (!_ipod.FileSystem.DirectoryExists(devideArtworkPath))
            {
                // The device cache folder is created so the later thumbnail writes have a place to
                // go.
                _ipod.FileSystem.CreateDirectory(devideArtworkPath);
            }

            foreach (var track in BookTracks)
            {
                var fileName = track.PersistentID + ".png";
                var localArtWorkFilePath = devideArtworkPath + "/" + fileName;
                if (_ipod.FileSystem.FileExists(localArtWorkFilePath))
                {
                    track.ArtworkByteData = ReadDeviceFileToBytes(localArtWorkFilePath);
                    continue;
                }

                //if iBook artwork is null,read Book default artwork
                byte[] artworkData = null;
                var filePath = track.FilePath;
                if (!string.IsNullOrEmpty(filePath))
                {
                    var artworkItemPath = devideArtworkPath + "/" + fileName;
                    //Read Epub File
                    if (filePath.ToLower().EndsWith(".epub"))
                    {
                        //read iTunesArtwork
                        var artworkpath = filePath + "/iTunesArtwork";
                        // Cover lookup order inside the package: iTunesArtwork, then cover.jpg. If
                        // neither exists, the track keeps no artwork.
                        if (!_ipod.FileSystem.FileExists(artworkpath))
                        {
                            artworkpath = filePath + "/cover.jpg";
                            if (!_ipod.FileSystem.FileExists(artworkpath))
                            {
                                continue;
                            }
                        }
                        artworkData = ReadDeviceFileToBytes(artworkpath);

                        if (artworkData != null)
                        {
                            //Resize Book default artwork
                            byte[] thumbnailBytes = null;
                            try
                            {
                                // A cover WPF cannot decode throws inside
                                // GetThumbnailDataFromStream; this catch keeps one bad book from
                                // stopping the loop.
                                thumbnailBytes = GetThumbnailDataFromStream(artworkData);
                            }
                            catch
                            {
                                thumbnailBytes = null;
                                LogMessager.WriteInfo("Create Book Thumbnail Error.");
                            }

                            if (thumbnailBytes != null && thumbnailBytes.Count() > 0)
                            {
                                track.ArtworkByteData = thumbnailBytes;

                                //Wrtie to device
                                try
                                {
                                    // A failed device write is only logged. The track still keeps
                                    // the thumbnail in memory for this session.
                                    WirteBookImageThumbnail(artworkItemPath, thumbnailBytes);
                                }
                                catch
                                {
                                    LogMessager.WriteInfo("Wirte Book Thumbnail Caches Error.");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the book image cache data base.
        /// </summary>
        private void ReadBookImageCacheDataBase()
        {
            bool status;
            if (this.HasInstalled && !String.IsNullOrEmpty(_iBookAppkey))
            {
                status = !this._ipod.iPhoneObject.AppConnection(_iBookAppkey);
            }
            else
            {
                status = true;
            }
            if (!status)
            {
                status = this._ipod.FileSystem.FileExists(this._iBookImageSqlite);
                if (!status)
                {
                    this._iBookImageSqlite = "/Library/Caches/BKImageCache/ic-Shared.4.cache";
                }
                status = this._ipod.FileSystem.FileExists(this._iBookImageSqlite);
                if (status)
                {
                    this.CopyFileFromDevice(this._iBookImageSqlite, this._iBookLocalImageSqlite);
                    this.CopyFileFromDevice(this._iBookImageSqlite + "-shm", this._iBookLocalImageSqlite + "-shm");
                    this.CopyFileFromDevice(this._iBookImageSqlite + "-wal", this._iBookLocalImageSqlite + "-wal");
                }
                this._ipod.iPhoneObject.CloseAppConnection();
                status = File.Exists(this._iBookLocalImageSqlite);
                if (status)
                {
                    SQLiteConnection connection = new SQLiteConnection("Data Source=" + this._iBookLocalImageSqlite + ";Version=3;");
                    connection.Open();
                    StringBuilder sb = new StringBuilder();
                    List<BookArtworkModel> listBookArtworkMolde = new List<BookArtworkModel>();
                    BookArtworkModel model;
                    foreach (var track in this.BookTracks)
                    {
                        if (string.IsNullOrEmpty(track.PluginassetID))
                        {
                            if (track.DBId == 0)
                            {
                                continue;
                            }
                            track.PluginassetID = track.DBId.ToString();
                        }
                        listBookArtworkMolde.Clear();
                        sb.Clear();
                        sb.Append("select key,resourceData,height from items where key like @key order by width");
                        using (SQLiteCommand cmd = new SQLiteCommand(sb.ToString(), connection))
                        {
                            cmd.Parameters.AddWithValue("@key", "%" + track.PluginassetID + "%");
                            SQLiteDataReader rdr = cmd.ExecuteReader();
                            while (rdr.Read())
                            {
                                model = new BookArtworkModel
                                {
                                    ArtworkHeight = rdr["height"] == null ? 0 : Convert.ToInt32(rdr["height"]),
                                    ArtworkByte = rdr["resourceData"] == DBNull.Value ? null : (byte[])rdr["resourceData"],
                                    ArtworkKey = rdr["key"] == null ? null : rdr["key"].ToString()
                                };
                                listBookArtworkMolde.Add(model);
                            }

                            string size = "";
                            var artworkHasSize = listBookArtworkMolde.Find(m => m.ArtworkKey.Contains("-"));
                            if (artworkHasSize != null)
                            {
                                var tempKey = artworkHasSize.ArtworkKey.IndexOf("-") + 1;
                                size = artworkHasSize.ArtworkKey.Substring(tempKey, artworkHasSize.ArtworkKey.Length - tempKey);
                                size = size.Replace(track.PluginassetID + ".", "");
                                track.ArtworkByteData = artworkHasSize.ArtworkByte;
                            }
                            var artworks = listBookArtworkMolde.FindAll(m => !m.ArtworkKey.Contains("-"));
                            if (artworks != null && artworks.Count > 0)
                            {
                                BookArtworkModel fileMolde = artworks.Find(m => m.ArtworkHeight > 140);
                                if (fileMolde == null)
                                {
                                    Predicate<BookArtworkModel> match = null;
                                    if (match == null)
                                    {
                                        match = m => m.ArtworkKey.Contains(size);
                                    }
                                    fileMolde = artworks.Find(match);
                                }
                                if (fileMolde != null)
                                {
                                    track.ArtworkByteData = fileMolde.ArtworkByte;
                                }
                            }

                            rdr.Close();
                        }
                    }
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Reads the device file to bytes.
        /// </summary>
        /// <param name="artworkPath">The artwork path.</param>
        /// <returns></returns>
        private byte[] ReadDeviceFileToBytes(string artworkPath)
        {
            // Reads the whole device file into one array sized from stream.Length, so the file
            // must fit in an int-sized buffer. Any exception is logged and gives null, which
            // callers treat as "no artwork".
            byte[] artworkData = null;
            Stream stream = null;
            try
            {
                stream = this._ipod.FileSystem.OpenFile(artworkPath, System.IO.FileAccess.ReadWrite);

                artworkData = new byte[stream.Length];
                stream.Read(artworkData, 0, (int)stream.Length);
                stream.Close();
            }
            catch (Exception ex)
            {
                artworkData = null;
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message),
                    LogMessager.LogMessageType.Error);
            }
            finally
            {
                // The finally block releases the device stream on both the success and the
                // exception path.
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }

            return artworkData;
        }

        /// <summary>
        /// Reads the PDF image.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        public static System.Drawing.Bitmap ReadPDFImage(string filePath)
        {
            // Uses the Windows Shell thumbnail for the local file through ShellFile. Whether a PDF
            // gets one depends on the thumbnail handlers registered on the PC, and null means none
            // was produced.
            ShellFile iFile = ShellFile.FromFilePath(filePath);
            if (iFile.Thumbnail != null)
            {
                System.Drawing.Bitmap bitmap = iFile.Thumbnail.Bitmap;
                if (bitmap != null)
                {
                    return bitmap;
                }
            }
            return null;
        }

        /// <summary>
        /// Refreshes the books data.
        /// </summary>
        public void RefreshBooksData()
        {
            // The order matters. The temp folder is wiped, the path fields are reset to fixed
            // names, the collections are rebuilt (copying the app database and setting
            // IsCollectionEnabled), and only then are the tracks cleared and reloaded, because
            // MacthCollectionBooksData inside GetiBooksByPlist needs that database and flag.
            this.CleanTempFiles();
            this.CreateLocalFilePath();
            // Clearing in place means anyone holding the old list sees it empty before
            // CreateBooksCollections assigns a new one.
            if (this._bookCollectionList.Count > 0)
                this._bookCollectionList.Clear();
            this.CreateBooksCollections();
            //trakcs clear
            if (this.BookTracks.Count > 0)
                this.BookTracks.Clear();
            this.GetiBooksByPlist();
        }

        /// <summary>
        /// Resets the local file path.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        private string ResetLocalFilePath(string fileName)
        {
            // Returns BookTemp/<new GUID without hyphens>/fileName, with a new subfolder on each
            // call, so a retry never collides with a locked file at the fixed name. These folders
            // accumulate until CleanTempFiles removes BookTemp.
            string localPath = this.GetTempFilePath();
            if (!Directory.Exists(localPath))
            {
                Directory.CreateDirectory(localPath);
            }
            Guid temp = System.Guid.NewGuid();
            string deviceSerialNumber = temp.ToString().Replace("-", "");
            localPath = Path.Combine(localPath, deviceSerialNumber);
            if (!Directory.Exists(localPath))
            {
                Directory.CreateDirectory(localPath);
            }
            return Path.Combine(localPath, fileName);
        }

        /// <summary>
        /// Transes the form.
        /// </summary>
        /// <param name="BitMapImg">The bit map img.</param>
        /// <returns></returns>
        private static BitmapSource TransForm(Bitmap BitMapImg)
        {
            //#1 Image转换到BitmapSource
            BitmapSource bitmapSource = null;
            // GetHbitmap creates a GDI bitmap that the garbage collector does not free.
            // DeleteObject releases it once CreateBitmapSourceFromHBitmap has built the WPF
            // source. On failure the error is logged and null is returned.
            IntPtr imgptr;
            try
            {
                imgptr = BitMapImg.GetHbitmap();
                bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(imgptr,
                IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                DeleteObject(imgptr); // 引用非托管内存  
            }
            catch(Exception ex1)
            {
                LogMessager.WriteInfo("Bitmap to BitmapSource Exception:" + ex1.Message);
            }

            return bitmapSource;
        }

        /// <summary>
        /// Declares the GDI function that frees the HBITMAP handle made in TransForm.
        /// </summary>
        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);

        /// <summary>
        /// Writes the book image thumbnail.
        /// </summary>
        /// <param name="thumbnailPath">The thumbnail path.</param>
        /// <param name="thumbnailBytes">The thumbnail bytes.</param>
        private void WirteBookImageThumbnail(string thumbnailPath, byte[] thumbnailBytes)
        {
            // Opens the device path with OpenMode.WriteNew and writes the whole buffer; leaving
            // the using block closes the device file. Exceptions go to the caller, and
            // ReadBookAlbumImage catches and logs them.
            using (IPhoneFile file = new IPhoneFile(this._ipod.iPhoneObject, thumbnailPath, OpenMode.WriteNew))
            {
                file.Write(thumbnailBytes, 0, thumbnailBytes.Length);
            }
        }

        /// <summary>
        /// Crops the image to a centred square and encodes it as JPEG.
        /// </summary>
        /// <param name="sourceBitmap">The source bitmap.</param>
        /// <returns></returns>
        private byte[] ConvertThumbnailImage(BitmapImage sourceBitmap)
        {
            Int32Rect cropRect = new Int32Rect();
            if (sourceBitmap.PixelWidth > sourceBitmap.PixelHeight)
            {
                double offsetX = (sourceBitmap.PixelWidth - sourceBitmap.PixelHeight) / 2;
                cropRect.X = Convert.ToInt32(offsetX);
                cropRect.Y = 0;
                cropRect.Width = Convert.ToInt32(sourceBitmap.PixelHeight);
                cropRect.Height = Convert.ToInt32(sourceBitmap.PixelHeight);
            }
            else
            {
                double offsetY = (sourceBitmap.PixelHeight - sourceBitmap.PixelWidth) / 2;
                cropRect.X = 0;
                cropRect.Y = Convert.ToInt32(offsetY);
                cropRect.Width = Convert.ToInt32(sourceBitmap.PixelWidth);
                cropRect.Height = Convert.ToInt32(sourceBitmap.PixelWidth);
            }
            int stride = sourceBitmap.Format.BitsPerPixel * cropRect.Width / 8;
            byte[] pixels = new byte[cropRect.Height * stride];
            sourceBitmap.CopyPixels(cropRect, pixels, stride, 0);
            if (pixels == null || stride == 0)
            {
                return null;
            }
            BitmapFrame frame = BitmapFrame.Create(BitmapSource.Create(cropRect.Width, cropRect.Height, 0d, 0d,
                System.Windows.Media.PixelFormats.Bgra32, null, pixels, stride));
            JpegBitmapEncoder jpegEncoder = new JpegBitmapEncoder();
            jpegEncoder.Frames.Add(frame);
            byte[] imageBytes;
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                jpegEncoder.Save(stream);
                imageBytes = stream.ToArray();
            }
            return imageBytes;
        }

        /// <summary>
        /// Generates the resized image.
        /// </summary>
        /// <param name="originalImage">The original image.</param>
        /// <param name="formatWidth">Width of the format.</param>
        /// <param name="formatHeigth">The format heigth.</param>
        /// <returns></returns>
        public Bitmap GenerateResizedImage(Bitmap originalImage, int formatWidth, int formatHeigth)
        {
            // Crops the requested size from the centre of the original at 1:1 scale. For example,
            // a 400x600 original with a 200x300 request gives offsets (100,150), and the source
            // rectangle (100,150,200,300) is drawn to (0,0,200,300). The result is 16-bit RGB565
            // with no alpha.
            try
            {
                int x = formatWidth;
                int y = formatHeigth;
                Bitmap newBitmap = null;
                newBitmap = new Bitmap(x, y, PixelFormat.Format16bppRgb565);
                //Graphics.FromImage  errors to image lock file.
                Graphics g = Graphics.FromImage(newBitmap);
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawRectangle(new Pen(Color.Black), 0, 0, newBitmap.Width, newBitmap.Height);
                Rectangle destinationRectange = new Rectangle(0, 0, x, y);
                g.FillRectangle(Brushes.Black, 0, 0, x, x);
                int width = 0;
                // When the original is smaller than the requested size, these offsets go negative.
                int xx = (originalImage.Width - x) / 2;
                int yy = (originalImage.Height - y) / 2;
               
                width = formatWidth;
                int height = y;
                g.DrawImage(originalImage, destinationRectange, new Rectangle(xx, yy, width, height), GraphicsUnit.Pixel);

                // The original is disposed on success, so the caller must not use it afterwards.
                // On an exception it is left undisposed and null is returned.
                originalImage.Dispose();
                return newBitmap;
            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message),
                    LogMessager.LogMessageType.Error);
                return null;
            }
        }

        /// <summary>
        /// Converts the bitmap to source and save file.
        /// </summary>
        /// <param name="bookTrack">The book track.</param>
        /// <param name="bitmap">The bitmap.</param>
        /// <returns></returns>
        public BitmapSource ConvertBitmapToSourceAndSaveFile(Track bookTrack, Bitmap bitmap)
        {
            // Converts the bitmap to a WPF source, saves it as BookTemp/<PersistentID>.png,
            // disposes the bitmap, and uploads the PNG to /Books/Thumbnails/<PersistentID>.png.
            // That is the name ReadBookAlbumImage and CheckKPDFArtworkImage look for. If TransForm
            // yields null, BitmapFrame.Create throws, and the error is logged and null returned.
            string tempPath = GetTempFilePath();
            string devicePath = "/Books/Thumbnails";
            var pngName = bookTrack.PersistentID + ".png";
            var tempFilePath = Path.Combine(tempPath, pngName);
            BitmapSource bitmapSource = null;
            try
            {
                if (File.Exists(tempFilePath))
                {
                    File.Delete(tempFilePath);
                }
                bitmapSource = TransForm(bitmap);
                PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                pngEncoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                using (Stream savePngStream = File.Create(tempFilePath))
                {
                    pngEncoder.Save(savePngStream);
                }

                // The bitmap passed in is disposed here, so callers must not reuse it after a
                // successful call.
                bitmap.Dispose();
                bitmap = null;
                //Save png book artwork image to device
                if (File.Exists(tempFilePath))
                {
                    var artworkFilePath = devicePath + "/" + pngName;
                    _ipod.FileSystem.CopyFileToDevice(tempFilePath, artworkFilePath);
                }
            }
            catch(Exception ex)
            {
                LogMessager.WriteInfo("Save File Artwork Image.Exception:" + ex.Message);
            }
            return bitmapSource;
        }

        #region xml parser

        /// <summary>
        /// Converts the dictionary to book tracks.
        /// </summary>
        /// <param name="plistDict">The plist dictionary.</param>
        /// <param name="isPurchase">if set to <c>true</c> [is purchase].</param>
        /// <param name="isSyncBook">if set to <c>true</c> [is sync book].</param>
        private void ConvertDictionaryToBookTracks(Dictionary<string, object> plistDict, bool isPurchase, bool isSyncBook)
        {
            // Expects a dictionary whose "Books" key holds a list of dictionaries. Entries without
            // "Persistent ID", or whose ID is already in BookTracks, are skipped. Each remaining
            // entry becomes a Track with its device path, media type, existence flag and size.
            if (plistDict == null)
            {
                return;
            }
            // A plist with no "Books" key, or with a null value there, is treated as empty.
            List<object> listObject = !plistDict.ContainsKey("Books") || plistDict["Books"] == null ? null : (List<object>)plistDict["Books"];
            if (listObject == null || listObject.Count == 0)
            {
                return;
            }
            foreach (var item in listObject)
            {
                Dictionary<string, object> content = null;
                if (item is Dictionary<string, object>)
                {
                    content = (Dictionary<string, object>)item;
                }
                if (content == null || !content.ContainsKey("Persistent ID"))
                {
                    continue;
                }
                // A null ID becomes "". Because of the duplicate check, at most one such track is
                // added.
                string _tempPid = content["Persistent ID"] == null ? "" : content["Persistent ID"].ToString();
                Track bookTrack = this.BookTracks == null ? null : this.BookTracks.Find(b => b.PersistentID == _tempPid);
                if (bookTrack != null)
                {
                    continue;
                }
                string _tempFilePath = "";
                Track track = new Track() { PersistentID = _tempPid };
                if (content.ContainsKey("Album"))
                {
                    track.Album = content["Album"] == null ? "" : content["Album"].ToString();
                }

                if (content.ContainsKey("Artist"))
                {
                    track.Artist = content["Artist"] == null ? "" : content["Artist"].ToString();
                }

                if (content.ContainsKey("Genere"))
                {
                    track.Genre = content["Genere"] == null ? "" : content["Genere"].ToString();
                }

                if (content.ContainsKey("Name"))
                {
                    track.Title = content["Name"] == null ? "" : content["Name"].ToString();
                }
                if (isSyncBook)
                {
                    string extension = "";
                    if (content.ContainsKey("Extension"))
                    {
                        extension = content["Extension"] == null ? "" : content["Extension"].ToString();
                    }
                    // Sync books are named after their persistent ID. For example, ID "ABC" with
                    // Extension "epub" gives "ABC.epub", which becomes "/Books/ABC.epub" below; a
                    // missing Extension gives "ABC.".
                    _tempFilePath = _tempPid + "." + extension;
                }
                else
                {
                    //EPUB:FilePath=XXX.XXX
                    if (content.ContainsKey("Path"))
                    {
                        _tempFilePath = content["Path"] == null ? "" : content["Path"].ToString();
                    }
                }

                if (isPurchase)
                {
                    // Purchased books live under the Purchases subfolder, so a "Path" of "x.epub"
                    // becomes "/Books/Purchases/x.epub".
                    _tempFilePath = "/Books/Purchases/" + _tempFilePath;
                    track.IsPurchaseFile = isPurchase;
                }
                else
                {
                    _tempFilePath = "/Books/" + _tempFilePath;
                }

                // The type is chosen from a case-insensitive ".pdf" suffix. PDFs are checked on
                // the device as files and everything else as directories, since EPUB packages are
                // stored as folders. For example, "/Books/a.PDF" becomes PDFBooks and is checked
                // with FileExists.
                if (_tempFilePath.ToLower().EndsWith(".pdf"))
                {
                    track.MediaType = MediaType.PDFBooks;
                    if (!this._ipod.FileSystem.FileExists(_tempFilePath))
                    {
                        track.FileIsExist = false;
                    }
                    else
                    {
                        track.FileIsExist = true;
                    }
                }
                else
                {
                    track.MediaType = MediaType.Books;
                    if (!this._ipod.FileSystem.DirectoryExists(_tempFilePath))
                    {
                        track.FileIsExist = false;
                    }
                    else
                    {
                        track.FileIsExist = true;
                    }
                }
                track.PersistentID = _tempPid;
                track.FilePath = _tempFilePath;
                track.IsVideo = false;
                // The size is looked up per track, so the local outstanding-assets database is
                // opened once for each book parsed.
                track.BookSize = this.CaculateiBooksSize(track);
                this._bookTracks.Add(track);
            }
        }
        #endregion xml parser
        #endregion method
    }
}
