/*
 * Reads the photo library of a connected device. LoadDevicePhotoData stores the device and its
 * version string, copies the device's photo SQLite database to a local file through
 * ExtractDeviceDBFiles, and fills PhotoAlbumList from that file's album table. Later calls such as
 * GetPhotoInfoByAlbum, GetPhotoBurstsAlbums and the panorama, slow-motion and time-lapse queries
 * each open a new connection on the local copy, choose SQL by iOS version, turn rows into NewPhoto
 * items through ReadPhotoDetailedInfo or ReadLowPhotoDetailedInfo, and close the connection again.
 * The version string, connection string and local path are shared state set by the load step, so
 * those queries depend on it having run first. Private helpers crop images and encode them as JPEG
 * thumbnails, and ReleasePhotoManageData disposes the connection and deletes the local copy.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using VelraLixTools.SysLog;
using LormeMex.Util;
using VelraLixTools.Tool;
using IPhoneConnector;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
namespace LormeMex.Parsers.Photo
{
    /// <summary>
    /// Holds one device's album and photo lists plus the state needed to query its copied photo
    /// database. Public query methods do not cache their results in AllPhotos; they return new
    /// lists, and callers decide what to keep.
    /// </summary>
    public class PhotoManager
    {
        #region Fiele

        /// <summary>
        /// Device handle stored by LoadDevicePhotoData. GetFileSize reads file lengths through it,
        /// and the iOS 8 and 7.1.2 version checks read its DeviceInfo.Version directly.
        /// </summary>
        private IPod _ipod;
        /// <summary>
        /// SQLite connection string for the local copy of the photo database. It stays empty until
        /// CopyPhotoDbFromDevice runs, and OpenConnection refuses to connect while it is empty.
        /// </summary>
        private string _connStr = "";
        /// <summary>
        /// Device version string such as "7.1.2". It is parsed with System.Version by most
        /// branches, and GetPhotoInfoByAlbum switches on its first character alone.
        /// </summary>
        private string _iosVersion = "";
        private List<NewPhoto> _allPhotos = new List<NewPhoto>();
        private List<NewPhotoAlbum> _photoAlbumList = new List<NewPhotoAlbum>();
        /// <summary>
        /// Local path of the extracted photo database. ReleasePhotoManageData deletes this file and
        /// sets the field to null once the delete succeeds.
        /// </summary>
        private string _photoNativeDbPath = "";
        /// <summary>
        /// Replaced with a new connection by every OpenConnection call. CloseConnection closes and
        /// disposes it but leaves the reference set, so checking this field for null does not tell
        /// whether it is open.
        /// </summary>
        private System.Data.SQLite.SQLiteConnection _photoConnection;
        /// <summary>
        /// Incremented by SetAlbumType for each album that falls into its default branch, and reset
        /// to 0 by LoadDevicePhotoData.
        /// </summary>
        public int MyAlbumCount;
        /// <summary>
        /// Incremented by SetAlbumType for each kind 1505 album and once more by GetAlbumsInfo when
        /// it inserts the "Activity" entry. LoadDevicePhotoData resets it to 0.
        /// </summary>
        public int ShareAlbumCount;
        #endregion

        #region Method

        /// <summary>
        /// Returns the live list rather than a copy. DeletePhotos, GetPhotosByAlbum and
        /// GetNewPhotoItem search this same instance, and the setter swaps it out for all of them.
        /// </summary>
        public List<NewPhoto> AllPhotos
        {
            get { return _allPhotos; }
            set { _allPhotos = value; }
        }
        //The album list.
        public List<NewPhotoAlbum> PhotoAlbumList
        {
            get { return _photoAlbumList; }
            set { _photoAlbumList = value; }
        }
        /// <summary>
        /// Fills iCloudShareOwner from the owner columns of one album row. A full name is preferred
        /// unless its text contains "null" in any letter case. Otherwise the first and last names
        /// are joined with a space, or whichever one of them is present is used. For example, a
        /// DBNull full name with first "A" and last "B" gives "A B". The reader must be positioned
        /// on a row whose query selected all three columns.
        /// </summary>
        private void CheckicloudShareInfo(NewPhotoAlbum photoAlbum, System.Data.SQLite.SQLiteDataReader reader)
        {
            if (reader != null)
            {
                string iCloudShareOwner = "";
                // The "null" test compares against the lower-cased value, so "NULL" or "Null"
                // stored as text is also skipped and falls back to the name parts.
                if (reader["zcloudownerfullname"] != DBNull.Value && !reader["zcloudownerfullname"].ToString().ToLower().Contains("null"))
                {
                    iCloudShareOwner = reader["zcloudownerfullname"].ToString();
                }
                else if (reader["zcloudownerfirstname"] != DBNull.Value)
                {
                    if (reader["zcloudownerlastname"] != DBNull.Value)
                    {
                        iCloudShareOwner = reader["zcloudownerfirstname"].ToString() + " " + reader["zcloudownerlastname"].ToString();
                    }
                    else
                    {
                        iCloudShareOwner = reader["zcloudownerfirstname"].ToString();
                    }
                }
                else
                {
                    if (reader["zcloudownerlastname"] != DBNull.Value)
                    {
                        iCloudShareOwner = reader["zcloudownerlastname"].ToString();
                    }

                }
                // Existing owner text on the album is overwritten only when a name was found; a
                // row with all owner columns DBNull leaves the album unchanged.
                if (!string.IsNullOrEmpty(iCloudShareOwner))
                {
                    photoAlbum.iCloudShareOwner = iCloudShareOwner;
                }
            }
        }

        /// <summary>
        /// Returns true only when the device version is strictly greater than 7.1.2. "7.1.2" gives
        /// false and "7.1.3" or "8.0" gives true. GetAlbumsInfo uses it to decide whether
        /// ZTRASHEDSTATE may be filtered. System.Version needs at least a major and minor part, so
        /// a bare "8" throws here.
        /// </summary>
        private bool CheckIOSVersion()
        {
            System.Version vers7 = new System.Version("7.1.2");
            System.Version devVersion = new System.Version(_ipod.DeviceInfo.Version);
            return devVersion>vers7;
        }
        /// <summary>
        /// Converts the whole version string to an integer and reports whether it is 7 or more. A
        /// dotted value such as "7.1" fails the conversion, leaves os at 0 and returns false, so
        /// only a bare major number such as "9" can return true. An empty version returns false
        /// early.
        /// </summary>
        private bool CheckIsHightiOS()
        {
            bool isHightiOS = false;
            if (string.IsNullOrEmpty(_iosVersion))
            {
                return isHightiOS;
            }
            int os = 0;
            try
            {
                os = Convert.ToInt32(_iosVersion);
            }
            catch
            {
                isHightiOS = false;
            }
            return os >= 7;
        }
        /// <summary>
        /// Close the database connection.
        /// </summary>
        private void CloseConnection()
        {
            // Close and Dispose are both called, but the field keeps its reference. The next
            // OpenConnection overwrites it with a new connection.
            if (_photoConnection != null)
            {
                _photoConnection.Close();
                _photoConnection.Dispose();
            }
        }

        /// <summary>
        /// Crops a decoded bitmap to a thumbnail region and returns it as JPEG bytes, or null on
        /// failure. Portrait and square images and non-panorama landscapes get a centred square
        /// whose side equals the shorter edge. Panoramas keep their full height and are trimmed to
        /// at most 460 pixels of width.
        /// </summary>
        private byte[] ConvertThumbnailImage(BitmapImage sourceBitmap,bool isPanoramas)
        {
            System.Windows.Int32Rect cutRect = new System.Windows.Int32Rect();
            if (sourceBitmap.PixelWidth <= sourceBitmap.PixelHeight) //宽小于等于高的图（截取宽）
            {
                // The offset is computed in integer arithmetic before it reaches the double. For a
                // 100x141 image, (141-100)/2 = 20, giving a 100x100 square at Y=20 that leaves 21
                // rows below it.
                double x = (sourceBitmap.PixelHeight - sourceBitmap.PixelWidth) / 2;
                cutRect.X = 0;
                cutRect.Y = Convert.ToInt32(x);
                cutRect.Width = Convert.ToInt32(sourceBitmap.PixelWidth);
                cutRect.Height = Convert.ToInt32(sourceBitmap.PixelWidth);
            }
            else  //宽大于高的图（截取高）
            {
                if (isPanoramas)
                {
                    // Panorama strips narrower than or equal to 460 pixels are kept whole. Wider
                    // ones are centred: a 1000x140 strip gives X=(1000-460)/2=270 and a 460x140
                    // crop.
                    if (sourceBitmap.PixelWidth > 460)
                    {
                        double x = (sourceBitmap.PixelWidth - 460) / 2;
                        cutRect.X = Convert.ToInt32(x);
                        cutRect.Y = 0;
                        cutRect.Width = Convert.ToInt32(460);
                        cutRect.Height = Convert.ToInt32(sourceBitmap.PixelHeight);
                    }
                    else
                    {
                        cutRect.X = 0;
                        cutRect.Y = 0;
                        cutRect.Width = Convert.ToInt32(sourceBitmap.PixelWidth);
                        cutRect.Height = Convert.ToInt32(sourceBitmap.PixelHeight);
                    }
                    
                }
                else
                {
                    // Landscape case: a 187x140 image gives X=(187-140)/2=23 and a 140x140 square.
                    double x = (sourceBitmap.PixelWidth - sourceBitmap.PixelHeight) / 2;
                    cutRect.X = Convert.ToInt32(x);
                    cutRect.Y = 0;
                    cutRect.Width = Convert.ToInt32(sourceBitmap.PixelHeight);
                    cutRect.Height = Convert.ToInt32(sourceBitmap.PixelHeight);
                }
                
            }
            PixelFormat t = sourceBitmap.Format;
            // Row length in bytes for the cropped width. At 32 bits per pixel and a 140-pixel
            // width this is 140*32/8 = 560 bytes, so pixelData holds 140*560 = 78,400 bytes.
            int stride = t.BitsPerPixel * cutRect.Width / 8;
            byte[] pixelData = new byte[cutRect.Height * stride];
            byte[] returnData = null;
            try
            {
                // CopyPixels reads only the cropped rectangle, so the buffer is sized for the crop
                // and not for the whole image.
                sourceBitmap.CopyPixels(cutRect, pixelData, stride, 0);
                if (pixelData == null || stride == 0)
                {
                    return null;
                }                
                // The copied bytes are wrapped as Bgra32 at 96 DPI, so the row width and stride
                // must match the crop computed above.
                BitmapSource bitMap = BitmapSource.Create(cutRect.Width, cutRect.Height, 96, 96,
                    PixelFormats.Bgra32, null, pixelData, stride);
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitMap));
                // Despite the variable name, this is the same JPEG encoder; the returned bytes are
                // JPEG data.
                JpegBitmapEncoder pngEncoder = encoder;
                using (MemoryStream ms = new MemoryStream())
                {
                    pngEncoder.Save(ms);
                    returnData = ms.ToArray();
                }
                bitMap = null;
                pngEncoder = null;
                sourceBitmap = null;
            }
            catch (Exception ex)
            {
                // Any failure in copying, creating or encoding is logged, and the method returns
                // null rather than throwing.
                LogMessager.WriteInfo("get photo data error:" + ex.ToString());
                returnData = null;
            }         
            return returnData;
        }
        /// <summary>
        /// Copy device photo dataBase file from device to local pc.
        /// </summary>
        private void CopyPhotoDbFromDevice()
        {
            // ExtractDeviceDBFiles pulls the photo database off the device. Its NativeDbPath
            // becomes the local path, and the connection string is built from it even when the
            // path is empty, so a later OpenConnection can still try to connect.
            LogMessager.WriteInfo("-----------------Start Copy Photo DataBase-------------------");
            var extractPhotoDbFile = new ExtractDeviceDBFiles(_ipod, ExtractType.PhotoData);
            extractPhotoDbFile.StartExtract();
            _photoNativeDbPath = extractPhotoDbFile.NativeDbPath;
            _connStr = "Data Source=" + _photoNativeDbPath + ";Version=3;";
            LogMessager.WriteInfo("PhotoDataBase Path:"+_photoNativeDbPath);
            if (!string.IsNullOrEmpty(_photoNativeDbPath) && File.Exists(_photoNativeDbPath))
            {
                try
                {
                    string appdataPath = CommonTools.GetAPPDATAPath();
                    if (!string.IsNullOrEmpty(appdataPath))
                    {
                        // A second copy goes to ErrorLog\photo.sqlite under the AppData path. An
                        // existing copy is deleted first because File.Copy without overwrite
                        // throws when the target exists. Copy errors are logged and never stop
                        // loading.
                        string copyPath = Path.Combine(Path.Combine(appdataPath, "ErrorLog"), "photo.sqlite");
                        if (File.Exists(copyPath))
                        {
                            File.Delete(copyPath);
                            File.Copy(_photoNativeDbPath, copyPath);
                        }
                        else
                        {
                            File.Copy(_photoNativeDbPath, copyPath);
                        }
                    }
                }
                catch (Exception)
                {
                    LogMessager.WriteInfo("Copy photo dataBase to errorlog failed.");
                }
            }



        }
        /// <summary>
        /// Delete an album from albumList.
        /// </summary>
        public void DeleteAlbums(int AlbumKey)
        {
            // Looks up the album by key through GetAlbum and removes the first matching entry. A
            // key with no match removes nothing, because List.Remove with null only removes a null
            // entry.
            NewPhotoAlbum item = GetAlbum(AlbumKey);
            if (item != null)
            {
                PhotoAlbumList.Remove(item);
            }
            PhotoAlbumList.Remove(item);
        }
        /// <summary>
        /// Delete a photo from AllPhotos.
        /// </summary>
        public void DeletePhotos(int PhotoId)
        {
            // Only the first photo with this key is removed; any later entries with the same key
            // stay in AllPhotos.
            NewPhoto Photo = AllPhotos.Find(p => p.Key == PhotoId);
            if (Photo != null)
            {
                AllPhotos.Remove(Photo);
            }
        }
        /// <summary>
        /// Get an album from the album list.
        /// </summary>
        public NewPhotoAlbum GetAlbum(int AlbumKey)
        {
            // Returns the first album whose Key matches, or null. Keys are not unique in the list:
            // every burst album built by GetPhotoBurstsAlbums has Key 0.
            if (PhotoAlbumList == null)
                return null;
            return PhotoAlbumList.Find(p => p.Key == AlbumKey);
        }
        /// <summary>
        /// Read album information from a device.
        /// </summary>
        public void GetAlbumsInfo()
        {
            // When the connection cannot be opened, the database queries are skipped, but the
            // "Photo Video" entry below is still added.
            if (OpenConnection())
            {
                // Versions below 5.0 keep albums in the older PhotoAlbum table with primaryKey,
                // title and kind columns. Later versions use ZGENERICALBUM.
                if (new System.Version(_iosVersion)<new System.Version("5.0"))
                {
                    System.Data.SQLite.SQLiteCommand command = new System.Data.SQLite.SQLiteCommand(_photoConnection);
                    try
                    {
                        // Only these album kinds are read. SetAlbumType later maps each kind to an
                        // album type and title.
                        command.CommandText = "select * from PhotoAlbum where kind in (1000,1500,1552,1505,2,1550)";
                        var reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            NewPhotoAlbum item = new NewPhotoAlbum()
                            {

                                Key = (reader["primaryKey"] == DBNull.Value
                                                                     ? 0
                                                                     : Convert.ToInt32(reader["primaryKey"]))
                            };
                            // Rows whose key is DBNull or 0 are logged and skipped, so no album
                            // with key 0 comes from this table.
                            if (item.Key == 0)
                            {
                                LogMessager.WriteInfo("Read PhotoAlbum Is Error. Album Key Is 0.");
                                continue;
                            }
                            // Older rows with no title get "unKnow", while the newer branch uses
                            // an empty string. SetAlbumType replaces the title for the fixed kinds
                            // either way.
                            string title = (reader["title"] == DBNull.Value ? "unKnow" : (string)reader["title"]);
                            item.AlbumKind = (reader["kind"] == DBNull.Value
                                                                 ? 0
                                                                 : Convert.ToInt32(reader["kind"]));
                            SetAlbumType(item, title);
                            PhotoAlbumList.Add(item);
                        }
                        reader.Close();
                        reader.Dispose();

                    }
                    finally
                    {
                        if (command != null)
                        {
                            command.Dispose();
                        }
                    }

                }
                else
                {
                    // For 5.0 and later, a richer query with the iCloud owner columns is tried
                    // first on 7.0 and above. If it cannot run, or the device is older than 7.0, a
                    // plain query without those columns is run instead.
                    System.Data.SQLite.SQLiteCommand command0 = new System.Data.SQLite.SQLiteCommand(_photoConnection);
                    try
                    {
                        bool isRead = false;//If is exception.
                        System.Data.SQLite.SQLiteDataReader reader0 = null;
                        if (new System.Version(_iosVersion) >= new System.Version("7.0"))
                        {
                            command0.CommandText = @"select Z_PK,ZKIND,ZCACHEDPHOTOSCOUNT,ZCACHEDVIDEOSCOUNT,ZTITLE,ZUUID,zcloudownerfirstname,
                                                zcloudownerlastname,zcloudownerfullname,zcloudownerhashedpersonid 
                                                FROM ZGENERICALBUM  
                                                where zkind in (1000,1500,1552,1505,2,1550)";
                            // The trashed-state filter is added only above 7.1.2. If the column or
                            // the owner columns are missing, ExecuteReader throws, isRead stays
                            // false and the plain fallback query runs.
                            if (CheckIOSVersion())
                            {
                                command0.CommandText += " and ZTRASHEDSTATE!=1";
                            }
                            try
                            {
                                reader0 = command0.ExecuteReader();
                                isRead = true;
                            }
                            catch (Exception err)
                            {
                                isRead = false;
                                LogMessager.WriteInfo("Photo Exception:" + err.Message);
                            }

                        }
                        else
                        {
                            isRead = false;
                        }
                        // The fallback query does not filter trashed albums, so on that path
                        // deleted albums can appear in the list.
                        if (!isRead)
                        {
                            command0.CommandText = "select Z_PK,ZKIND,ZCACHEDPHOTOSCOUNT,ZCACHEDVIDEOSCOUNT,ZTITLE,ZUUID FROM ZGENERICALBUM where zkind in (1000,1500,1552,1505,2,1550)";
                            try
                            {
                                reader0 = command0.ExecuteReader();
                            }
                            catch (Exception err)
                            {
                                LogMessager.WriteInfo("Photo Exception:" + err.Message);
                                reader0 = null;
                            }
                        }
                        // When both queries fail, reader0 stays null and no device albums are
                        // added, but the method still goes on to add the built-in entries.
                        if (reader0 != null)
                        {
                            while (reader0.Read())
                            {
                                NewPhotoAlbum item0 = new NewPhotoAlbum();
                               
                                item0.Key = (reader0["Z_PK"] == DBNull.Value ? 0 : Convert.ToInt32(reader0["Z_PK"]));
                                if (item0.Key == 0)
                                {
                                    LogMessager.WriteInfo("Read PhotoAlbum Is Error. Album Key Is 0.");
                                    continue;
                                }
                                // SetAlbumType runs before the owner lookup, so ShareAlbumCount
                                // and MyAlbumCount are updated for every album that is kept,
                                // whichever query produced it.
                                string title = (reader0["ZTITLE"] == DBNull.Value ? "" : (string)reader0["ZTITLE"]);
                                item0.AlbumKind = (reader0["ZKIND"] == DBNull.Value ? 0 : Convert.ToInt32(reader0["ZKIND"]));
                                SetAlbumType(item0, title);
                                // Owner columns exist only when the first query succeeded. Reading
                                // them from the fallback reader would throw, so isRead guards the
                                // call.
                                if (isRead && new System.Version(_iosVersion) >= new System.Version("7.0"))
                                {
                                    CheckicloudShareInfo(item0, reader0);
                                }
                                PhotoAlbumList.Add(item0);
                          
                            }
                            reader0.Close();
                            reader0.Dispose();
                        }

                    }
                    finally
                    {
                        if (command0 != null)
                        {
                            command0.Dispose();
                        }
                    }
                }
                CloseConnection();
            }

            // A built-in video album is always appended with key and kind -2. GetPhotoInfoByAlbum
            // treats negative keys as synthetic and runs a ZKIND = 1 query for it instead of an
            // album-membership query.
            NewPhotoAlbum allAlbum = new NewPhotoAlbum();
            allAlbum.AlbumType = AlbumTypeEnum.Video;
            allAlbum.Key = -2;
            allAlbum.AlbumKind = -2;
            allAlbum.Title = "Photo Video";
            PhotoAlbumList.Add(allAlbum);
            // If any PhotoShare albums exist, an "Activity" entry with key and kind -10 is put at
            // the front of the list and also counted in ShareAlbumCount.
            var shareAlbum = PhotoAlbumList.FindAll(p => p.AlbumType == AlbumTypeEnum.PhotoShare);
            if (shareAlbum != null && shareAlbum.Count > 0)
            {
                NewPhotoAlbum burstItem = new NewPhotoAlbum()
                {
                  AlbumType = AlbumTypeEnum.PhotoShare,
                    Key = -10,
                    AlbumKind = -10,
                    Title = "Activity"
                };
                PhotoAlbumList.Insert(0, burstItem);
                ShareAlbumCount++;
            }

        }
        /// <summary>
        /// Convert raw data to date.
        /// </summary>
        private string GetDate(decimal date)
        {
            // Turns a seconds count into text in "yyyy-MM-dd HH:mm:ss" form. On any exception it
            // logs the error and returns an empty string.
            string dt = "";
            try
            {
                DateTime temptime = new DateTime(2001, 1, 1, 8, 0, 0);//Very important!!! The second 8.                
                // The seconds are added to 2001-01-01 08:00:00, so 0 becomes "2001-01-01 08:00:00"
                // and 86400 becomes "2001-01-02 08:00:00". Values out of the DateTime range throw
                // and are caught below.
                temptime = temptime.AddSeconds((double)date);
                dt = temptime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
            }

            return dt;
        }
        /// <summary>
        /// Get photo file size.
        /// </summary>
        private long GetFileSize(string filePath)
        {
            // Returns 0 when there is no device, the path is empty or the file is not on the
            // device. Otherwise it returns the device-side file length. Each call queries the
            // device, so reading a whole album costs one lookup per photo.
            if (_ipod != null)
            {
                if (string.IsNullOrEmpty(filePath))
                    return 0;
                if (_ipod.FileSystem.FileExists(filePath))
                {
                    return _ipod.FileSystem.GetFileLength(filePath);
                }
            }
            return 0;
        }
        /// <summary>
        /// Returns the first photo in AllPhotos with the given key, or null when there is none.
        /// </summary>
        public NewPhoto GetNewPhotoItem(int Key)
        {
            return AllPhotos.Find(p => p.Key == Key);
        }

        /// <summary>
        /// read photo burst's album
        /// </summary>
        public List<NewPhotoAlbum> GetPhotoBurstsAlbums()
        {
            // Builds one pseudo-album per burst sequence from the asset table and then counts the
            // frames of each. On a SQLiteException the error is logged and whatever albums were
            // built so far are returned.
            List<NewPhotoAlbum> photoAlbums = new List<NewPhotoAlbum>();
            try
            {
                if (OpenConnection())
                {
                    using (System.Data.SQLite.SQLiteCommand command = new System.Data.SQLite.SQLiteCommand(_photoConnection))
                    {
                        // Pick types 2 and 20 select burst frames; trashed rows are excluded by
                        // ZTRASHEDDATE IS NULL. One row comes back per frame, so a burst appears
                        // several times here.
                        command.CommandText = "select ZAVALANCHEUUID,ZDATECREATED from ZGENERICASSET where (ZAVALANCHEPICKTYPE=20 OR ZAVALANCHEPICKTYPE=2) AND ZTRASHEDDATE IS NULL";
                        using (System.Data.SQLite.SQLiteDataReader read = command.ExecuteReader())
                        {
                            int index = 0;
                            // index never changes in this loop, so every album gets AlbumKind -4,
                            // which SetAlbumType maps to PhotoBursts while keeping the date title.
                            int burstKind = -4;
                            while (read.Read())
                            {
                                NewPhotoAlbum album = new NewPhotoAlbum()
                                {
                                    Key = 0,
                                    Title = "Burst ( Photos)",
                                    PhotoBurstsID = (read["ZAVALANCHEUUID"] == DBNull.Value ? "" : read["ZAVALANCHEUUID"].ToString())
                                };
                                // The creation time (column 1) is added to the same 2001-01-01
                                // 08:00 base that GetDate uses, but formatted without seconds, for
                                // example "2001-01-02 08:00". A DBNull date makes GetDouble throw.
                                DateTime startTime = new DateTime(2001, 1, 1, 8, 0, 0);
                                double seconds = read.GetDouble(1);
                                album.Title = startTime.AddSeconds(seconds).ToString("yyyy-MM-dd HH:mm");
                                album.AlbumKind = burstKind - index;
                                album.IsDeviceAlbum = true;
                                // Only the first row of each burst ID is kept, so duplicate frames
                                // do not produce duplicate albums. Each kept album's title and
                                // creation time come from that first row.
                                if (photoAlbums.Find(p => p.PhotoBurstsID == album.PhotoBurstsID) == null)
                                {
                                    SetAlbumType(album, album.Title);
                                    photoAlbums.Add(album);
                                }
                            }
                        }

                    }
                    // A second pass runs a count query per album, reusing one command and clearing
                    // its parameters each time. For three bursts this issues three queries, and
                    // each PhotoCount is the number of non-trashed frames with that burst ID.
                    using (System.Data.SQLite.SQLiteCommand command = new System.Data.SQLite.SQLiteCommand(_photoConnection))
                    {
                        for (int i = 0; i < photoAlbums.Count; i++)
                        {
                            command.CommandText = "SELECT COUNT(ZAVALANCHEUUID) as count FROM ZGENERICASSET WHERE (ZAVALANCHEPICKTYPE=20 OR ZAVALANCHEPICKTYPE=2) AND ZTRASHEDDATE IS NULL AND ZAVALANCHEUUID=@burstId";
                            command.Parameters.Clear();
                            command.Parameters.AddWithValue("burstId", photoAlbums[i].PhotoBurstsID);
                            using (System.Data.SQLite.SQLiteDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    if (System.DBNull.Value != reader["count"])
                                    {
                                        photoAlbums[i].PhotoCount = Convert.ToInt32(reader["count"]);
                                    }
                                }
                            }
                        }
                    
                    }
                }
                // The connection is closed only on the success path; when a SQLiteException is
                // thrown it stays open until the next OpenConnection replaces it.
                CloseConnection();
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                LogMessager.WriteInfo("get photo Bursts albums error:" + ex.StackTrace.ToString());
            }

            return photoAlbums;
        }



        /// <summary>
        /// Get Photo reference's files.
        /// </summary>
        public List<NewPhoto> GetPhotoInfoByAlbum(NewPhotoAlbum photoAlbum)
        {
            // Only the first character of the version string is used, so "7.1.2" selects case "7".
            // Leading characters with no matching case leave queryString empty. An empty version
            // string throws here before any connection is opened.
            string iosVersion = _iosVersion[0].ToString();
            List<NewPhoto> list = null;

            if (OpenConnection())
            {
                string queryString = "";
                try
                {
                    bool isAUUID = true;
                    // Checks whether the ZGENERICASSET table definition text mentions
                    // ZAVALANCHEUUID. The result decides both whether that column is added to the
                    // queries and whether ReadPhotoDetailedInfo tries to read it. Any error counts
                    // as absent.
                    string checkTableAUuid = @"select Count(*) from sqlite_master where tbl_name='ZGENERICASSET' and type='table' and sql like '%ZAVALANCHEUUID%'";
                    using (var checkAUUIDcom = new System.Data.SQLite.SQLiteCommand(checkTableAUuid,_photoConnection))
                    {
                        try
                        {
                            if (checkAUUIDcom.ExecuteScalar().ToString() =="1")
                            {
                                isAUUID = true;
                            }
                            else
                            {
                                isAUUID = false;
                            }
                            
                        }
                        catch 
                        {
                            isAUUID = false;
                        }
                    }

                    // This column suffix is used by the 4 to 7 queries and by the PhotoLibrary
                    // query. The 8 and 9 queries always select ZAVALANCHEUUID whatever this check
                    // says.
                    string columUUID = "";
                    if (isAUUID)
	                {
                        columUUID=",ZAVALANCHEUUID";
	                }

                     
                    // Each major version gets its own SQL: 4 reads PhotoAlbumToPhotoJoin and
                    // Photo, and 5 to 9 read ZGENERICASSET joined to ZADDITIONALASSETATTRIBUTES.
                    // The album-to-asset join table and its column names differ by version. Column
                    // order matters, because ReadPhotoDetailedInfo reads key, date and kind by
                    // position 0, 1 and 2.
                    switch (iosVersion)
                    {
                        case "4":
                            {
                                queryString = @"select b.primarykey,title,recordModDate,filename,directory,width,height" + columUUID + @" from PhotoAlbumToPhotoJoin as a,Photo as b 
                                    where a.right = b.primarykey and a.left = @albumKey order by recordModDate";
                                break;
                            }
                        case "5":
                            {
                                queryString = @"select a.Z_PK,ZDATECREATED,a.ZKIND,ZFILENAME,ZUUID,ZDIRECTORY,ZSAVEDASSETTYPE, 
                                b.ZORIGINALFILESIZE,b.ZORIGINALHEIGHT,b.ZORIGINALWIDTH" + columUUID + @"
                               FROM ZGENERICASSET as a 
                                left join ZADDITIONALASSETATTRIBUTES b
                                ON a.zadditionalattributes=b.Z_PK 
                                where a.Z_PK IN(select Z_11ASSETS FROM Z_6ASSETS WHERE Z_6ALBUMS=@albumKey)
                                AND ZDIRECTORY IS NOT NULL AND ZFILENAME IS NOT NULL order by ZDATECREATED";
                                break;
                            }

                        case "6":
                            {
                                queryString = @"select a.Z_PK,ZDATECREATED,a.ZKIND,ZFILENAME,ZUUID,ZDIRECTORY,ZSAVEDASSETTYPE, 
                                b.ZORIGINALFILESIZE,b.ZORIGINALHEIGHT,b.ZORIGINALWIDTH" + columUUID + @"
                               FROM ZGENERICASSET as a 
                                left join ZADDITIONALASSETATTRIBUTES b
                                ON a.zadditionalattributes=b.Z_PK 
                                where a.Z_PK IN(select Z_14ASSETS FROM Z_8ASSETS WHERE Z_8ALBUMS=@albumKey)
                                AND ZDIRECTORY IS NOT NULL AND ZFILENAME IS NOT NULL order by ZDATECREATED";
                                break;
                            }
                        case "7":
                            {
                                queryString = @"select a.Z_PK,ZDATECREATED,a.ZKIND,ZFILENAME,ZUUID,ZDIRECTORY,ZSAVEDASSETTYPE, 
                                b.ZORIGINALFILESIZE,b.ZORIGINALHEIGHT,a.ZKINDSUBTYPE,b.ZORIGINALWIDTH" + columUUID + @"
                                FROM ZGENERICASSET as a 
                                left join ZADDITIONALASSETATTRIBUTES b
                                ON a.zadditionalattributes=b.Z_PK
                                where a.Z_PK IN(select Z_17ASSETS FROM Z_11ASSETS WHERE Z_11ALBUMS=@albumKey) 
                                AND ZDIRECTORY IS NOT NULL AND ZFILENAME IS NOT NULL order by ZDATECREATED";
                                break;
                            }

                        case "8":
                            {
                                // On version 8 the join table depends on the exact device version:
                                // above 8.2.0 one table is used, and 8.2.0 or lower uses the
                                // other. The version 8 and 9 queries also drop trashed assets and
                                // pick type 16 rows.
                                System.Version vesrion82 = new System.Version("8.2.0");
                                System.Version vesrionDev = new System.Version(_ipod.DeviceInfo.Version);
                                string tableName = "";

                                if (vesrionDev > vesrion82)
                                {
                                    tableName = "select Z_24ASSETS FROM Z_17ASSETS WHERE Z_17ALBUMS=@albumKey";
                                }
                                else
                                {
                                    tableName = "select Z_23ASSETS FROM Z_16ASSETS WHERE Z_16ALBUMS=@albumKey";
                                }
                                queryString = @"select a.Z_PK,ZDATECREATED,a.ZKIND,ZFILENAME,ZUUID,ZDIRECTORY,ZSAVEDASSETTYPE,a.ZAVALANCHEPICKTYPE, 
                                b.ZORIGINALFILESIZE,b.ZORIGINALHEIGHT,b.ZORIGINALWIDTH,a.ZKINDSUBTYPE,ZAVALANCHEUUID
                                FROM ZGENERICASSET as a 
                                left join ZADDITIONALASSETATTRIBUTES b
                                ON a.zadditionalattributes=b.Z_PK
                                where ZTRASHEDSTATE!=1 AND a.Z_PK IN ({0}) 
                                AND ZDIRECTORY IS NOT NULL AND ZFILENAME IS NOT NULL AND a.ZAVALANCHEPICKTYPE!=16 order by ZDATECREATED";

                                queryString = string.Format(queryString, tableName);
                                break;
                            }
                        case "9":
                            {
                                string tableName = "";
                                // On version 9 the join table is chosen by which one exists in the
                                // schema, checked through CheckTableNameisExist.
                                if (CheckTableNameisExist("Z_15ASSETS"))
                                {
                                    tableName = "select Z_22ASSETS FROM Z_15ASSETS WHERE Z_15ALBUMS=@albumKey";
                                }
                                else
                                {
                                    tableName = "select Z_23ASSETS FROM Z_16ASSETS WHERE Z_16ALBUMS=@albumKey";
                                }
                                queryString = @"select a.Z_PK,ZDATECREATED,a.ZKIND,ZFILENAME,ZUUID,ZDIRECTORY,ZSAVEDASSETTYPE,a.ZAVALANCHEPICKTYPE, 
                                b.ZORIGINALFILESIZE,b.ZORIGINALHEIGHT,b.ZORIGINALWIDTH,a.ZKINDSUBTYPE,ZAVALANCHEUUID
                                FROM ZGENERICASSET as a 
                                left join ZADDITIONALASSETATTRIBUTES b
                                ON a.zadditionalattributes=b.Z_PK
                                where ZTRASHEDSTATE!=1 AND a.Z_PK IN ({0}) 
                                AND ZDIRECTORY IS NOT NULL AND ZFILENAME IS NOT NULL AND a.ZAVALANCHEPICKTYPE!=16 order by ZDATECREATED";

                                queryString = string.Format(queryString, tableName);
                                break;
                            }
                    }

                    // Real albums (positive key, not the library) run the membership query with
                    // @albumKey. The library, negative-key synthetic albums and kind 1552 go to
                    // the second branch. Key 0 albums, such as the burst albums, match neither
                    // branch and leave the result null.
                    if (photoAlbum.Key > 0 && photoAlbum.AlbumType != AlbumTypeEnum.PhotoLibrary)
                    {
                        if (new System.Version(_iosVersion) >= new System.Version("5.0"))
                        {
                            try
                            {
                                using (System.Data.SQLite.SQLiteCommand command = new System.Data.SQLite.SQLiteCommand(queryString, _photoConnection))
                                {
                                    command.Parameters.AddWithValue("albumKey", photoAlbum.Key);
                                    using (System.Data.SQLite.SQLiteDataReader reader = command.ExecuteReader())
                                    {
                                        list = ReadPhotoDetailedInfo(photoAlbum, reader, isAUUID);
                                    }
                                }

                                // For the camera roll on versions above 7.0, when IsFreeProgram is
                                // true and the album already contains burst frames, all
                                // non-trashed burst frames are fetched and added to the result.
                                if (photoAlbum.AlbumType == AlbumTypeEnum.CameraRoll && VelraLixTools.RegisterInfo.SoftwareInfo.IsFreeProgram()
                                    && new System.Version(_iosVersion) > new System.Version("7.0"))
                                {
                                    var burstList = list.FindAll(a => !string.IsNullOrEmpty(a.ZAVALANCHEUUID));
                                    if (burstList!=null&&burstList.Count>0)
                                    {
                                        // This query has ZFILENAME at column 2, so
                                        // ReadPhotoDetailedInfo's kind read fails there and is
                                        // skipped; the added items get PhotoType Burst explicitly
                                        // below.
                                        queryString = @"select a.Z_PK,ZDATECREATED,ZFILENAME,ZUUID,ZDIRECTORY,ZSAVEDASSETTYPE,b.ZORIGINALFILESIZE,b.ZORIGINALHEIGHT,b.ZORIGINALWIDTH,ZAVALANCHEUUID FROM ZGENERICASSET as a left join ZADDITIONALASSETATTRIBUTES b ON a.zadditionalattributes=b.Z_PK where (a.ZAVALANCHEPICKTYPE=2 OR a.ZAVALANCHEPICKTYPE=20) AND a.ZTRASHEDDATE IS NULL AND a.ZTRASHEDSTATE=0 order by a.ZDATECREATED";
                                        using (System.Data.SQLite.SQLiteCommand command = new System.Data.SQLite.SQLiteCommand(queryString, _photoConnection))
                                        {
                                            using (System.Data.SQLite.SQLiteDataReader reader = command.ExecuteReader())
                                            {
                                                var bItems = ReadPhotoDetailedInfo(photoAlbum, reader,true);
                                                if (bItems != null && bItems.Count > 0)
                                                {
                                                    foreach (var item in bItems)
                                                    {
                                                        // Frames whose key is already among the album's
                                                        // burst items are skipped, so a frame is not listed
                                                        // twice. Frames from other bursts, and frames that
                                                        // are not in this album, are added.
                                                        var same = burstList.Find(z => z.Key == item.Key);
                                                        if (same == null)
                                                        {
                                                            item.PhotoType = PhotoTypeEnum.Burst;
                                                            list.Add(item);
                                                        }
                                                    }
                                                
                                                }

                                            }
                                        
                                        }
                                    
                                    }

                                }
                                

                            }
                            catch (Exception err)
                            {
                                LogMessager.WriteInfo("Read PhotoAlbum Exception:" + err.Message);
                            }

                        }
                        else
                        {
                            // Versions below 5.0 have no ZGENERICASSET columns, so rows are
                            // read with the older reader whose column 2 is recordModDate.
                            using (System.Data.SQLite.SQLiteCommand command = new System.Data.SQLite.SQLiteCommand(queryString, _photoConnection))
                            {
                                command.Parameters.AddWithValue("albumKey", photoAlbum.Key);
                                using (System.Data.SQLite.SQLiteDataReader reader = command.ExecuteReader())
                                {
                                    list = ReadLowPhotoDetailedInfo(photoAlbum, reader);
                                }
                            }
                        }

                    }
                    else if (photoAlbum.Key < 0 || photoAlbum.AlbumKind == 1552)
                    {
                        // The library reads every asset with ZSAVEDASSETTYPE 256 rather than going
                        // through an album join. The video album reads every ZKIND = 1 asset
                        // except saved type 4, and on 8.0 and later it also drops trashed ones.
                        if (photoAlbum.AlbumType == AlbumTypeEnum.PhotoLibrary)
                        {
                            queryString = @"select a.Z_PK,ZDATECREATED,a.ZKIND,ZFILENAME,ZUUID,ZDIRECTORY,ZSAVEDASSETTYPE, 
                                b.ZORIGINALFILESIZE,b.ZORIGINALHEIGHT,b.ZORIGINALWIDTH" + columUUID + @"
                                FROM ZGENERICASSET as a 
                                left join ZADDITIONALASSETATTRIBUTES b
                                ON a.zadditionalattributes=b.Z_PK
                                where a.ZSAVEDASSETTYPE=256 AND ZDIRECTORY IS NOT NULL AND ZFILENAME IS NOT NULL order by ZDATECREATED";
                        }
                        else if (photoAlbum.AlbumType == AlbumTypeEnum.Video)
                        {
                            queryString = @"select a.Z_PK,ZDATECREATED,a.ZKIND,ZFILENAME,ZUUID,ZDIRECTORY,ZSAVEDASSETTYPE, 
                                b.ZORIGINALFILESIZE,b.ZORIGINALHEIGHT,b.ZORIGINALWIDTH
                                FROM ZGENERICASSET as a 
                                left join ZADDITIONALASSETATTRIBUTES b
                                ON a.zadditionalattributes=b.Z_PK
                                where ZKIND = 1 AND ZDIRECTORY IS NOT NULL and zsavedassettype!=4 and ZFILENAME IS NOT NULL order by ZDATECREATED";
                            if (new System.Version(_iosVersion) >= new System.Version("8.0"))
                            {
                                queryString = @"select a.Z_PK,ZDATECREATED,a.ZKIND,ZFILENAME,ZUUID,ZDIRECTORY,ZSAVEDASSETTYPE, 
                                b.ZORIGINALFILESIZE,b.ZORIGINALHEIGHT,b.ZORIGINALWIDTH
                                FROM ZGENERICASSET as a 
                                left join ZADDITIONALASSETATTRIBUTES b
                                ON a.zadditionalattributes=b.Z_PK
                                where ZKIND = 1 AND ZDIRECTORY IS NOT NULL AND a.ztrasheddate is null and zsavedassettype!=4 and ZFILENAME IS NOT NULL order by ZDATECREATED";
                            }
                        }
                        // For other album types the query built by the version switch is left
                        // unchanged and runs here without an albumKey parameter.
                        if (!string.IsNullOrEmpty(queryString))
                        {
                            using (System.Data.SQLite.SQLiteCommand command = new System.Data.SQLite.SQLiteCommand(queryString, _photoConnection))
                            {
                                using (System.Data.SQLite.SQLiteDataReader reader = command.ExecuteReader())
                                {
                                    list = ReadPhotoDetailedInfo(photoAlbum, reader, isAUUID);
                                }
                            }                         
                        }
                    }
                }
                catch (Exception err)
                {
                    LogMessager.WriteInfo(err.ToString());
                }

                CloseConnection();
            }
            // Returns null when the connection fails, when no branch runs or when a query throws
            // before the list is assigned, so callers must check for null as well as for an empty
            // list.
            return list;
        }

        /// <summary>
        /// Reports whether a table whose name contains the given text exists in the open database.
        /// It must be called while _photoConnection is open, as GetPhotoInfoByAlbum does.
        /// </summary>
        private bool CheckTableNameisExist(string tableName)
        {
            bool isExisted = false;
            string queryString = "SELECT tbl_name FROM sqlite_master WHERE type='table' and tbl_name like @tableName";
            using (var command = new System.Data.SQLite.SQLiteCommand(queryString, _photoConnection))
            {
                // The name is wrapped in % for a LIKE match, so any table name containing the text
                // counts; ExecuteScalar returns null when no table matches.
                command.Parameters.AddWithValue("tableName", "%" + tableName + "%");
                if (command.ExecuteScalar()!=null)
                {
                    isExisted = true;
                }
            }
            return isExisted;
        }

        /// <summary>
        ///  Get Photo burst reference's files.
        /// </summary>
        public  List<NewPhoto> GetPhotoInfoByPhotoBurstsAlbum(NewPhotoAlbum photoAlbum)
        {
            // Selects the non-trashed frames of a single burst, ordered by creation date. ZKIND is
            // not selected, so the kind read at column 2 inside ReadPhotoDetailedInfo fails, is
            // swallowed, and leaves IsVideo and PhotoType unset.
            string queryString = "select a.Z_PK,ZDATECREATED,ZFILENAME,ZUUID,ZDIRECTORY,ZSAVEDASSETTYPE,b.ZORIGINALFILESIZE,b.ZORIGINALHEIGHT,b.ZORIGINALWIDTH,ZAVALANCHEUUID FROM ZGENERICASSET as a left join ZADDITIONALASSETATTRIBUTES b ON a.zadditionalattributes=b.Z_PK where (a.ZAVALANCHEPICKTYPE=2 OR a.ZAVALANCHEPICKTYPE=20) AND a.ZTRASHEDDATE IS NULL AND a.ZTRASHEDSTATE=0 AND a.ZAVALANCHEUUID= @burstId order by a.ZDATECREATED";
            // A null burst ID is replaced by "", which matches rows whose ZAVALANCHEUUID is an
            // empty string and not rows where it is NULL.
            string burstId = photoAlbum.PhotoBurstsID ?? "";
            List<NewPhoto> list = new List<NewPhoto>();
            try
            {
                if (OpenConnection())
                {
                    using (System.Data.SQLite.SQLiteCommand command = new System.Data.SQLite.SQLiteCommand(_photoConnection))
                    {
                        command.CommandText = queryString;
                        command.Parameters.AddWithValue("burstId", burstId);
                        using (System.Data.SQLite.SQLiteDataReader reader = command.ExecuteReader())
                        {
                            list = ReadPhotoDetailedInfo(photoAlbum, reader,true);
                        }
                    }
                }
                CloseConnection();
            }
            catch (Exception err)
            {
                LogMessager.WriteInfo("query photoBursts error:" + err.StackTrace.ToString());
            }
            return list;
        }
        /// <summary>
        /// Get all photos keys from an album.
        /// </summary>
        public List<int> GetPhotoKeysByAlbum(int AlbumKey, AlbumTypeEnum albumType)
        {
            List<int> Ids = null;
            var listpItems = GetPhotosByAlbum(AlbumKey, albumType);
            // An album with no photos yields null rather than an empty list, matching
            // GetPhotosByAlbum's null for a missing AllPhotos.
            if (listpItems == null || listpItems.Count() <= 0)
            {
                return null;
            }
            Ids = new List<int>();
            foreach (var item in listpItems)
            {
                Ids.Add(item.Key);
            }
            return Ids;
        }
        /// <summary>
        /// 查询全景照片
        /// </summary>
        public List<NewPhoto> GetPhotoPanoramasInfo(NewPhotoAlbum photosAlbum,string iosVersion)
        {
            List<NewPhoto> photoPanoramasList = new List<NewPhoto>();
            string queryString = "";
            // The caller passes the major version as text. "7" and "8" select panoramas by
            // ZKINDSUBTYPE 1, with "8" also excluding trashed rows; any other value leaves the
            // query empty.
            if (iosVersion == "7")
            {
                queryString = @"select a.Z_PK,ZDATECREATED,ZFILENAME,ZUUID,ZDIRECTORY,ZSAVEDASSETTYPE, 
                                b.ZORIGINALFILESIZE,b.ZORIGINALHEIGHT,b.ZORIGINALWIDTH,ZAVALANCHEUUID
                                FROM ZGENERICASSET as a 
                                left join ZADDITIONALASSETATTRIBUTES b
                                ON a.zadditionalattributes=b.Z_PK
                                where ZKINDSUBTYPE=1 AND ZDIRECTORY IS NOT NULL AND ZFILENAME IS NOT NULL order by ZDATECREATED";
            }
            else if (iosVersion == "8")
            {
                queryString = @"select a.Z_PK,ZDATECREATED,ZFILENAME,ZUUID,ZDIRECTORY,ZSAVEDASSETTYPE, 
                                b.ZORIGINALFILESIZE,b.ZORIGINALHEIGHT,b.ZORIGINALWIDTH,ZAVALANCHEUUID
                                FROM ZGENERICASSET as a 
                                left join ZADDITIONALASSETATTRIBUTES b
                                ON a.zadditionalattributes=b.Z_PK
                                where ZKINDSUBTYPE=1 AND ZDIRECTORY IS NOT NULL AND ZFILENAME IS NOT NULL AND ZTRASHEDSTATE=0 order by ZDATECREATED";
            }
            // Errors are logged and an empty list is returned. Because column 2 is ZFILENAME, the
            // kind read fails, but on 7.0 and later the ZKINDSUBTYPE read still sets PhotoType to
            // Panoramas.
            try
            {
                if (OpenConnection())
                {
                    using (System.Data.SQLite.SQLiteCommand command = new System.Data.SQLite.SQLiteCommand(_photoConnection))
                    {
                        command.CommandText = queryString;
                        using (System.Data.SQLite.SQLiteDataReader reader = command.ExecuteReader())
                        {
                            photoPanoramasList = ReadPhotoDetailedInfo(photosAlbum, reader,true);

                        }

                    }
                }
                CloseConnection();
            }
            catch (Exception err)
            {
                LogMessager.WriteInfo("Get panoramas photos error:" + err.StackTrace.ToString());

            }
            return photoPanoramasList;
        }
        /// <summary>
        /// Get photos from album and type.
        /// </summary>
        public List<NewPhoto> GetPhotosByAlbum(int AlbumKey, AlbumTypeEnum albumType)
        {
            if (AllPhotos == null)
                return null;
            // A photo matches only when both its album key and album type equal the arguments, so
            // albums sharing a key but differing in type stay separate.
            return AllPhotos.FindAll(p => (p.AlbumKey == AlbumKey) && p.AlbumType == albumType);
        }


        /// <summary>
        ///  Get slow motion movie file.
        /// </summary>
        public List<NewPhoto> GetPhotoSlowMovieInfo(NewPhotoAlbum photosAlbum)
        {

            // Slow-motion clips are video assets (ZKIND 1) with subtype 101; the query puts ZKIND
            // at column 2 so ReadPhotoDetailedInfo marks them as video before the subtype sets
            // SlowMov.
            string queryString = @"select a.Z_PK,ZDATECREATED,a.ZKIND,ZFILENAME,ZUUID,ZDIRECTORY,ZSAVEDASSETTYPE,b.ZORIGINALFILESIZE,b.ZORIGINALHEIGHT,b.ZORIGINALWIDTH,a.ZAVALANCHEUUID,a.ZKINDSUBTYPE
                                FROM ZGENERICASSET as a 
                                left join ZADDITIONALASSETATTRIBUTES b
                                ON a.zadditionalattributes=b.Z_PK
                                where ZKIND = 1 AND ZDIRECTORY IS NOT NULL AND ZFILENAME IS NOT NULL and ZKINDSUBTYPE=101 order by ZDATECREATED";
            List<NewPhoto> photoSlowMovieList = this.QueryPhotoFromDb(photosAlbum, queryString);
            return photoSlowMovieList;
        }
        /// <summary>
        /// Get timelapse file.
        /// </summary>
        public List<NewPhoto> GetPhotoTimeLapseInfo(NewPhotoAlbum photoAlbum)
        {
            // Time-lapse clips are video assets with subtype 102, read through the same
            // QueryPhotoFromDb path as slow motion.
            string queryString = @"select a.Z_PK,ZDATECREATED,a.ZKIND,ZFILENAME,ZUUID,ZDIRECTORY,ZSAVEDASSETTYPE,b.ZORIGINALFILESIZE,b.ZORIGINALHEIGHT,b.ZORIGINALWIDTH,a.ZAVALANCHEUUID,a.ZKINDSUBTYPE
                                FROM ZGENERICASSET as a 
                                left join ZADDITIONALASSETATTRIBUTES b
                                ON a.zadditionalattributes=b.Z_PK
                                where ZKIND = 1 AND ZDIRECTORY IS NOT NULL AND ZFILENAME IS NOT NULL and ZKINDSUBTYPE=102 order by ZDATECREATED";
            List<NewPhoto> photoTimeLapseList = this.QueryPhotoFromDb(photoAlbum, queryString);
            return photoTimeLapseList;
        }
        /// <summary>
        /// 获取图片截取后的缩略图
        /// </summary>
        private byte[] GetThumbnailDataFromStream(Stream fs, byte[] buffer,bool isPanoramas)
        {
            // Builds a 140-pixel thumbnail from an image. fs is decoded with System.Drawing only
            // to learn the width and height, and buffer must hold the same image bytes, because
            // the WPF decode reads from buffer and not from fs.
            byte[] wideImage = null;
            System.Drawing.Image img = null;
            try
            {
                // Undecodable data is caught here; the stream is then closed and null returned. On
                // the success path fs is left open for the caller.
                img = System.Drawing.Image.FromStream(fs);
            }
            catch
            {
                img = null;
            }
            if (img==null)
            {
                fs.Close();               
                return null;
            }
            double wideSide = img.Width;
            double heightSide = img.Height;
            img.Dispose();
            img = null;
            BitmapImage bi = new BitmapImage();
            using (MemoryStream ms=new MemoryStream(buffer))
	        {            
                bi.BeginInit();
                bi.StreamSource = ms;
                // Only the shorter side is limited to 140 pixels, and WPF keeps the aspect ratio
                // when one decode dimension is set. A 4000x3000 image decodes at about 187x140,
                // which ConvertThumbnailImage then crops to a centred 140x140 square. Images whose
                // shorter side is 140 or less decode at full size.
                if (wideSide>heightSide)//width >height
                {
                    if (heightSide>140)
                    {
                        bi.DecodePixelHeight = 140;
                    }

                }
                else
                {
                    if (wideSide>140)
	                {
		                 bi.DecodePixelWidth = 140;
	                }
                    
                }
                
                bi.EndInit();
                // EndInit decodes while the memory stream is still open inside the using block, so
                // the bitmap has its pixels before the stream is disposed.
                wideImage = ConvertThumbnailImage(bi,isPanoramas);
	        }
            
            // A full collection is forced after each thumbnail to release the decoded bitmaps.
            System.GC.Collect();
            return wideImage;
        }
        /// <summary>
        /// Load device photo information from device.
        /// </summary>
        public void LoadDevicePhotoData(IPod pod)
        {
            // The version is taken from the device before any query runs, because album and photo
            // queries choose their SQL from it.
            _ipod = pod;
            _iosVersion = pod.DeviceInfo.Version;
            // Counters and lists are reset first, so loading a second device does not mix its
            // albums with the previous one's.
            MyAlbumCount = 0;
            ShareAlbumCount = 0;
            PhotoAlbumList.Clear();
            AllPhotos.Clear();
            // The database must be copied before GetAlbumsInfo, because the copy step sets the
            // connection string that OpenConnection needs.
            CopyPhotoDbFromDevice();
            GetAlbumsInfo();
        }
        /// <summary>
        /// Clears the paths, version and lists and drops the connection reference without closing
        /// it. The local database file is not deleted here; ReleasePhotoManageData does that.
        /// </summary>
        public void OnDisposable()
        {
            _photoNativeDbPath = "";
            _connStr = "";
            _photoConnection = null;
            _iosVersion = "";
            PhotoAlbumList.Clear();
            AllPhotos.Clear();
            System.GC.Collect();
        }
        /// <summary>
        /// After extract file,open database connection.
        /// </summary>
        private bool OpenConnection()
        {
            bool returnValue = false;
            try
            {
                // An empty connection string means no database was copied yet, so false is
                // returned without logging.
                if (string.IsNullOrEmpty(_connStr))
                {
                    return false;
                }
                // A new connection is created on every call, and each query method closes it when
                // done. A failure to open is logged, the field is set to null and false is
                // returned.
                _photoConnection = new System.Data.SQLite.SQLiteConnection(_connStr);
                _photoConnection.Open();

                returnValue = true;
            }
            catch (Exception ex)
            {
                _photoConnection = null;
                returnValue = false;
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
            }
            return returnValue;
        }

        /// <summary>
        /// Query photo from a device.
        /// </summary>
        private List<NewPhoto> QueryPhotoFromDb(NewPhotoAlbum photoAlbum, string queryString)
        {
            // Runs one asset query with ZAVALANCHEUUID expected and returns the parsed list. It
            // returns an empty list when the connection cannot be opened or the query fails, and
            // any error is logged under a time-lapse message whichever caller used it.
            List<NewPhoto> photoList = new List<NewPhoto>();
            try
            {
                if (OpenConnection())
                {
                    using (System.Data.SQLite.SQLiteCommand command = new System.Data.SQLite.SQLiteCommand(_photoConnection))
                    {
                        command.CommandText = queryString;
                        using (System.Data.SQLite.SQLiteDataReader reader = command.ExecuteReader())
                        {
                            photoList = ReadPhotoDetailedInfo(photoAlbum, reader,true);
                        }
                    }
                }
                CloseConnection();
            }
            catch (Exception err)
            {
                LogMessager.WriteInfo("read Time-lapse photo error:" + err.StackTrace.ToString());
            }
            return photoList;
        }
        /// <summary>
        /// 读取iOS4照片信息
        /// </summary>
        private List<NewPhoto> ReadLowPhotoDetailedInfo(NewPhotoAlbum photoAlbum, System.Data.SQLite.SQLiteDataReader reader)
        {
            // Parses the pre-5.0 query: column 0 is the key and column 2 is recordModDate, read as
            // a decimal and passed through GetDate. Unlike ReadPhotoDetailedInfo it asks the
            // device for each file's size and sets no UUID or photo type.
            List<NewPhoto> list = new List<NewPhoto>();
            while (reader.Read())
            {
                NewPhoto item = new NewPhoto
                {
                    Key = reader.GetInt32(0),
                    Directory =
                        (System.DBNull.Value != reader["directory"] ? (string)reader["directory"] : "")
                };
                item.AlbumKey = photoAlbum.Key;
                item.AlbumTitle = photoAlbum.Title;
                item.AlbumType = photoAlbum.AlbumType;
                // A DBNull date makes GetDecimal throw. This method has no catch, so the exception
                // goes to GetPhotoInfoByAlbum's outer handler and the list is lost.
                decimal createDate = reader.GetDecimal(2);
                item.CreateTime = this.GetDate(createDate);              
                item.FileName = (System.DBNull.Value != reader["filename"] ? (string)reader["filename"] : "");
                item.FilePath = "/" + item.Directory + "/" + item.FileName;
                item.OriginalWidth = (reader["width"] == System.DBNull.Value ? (long)0 : (long)reader["width"]);
                item.OriginalHeigth = (reader["height"] == System.DBNull.Value ? (long)0 : (long)reader["height"]);
                // FilePath takes the form "/directory/filename", for example
                // "/DCIM/100APPLE/IMG_0001.JPG", which GetFileSize looks up on the device.
                item.FileSize = GetFileSize(item.FilePath);
                list.Add(item);
            }
            return list;
        }
        /// <summary>
        /// 读取iOS5及以上照片信息
        /// </summary>
        private List<NewPhoto> ReadPhotoDetailedInfo(NewPhotoAlbum photoAlbum, System.Data.SQLite.SQLiteDataReader reader, bool IsExistUUID)
        {
            // Parses ZGENERICASSET rows into NewPhoto items by position and by name: column 0 is
            // the key, column 1 the creation date and column 2 the kind. An exception inside the
            // loop ends reading, is logged, and the rows parsed so far are still returned.
            List<NewPhoto> list = new List<NewPhoto>();
            try
            {
                while (reader.Read())
                {
                    NewPhoto item = new NewPhoto
                    {
                        Key = reader.GetInt32(0),
                        Directory =
                            (System.DBNull.Value != reader["ZDIRECTORY"] ? (string)reader["ZDIRECTORY"] : "")
                    };
                    NewPhoto photo = item;
                    byte[] uuidData = null;
                    try
                    {
                        // From 8.0 on, ZUUID is read as text and parsed as a GUID string; earlier
                        // versions store it as a 16-byte blob passed to Guid(byte[]). A malformed
                        // value or missing column is swallowed and leaves Uuid at its default.
                        if (new System.Version(_iosVersion) >= new System.Version("8.0"))
                        {
                            string uuidString = (reader["ZUUID"] == System.DBNull.Value) ? null : reader["ZUUID"].ToString();
                            if (!string.IsNullOrEmpty(uuidString))
                            {
                                photo.Uuid = new Guid(uuidString);
                            }
                        }
                        else
                        {
                            uuidData = (reader["ZUUID"] == System.DBNull.Value) ? null : (byte[])reader["ZUUID"];
                            if (uuidData!=null)
                            {
                                photo.Uuid = new Guid(uuidData);
                            }
                            
                        }

                    }
                    catch
                    {
                    }
                    // The panorama and other callers may pass a null album; the photo then keeps
                    // default album fields.
                    if (photoAlbum!=null)
                    {
                        photo.AlbumKey = photoAlbum.Key;
                        photo.AlbumTitle = photoAlbum.Title;
                        photo.AlbumType = photoAlbum.AlbumType;
                    }
                    
                    // CreateDate keeps the raw seconds value and CreateTime the formatted text
                    // from GetDate. A DBNull date throws here and ends parsing for the remaining
                    // rows.
                    decimal createDate = reader.GetDecimal(1);
                    photo.CreateDate = createDate;
                    photo.CreateTime = this.GetDate(photo.CreateDate);
                    try
                    {
                        // A kind of 1 marks a video and any other number marks an image. When
                        // column 2 is not an integer, such as ZFILENAME in the burst and panorama
                        // queries, the exception is swallowed and the type is left unchanged.
                        int reValue = reader.GetInt32(2);                        
                        if (reValue == 1)//Whether it is a video.
                        {
                            photo.IsVideo = true;
                            photo.PhotoType = PhotoTypeEnum.Video;
                        }
                        else
                        {
                            photo.IsVideo = false;
                            photo.PhotoType = PhotoTypeEnum.Image;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // On 7.0 and later the subtype overrides the kind result: 1 gives Panoramas,
                    // 101 SlowMov and 102 TimeLapse, while other values keep the type set from the
                    // kind.
                    if (new System.Version(_iosVersion) >=new System.Version("7.0"))
                    {
                        int imageId = reader.GetOrdinal("ZKINDSUBTYPE");
                        if (imageId!=-1)
                        {
                            long reValue1 = 0;
                            try
                            {
                                reValue1 = (System.DBNull.Value != reader["ZKINDSUBTYPE"] ? Convert.ToInt64(reader["ZKINDSUBTYPE"]) : 0);
                            }
                            catch (Exception)
                            {
                            }
                            switch (reValue1)
                            {
                                case 1:
                                    photo.IsVideo = false;
                                    photo.PhotoType = PhotoTypeEnum.Panoramas;
                                    break;

                                case 101:
                                    photo.IsVideo = true;
                                    photo.PhotoType = PhotoTypeEnum.SlowMov;
                                    break;

                                case 102:
                                    photo.IsVideo = true;
                                    photo.PhotoType = PhotoTypeEnum.TimeLapse;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    photo.FileName = (System.DBNull.Value != reader["ZFILENAME"] ? (string)reader["ZFILENAME"] : "");
                    // Paths are rebuilt from directory and file name, giving
                    // "/directory/filename". An empty directory gives "//filename".
                    photo.FilePath = "/" + photo.Directory + "/" + photo.FileName;
                    photo.OriginalWidth = (reader["ZORIGINALWIDTH"] == System.DBNull.Value ? (long)0 : (long)reader["ZORIGINALWIDTH"]);
                    photo.OriginalHeigth = (reader["ZORIGINALHEIGHT"] == System.DBNull.Value ? (long)0 : (long)reader["ZORIGINALHEIGHT"]);
                    // The thumbnail path uses the same directory and file name under
                    // /PhotoData/Thumbnails/V2.
                    photo.ThumbnailImageDirectory = "/PhotoData/Thumbnails/V2/" + photo.Directory + "/" + photo.FileName;
                    // The burst ID is read only when the caller says the column exists. An absent
                    // column is swallowed anyway, and NULL becomes an empty string, which
                    // GetPhotoInfoByAlbum treats as not a burst.
                    if (IsExistUUID)
                    {
                        try
                        {
                            photo.ZAVALANCHEUUID = (reader["ZAVALANCHEUUID"] == System.DBNull.Value ? "" : reader["ZAVALANCHEUUID"].ToString());
                        }
                        catch
                        {
                        }
                    }
                    list.Add(item);
                    
                }
            }
            catch (Exception er)
            {
                // Any uncaught error in the loop lands here; the partly filled list is returned
                // and the error logged.
                LogMessager.WriteInfo(string.Format("Stack:{0},Message:{1}",er.StackTrace,er.Message));
            }

            return list;
        }

        /// <summary>
        /// Release the resources of photos.
        /// </summary>
        public void ReleasePhotoManageData()
        {
            // Clearing the connection string first means any later OpenConnection returns false
            // until a new load copies the database again.
            _connStr = "";
            if (_photoConnection != null)
            {
                _photoConnection.Dispose();
                _photoConnection = null;
            }

            // The local database copy is deleted, and the path is set to null only when the delete
            // succeeds. A failed delete is ignored and leaves the path in place.
            if (!string.IsNullOrEmpty(_photoNativeDbPath) && File.Exists(_photoNativeDbPath))
            {
                try
                {
                    File.Delete(_photoNativeDbPath);
                    _photoNativeDbPath = null;
                }
                catch
                {

                }
            }
            if (PhotoAlbumList.Count > 0)
            {
                PhotoAlbumList.Clear();
            }
            if (AllPhotos.Count > 0)
            {
                AllPhotos.Clear();
            }
            System.GC.Collect();

        }
        /// <summary>
        /// Set album type by album kind.
        /// </summary>
        private void SetAlbumType(NewPhotoAlbum photoAlbum, string title)
        {
            // Maps a numeric kind to an album type and title and updates the counters. The fixed
            // kinds get fixed titles, 1505 and -4 keep the given title, and each remaining kind,
            // including 0 from a DBNull kind, is counted as a custom album.
            switch (photoAlbum.AlbumKind)
            {
                case -4:
                    photoAlbum.AlbumType = AlbumTypeEnum.PhotoBursts;
                    photoAlbum.Title = title;
                    break;
                case 1000:
                    photoAlbum.AlbumType = AlbumTypeEnum.CameraRoll;
                    photoAlbum.Title = "Camera roll";
                    break;
                case 1500:
                    photoAlbum.AlbumType = AlbumTypeEnum.PhotoStream;
                    photoAlbum.Title = "Photo Stream";
                    break;
                case 1505:
                    photoAlbum.AlbumType = AlbumTypeEnum.PhotoShare;
                    ShareAlbumCount++;
                    photoAlbum.Title = title;
                    break;
                // Kind 1501 only sets the title and leaves AlbumType at whatever the album already
                // had; it is also not counted in either counter.
                case 1501:
                    photoAlbum.Title = "Wall Paper";
                    break;
                case 1552:
                    photoAlbum.AlbumType = AlbumTypeEnum.PhotoLibrary;
                    photoAlbum.Title = "Photo Library";
                    break;
                // Kind 2 is the only default-branch kind flagged as a device album. Kinds such as
                // 1550, which GetAlbumsInfo also reads, become custom albums without that flag.
                default:
                    MyAlbumCount++;
                    photoAlbum.AlbumType = AlbumTypeEnum.CustomerAlbum;
                    if (photoAlbum.AlbumKind == 2)
                    {
                        photoAlbum.IsDeviceAlbum = true;
                    }
                    photoAlbum.Title = title;
                    break;
            }
        }
        #endregion

    }
}
