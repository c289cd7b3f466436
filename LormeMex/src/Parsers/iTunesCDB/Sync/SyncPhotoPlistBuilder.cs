/*
 * Builds the binary plist that lists every photo and album to sync to a device, starting from the
 * device's photo SQLite database plus the pending changes held by the PhotoOperateInfo singleton.
 * CreatePlistHeadAndContent is the entry point: it gets a library UUID, then GetPhotoPlistDate
 * extracts and opens the database. That method reads the highest synced asset UUID and queries
 * albums, their photo keys, photo rows and the camera roll. CreateAlbumDictionary turns those into
 * album entries, and AddImagesToDataDict appends the new photos with UUIDs counted up from that
 * highest value. The instance-wide uuidList, MaxPhotoUUID and the single connection field carry
 * state between these calls, so each database read must sit between ConnectionDB and CloseDB.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data;
using System.Data.SQLite;
using VelraLixTools.Plist;
using VelraLixTools.SysLog;
using LormeMex.Parsers.Photo;
using System.Security.Cryptography;
using LormeMex.Util;
using LormeMex.Transfer.MediaTrans;

namespace LormeMex.Parsers.iTunesCDB.Sync
{
    /// <summary>
    /// One instance serves one sync pass: uuidList only grows and MaxPhotoUUID is overwritten by
    /// each database read, so reusing an instance carries earlier UUIDs into the next plist and
    /// suppresses them there.
    /// </summary>
    public class SyncPhotoPlistBuilder
    {
        #region Fields
        private IPod _ipod;
        /// <summary>
        /// Highest synced asset UUID as a 36-character string; AddImagesToDataDict takes its last
        /// 12 characters, so it must hold at least 12 characters before that method runs.
        /// </summary>
        private string _maxPhotoUUID="";
        /// <summary>
        /// Path of the extracted photo database, filled on first use and reused so
        /// GetSQliteLibraryUUID and GetPhotoPlistDate extract the device database at most once per
        /// instance.
        /// </summary>
        private string _photoDBPath="";
        /// <summary>
        /// Set once in the constructor; when true, asset entries get an originalFileName key where
        /// a file name is known.
        /// </summary>
        private bool _isHighiOS;

        /// <summary>
        /// Replaced by each ConnectionDB call and released by CloseDB, so only one database session
        /// is open at a time and every query method depends on a prior successful ConnectionDB.
        /// </summary>
        protected SQLiteConnection _photoDataBaseConnection;
        private bool IsAdd;
        private bool IsDelete;
        private bool IsDeleteAlbum;
        /// <summary>
        /// Z_PK values of albums to drop; only filled in delete mode, and only read when
        /// IsDeleteAlbum is true, which is also only set in delete mode.
        /// </summary>
        private List<int> RemoveAlbums;
        /// <summary>
        /// Z_PK values of photos to leave out; null in add mode, which the query methods check
        /// before filtering.
        /// </summary>
        private List<int> RemovePhotos;
        /// <summary>
        /// UUIDs already written as asset entries, used by CreatePhotoPlistDict to write an asset
        /// shared by several albums only once, and by CreateRandomNumber to avoid reusing a number.
        /// </summary>
        private List<string> uuidList;
        #endregion
        #region Constructor
        /// <summary>
        /// The isAdd flag picks between two modes: add mode keeps every database photo and album,
        /// delete mode copies the album and photo removal lists out of the PhotoOperateInfo
        /// singleton at construction time, so later changes to the singleton's lists are not seen
        /// unless they mutate the same list objects.
        /// </summary>
        public SyncPhotoPlistBuilder(IPod ipod,bool isAdd)
        {
            _ipod = ipod;
            IsAdd = isAdd;
            PhotoOperateInfo p = PhotoOperateInfo.getInstence();
            if (isAdd)
            {
                IsDelete = false;
            }
            else 
            {
                IsDelete = true;
                IsDeleteAlbum = p.IsDelAlbum;
                RemoveAlbums = p.GetRemoveAlbums();
                RemovePhotos = p.GetRemovePhotoList();
            }
            uuidList = new List<string>();
            // Reads the device version now, so _isHighiOS is fixed for the life of the instance.
            CheckDeviceIsNewSystem();
        }
        #endregion
        #region Public Method
        /// <summary>
        /// 将本次同步的照片添加到照片和相册数据中
        /// </summary>
        /// <param name="PhotosData"></param>
        /// <param name="AlbumsData"></param>
        private void AddImagesToDataDict(List<object> PhotosData, List<object> AlbumsData)
        {
            // Mutates both lists in place: new asset entries go to the front of PhotosData, and
            // new album entries are appended to AlbumsData. Existing albums gain the new UUIDs in
            // their assetUUIDs. Nothing happens when the singleton has no pending photos.
            PhotoOperateInfo p = PhotoOperateInfo.getInstence();
            if (p.SyncPhotoList != null && p.SyncPhotoList.Count != 0)
            {
                string photoUUID = "";
                string newUUID = "";
                // Takes the numeric tail of the current maximum UUID; for the default
                // "00000000-0000-0000-0000-000000000066" this is "000000000066".
                string uuid = MaxPhotoUUID.Substring(MaxPhotoUUID.Length - 12, 12);
                if (!string.IsNullOrEmpty(uuid))
                {
                    int maxUUID = 0;
                    try{
                        // Hex parse into a 32-bit int, so "000000000066" gives 102; a tail above
                        // 7FFFFFFF throws OverflowException and a random starting point is used
                        // instead.
                        maxUUID = Convert.ToInt32(uuid, 16);
                    }catch{
                        CreateRandomNumber(uuidList, ref maxUUID);
                    }
                    // Together with the increment in CreateNewUUID inside the photo loop, the
                    // first new photo skips one value: from 102 this makes 103 ("67"), and the
                    // first photo then gets 104, "00000000-0000-0000-0000-000000000068".
                    maxUUID = maxUUID + 1;
                    newUUID = maxUUID.ToString("X");
                }
                // existAlbumDict holds already-built albums that will receive new photos,
                // syncAlbumDict holds albums created in this pass, and albumNameList lets a
                // pending entry be matched to an existing album by name.
                List<Dictionary<string, object>> existAlbumDict = new List<Dictionary<string, object>>();
                List<Dictionary<string, object>> syncAlbumDict = new List<Dictionary<string, object>>();
                List<string> albumNameList = new List<string>();

                foreach (object data in AlbumsData)
                {
                    Dictionary<string, object> albumDict = data as Dictionary<string, object>;
                    if (albumDict.ContainsKey("albumName"))
                    {
                        albumNameList.Add(albumDict["albumName"].ToString());
                    }
                    // The subclass 5 album from CreateAlbumDictionary compares as the string "5"
                    // because its int value is converted with ToString; it is kept so every new
                    // photo is also listed there.
                    if (albumDict.ContainsKey("subclass") && (albumDict["subclass"].ToString() == "5"))
                    {
                        existAlbumDict.Add(albumDict);
                    }
                    else if (albumDict.ContainsKey("albumKey"))
                    {
                        string albumKey = albumDict["albumKey"].ToString();
                        // Other existing albums are kept only when some pending entry targets them
                        // by AlbumKey, which is still present because it is stripped only at the
                        // end of this method.
                        if (p.SyncPhotoList.Find(item => item.AlbumKey.ToString() == albumKey) != null)
                        {
                            existAlbumDict.Add(albumDict);
                        }
                    }
                }

                foreach (PhotoSyncModel photo in p.SyncPhotoList)
                {
                    // Entries marked with AlbumKey -1000 always get a fresh album, even when an
                    // album with the same name exists; the other branch creates one only when no
                    // existing album has that name.
                    if (photo.AlbumKey == -1000)//同步进来的照片
                    { 
                        Dictionary<string,object> album = CreateAlbumDict(photo.AlbumName);
                        syncAlbumDict.Add(album);
                    }
                    else if (string.IsNullOrEmpty(albumNameList.Find(s => s == photo.AlbumName)))//新建照片相册 
                    {
                        Dictionary<string, object> album = CreateAlbumDict(photo.AlbumName);
                        syncAlbumDict.Add(album);
                    }
                }

                // Each picture of each pending entry becomes one asset; the counter in newUUID
                // keeps rising across entries, so UUIDs stay unique within the pass.
                foreach (PhotoSyncModel photo in p.SyncPhotoList)
                {
                    foreach (PhotoModel picture in photo.PhotoLists)
                    {
                        newUUID = CreateNewUUID(newUUID);
                        photoUUID = CreatePhotoUUID(newUUID);
                        Dictionary<string, object> photoDataDict = new Dictionary<string, object>();
                        photoDataDict.Add("caption", "");
                        photoDataDict.Add("isVideo", false);
                        photoDataDict.Add("itemType", "Asset");
                        photoDataDict.Add("latitude", double.PositiveInfinity);
                        photoDataDict.Add("longitude", double.PositiveInfinity);
                        // The device offset is cast to uint before Helpers.GetTimeStampFromDate
                        // uses it, for both the file time and the fallback time below.
                        uint timeZone = (uint)_ipod.DeviceInfo.TimeZoneOffsetFromUTC;
                        try
                        {
                            // Uses the local file's last write time; if constructing or reading
                            // FileInfo throws, for example on an invalid path, the catch stamps
                            // the current time instead.
                            FileInfo fi = new FileInfo(picture.PhotoPath);
                            uint fileModifyDate = Helpers.GetTimeStampFromDate(fi.LastWriteTime, timeZone);
                            photoDataDict.Add("modificationDate", fileModifyDate);
                        }
                        catch
                        {
                            uint SystemModifyDate = Helpers.GetTimeStampFromDate(DateTime.Now, timeZone);
                            photoDataDict.Add("modificationDate", SystemModifyDate);
                        }

                        // Only added when the path yields a non-empty file name, matching the
                        // originalFileName rule in CreatePhotoPlistDict.
                        if (_isHighiOS)
                        {
                            string name = System.IO.Path.GetFileName(picture.PhotoPath);
                            if (!string.IsNullOrEmpty(name))
                            {
                                photoDataDict.Add("originalFileName", name);
                            }
                        }
                        photoDataDict.Add("uuid", photoUUID);
                        // Inserting at index 0 puts later photos ahead of earlier ones, so the new
                        // assets end up in reverse order before all assets read from the database.
                        PhotosData.Insert(0, photoDataDict);
                        // Writes the generated UUID back onto the singleton's PhotoModel so code
                        // outside this class can pair the local file with its device asset.
                        picture.AssetId = photoUUID;
                        for (int i = 0; i < syncAlbumDict.Count; i++)
                        {
                            Dictionary<string, object> album = syncAlbumDict[i];
                            // A new album takes the photo when names match; a pending entry with a
                            // null AlbumName matches every album created in this pass.
                            if (!album.ContainsKey("albumName") || null == photo.AlbumName || album["albumName"].ToString() == photo.AlbumName)
                            {
                                // A new album starts with an empty uuid and takes the UUID of the
                                // first photo added to it, so that album and its first asset share
                                // the same uuid string.
                                if (album.ContainsKey("uuid") && string.IsNullOrEmpty(album["uuid"].ToString()))
                                {
                                    album["uuid"] = photoUUID;
                                }
                                if (album.ContainsKey("assetUUIDs"))
                                {
                                    List<object> ListUUIDs = album["assetUUIDs"] as List<object>;
                                    if (null != ListUUIDs)
                                    {
                                        ListUUIDs.Add(photoUUID);
                                    }
                                }
                                else
                                {
                                    List<object> ListUUIDs = new List<object>()
                                    {
                                        photoUUID
                                    };
                                    album.Add("assetUUIDs", ListUUIDs);
                                }
                            }
                        }
                        // Every new photo is added to the subclass 5 albums in existAlbumDict and
                        // to the device album that its own sync entry points at.
                        for (int j = 0; j < existAlbumDict.Count; j++)
                        {
                            Dictionary<string, object> existAlbum = existAlbumDict[j];
                            bool isSubclass5 = existAlbum.ContainsKey("subclass") && existAlbum["subclass"].ToString() == "5";
                            // Albums in existAlbumDict that are not subclass 5 always carry
                            // albumKey, so in practice they are skipped unless their key equals
                            // this entry's AlbumKey.
                            if (!isSubclass5 && existAlbum.ContainsKey("albumKey") && existAlbum["albumKey"].ToString() != photo.AlbumKey.ToString())
                            {
                                continue;
                            }
                            if (existAlbum.ContainsKey("assetUUIDs"))
                            {
                                List<object> ListUUIDs = existAlbum["assetUUIDs"] as List<object>;
                                if (null != ListUUIDs)
                                {
                                    ListUUIDs.Add(photoUUID);
                                }
                            }
                            else
                            {
                                List<object> ListUUIDs = new List<object>()
                                {
                                    photoUUID
                                };
                                existAlbum.Add("assetUUIDs", ListUUIDs);
                            }
                        }
                    }
                }
                // New albums are appended after the database albums, so the final list is ordered:
                // existing albums, then albums created in this pass.
                AlbumsData.AddRange(syncAlbumDict);

                // albumKey only serves as an in-memory join key between pending entries and
                // database albums; it is removed here so no album entry written to the plist
                // carries it.
                for (int i = 0; i < AlbumsData.Count; i++)
                {
                    Dictionary<string, object> ObjectDicitonary = AlbumsData[i] as Dictionary<string, object>;
                    if (ObjectDicitonary.ContainsKey("albumKey"))
                    {
                        ObjectDicitonary.Remove("albumKey");
                    }
                }
            }
        }

        /// <summary>
        /// Decides the device flag from the major number of the version string. Any parse failure
        /// leaves the flag false.
        /// </summary>
        private void CheckDeviceIsNewSystem()
        {
            try
            {
                // Uses only the first dot-separated number: "7.1.2" and "10.0" give true, "6.1"
                // gives false, and a null or non-numeric version throws and lands in the catch.
                if (Convert.ToInt32(_ipod.DeviceInfo.Version.Split('.')[0]) >= 7)
                {
                    _isHighiOS = true;
                }
                else
                {
                    _isHighiOS = false;
                }
            }
            catch
            {
                _isHighiOS = false;
            }
        }

        private void CloseDB()
        {
            // Must follow every successful ConnectionDB; GetSQliteLibraryUUID and
            // GetPhotoPlistDate each open and close their own session.
            this._photoDataBaseConnection.Close();
            this._photoDataBaseConnection.Dispose();
        }

        /// <summary>
        /// Returns true only when the path is non-empty and Open succeeds; an empty path returns
        /// false without creating a connection, and GetPhotoPlistDate then returns an empty list.
        /// </summary>
        private bool ConnectionDB(string DataBasePath)
        {
            bool flag = false;
            try
            {
                if (!string.IsNullOrEmpty(DataBasePath))
                {
                    _photoDataBaseConnection = new SQLiteConnection("Data Source=" + DataBasePath + ";Version=3;");
                    _photoDataBaseConnection.Open();
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                flag = false;
                _photoDataBaseConnection.Dispose();
                _photoDataBaseConnection = new SQLiteConnection("Data Source=" + DataBasePath + ";Version=3;");
                _photoDataBaseConnection.Open();
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", exception.StackTrace, exception.Message), LogMessager.LogMessageType.Error);
            }
            return flag;
        }

        /// <summary>
        /// Template for an album created during sync: subclass 1, an empty uuid that
        /// AddImagesToDataDict later fills, and albumKey 0 so it is stripped like the rest.
        /// </summary>
        private Dictionary<string, object> CreateAlbumDict(string albumName)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("albumName", albumName);
            dictionary.Add("itemType", "Album");
            dictionary.Add("subclass", 1);
            dictionary.Add("uuid", "");
            dictionary.Add("albumKey", 0);
            return dictionary;
        }

        /// <summary>
        /// Turns database albums into plist album entries. Albums of kind 1552 become subclass 5
        /// and list the PsList photos plus the photos of every other album in PhotoInfoDic. Other
        /// albums become subclass 1 and list their own photos. Returns an empty list when either
        /// the album list or PhotoInfoDic is missing.
        /// </summary>
        private List<object> CreateAlbumDictionary(List<PhotoAlbumInfo> PhotoAlbumList, Dictionary<string, List<PhotoInfo>> PhotoInfoDic, List<PhotoInfo> PsList)
        {
            List<object> list = new List<object>();
            if (((PhotoAlbumList != null) && (PhotoAlbumList.Count > 0)) && PhotoInfoDic != null)
            {
                int Subclass = 0;
                foreach (PhotoAlbumInfo item in PhotoAlbumList)
                {
                    // Albums of kind 2 are left out of the output entirely.
                    if (item.AlbumKIND != 2)
                    {
                        List<PhotoInfo> list2 = new List<PhotoInfo>();
                        Dictionary<string, object> dictionary = new Dictionary<string, object>();
                        // The fixed name and uuid are written onto the PhotoAlbumInfo itself, so
                        // the caller's list sees the changed values after this call.
                        if (item.AlbumKIND == 1552)
                        {
                            Subclass = 5;
                            item.AlbumName = "My Pictures";
                            item.PhotoUUID = "00000000-0000-0000-0000-000000000064";
                            if ((PsList != null) && (PsList.Count > 0))
                            {
                                list2.AddRange(PsList);
                            }
                            // Gathers photos from every other album by Z_PK string, so a photo in
                            // two albums appears twice in this album's assetUUIDs.
                            List<PhotoAlbumInfo> list3 = PhotoAlbumList.FindAll(p => p.Zkey != item.Zkey);
                            if ((list3 != null) && (list3.Count > 0))
                            {
                                foreach (PhotoAlbumInfo info2 in list3)
                                {
                                    string key = info2.Zkey.ToString();
                                    if (PhotoInfoDic.ContainsKey(key))
                                    {
                                        list2.AddRange(PhotoInfoDic[key]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            Subclass = 1;
                            string str2 = item.Zkey.ToString();
                            if (PhotoInfoDic.ContainsKey(str2))
                            {
                                list2.AddRange(PhotoInfoDic[str2]);
                            }
                        }
                        dictionary.Add("albumName", item.AlbumName);
                        dictionary.Add("itemType", "Album");
                        dictionary.Add("subclass", Subclass);
                        dictionary.Add("uuid", item.PhotoUUID);
                        dictionary.Add("albumKey", item.Zkey);
                        // assetUUIDs is only added when the album has photos; AddImagesToDataDict
                        // creates the key when it later adds a new photo to such an album.
                        if ((list2 != null) && (list2.Count > 0))
                        {
                            List<object> photoUUID = GetPhotoUUID(list2);
                            dictionary.Add("assetUUIDs", photoUUID);
                        }
                        list.Add(dictionary);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Adds one to a hexadecimal counter held as a string: "67" becomes "68". Parsing is 32-bit
        /// two's complement, so "FFFFFFFF" reads as -1 and yields "0".
        /// </summary>
        private string CreateNewUUID(string MaxUUID)
        {
            int num = Convert.ToInt32(MaxUUID, 0x10) + 1;
            return num.ToString("X");
        }

        /// <summary>
        /// Builds a one-entry album list holding only the subclass 5 album with an empty assetUUIDs
        /// list and albumKey 0.
        /// </summary>
        private List<object> CreateNullAlbumPlist()
        {
            List<object> list = new List<object>();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            int num = 5;
            dictionary.Add("albumName", "My Pictures");
            dictionary.Add("itemType", "Album");
            dictionary.Add("subclass", num);
            dictionary.Add("uuid", "00000000-0000-0000-0000-000000000064");
            dictionary.Add("albumKey", 0);
            List<object> list2 = new List<object>();
            dictionary.Add("assetUUIDs", list2);
            list.Add(dictionary);
            return list;
        }

        /// <summary>
        /// Whole seconds between the two times, truncated toward zero: 90.7 seconds gives 90, and a
        /// date_time before standard_time gives a negative count.
        /// </summary>
        public long GetPhoneTime(DateTime date_time, DateTime standard_time)
        {
            TimeSpan span = (TimeSpan)(date_time - standard_time);
            long num = (long)span.TotalSeconds;
            return num;
        }

        /// <summary>
        /// Turns database photo rows into asset entries, skipping any UUID already in uuidList, so
        /// an asset listed in several albums is written once while each album still references it
        /// through GetPhotoUUID. A failure on one row is logged and the rest continue.
        /// </summary>
        private List<object> CreatePhotoPlistDict(List<PhotoInfo> PhotoInfoList)
        {
            List<object> list = new List<object>();
            foreach (PhotoInfo item in PhotoInfoList)
            {
                try
                {
                    // Find returns null when absent; a null or empty UUID also makes this true, so
                    // such rows are never treated as duplicates.
                    if (string.IsNullOrEmpty(uuidList.Find(u => u == item.PhotoUUID)))
                    {
                        Dictionary<string, object> dictionary = new Dictionary<string, object>();

                        dictionary.Add("itemType", "Asset");
                        dictionary.Add("caption", "");
                        // Shifts the stored database date by a fixed offset of 3061152000 before
                        // writing; the new photos in AddImagesToDataDict use
                        // Helpers.GetTimeStampFromDate instead.
                        dictionary.Add("modificationDate", (long)item.ModificationDate + 3061152000L);
                        dictionary.Add("isVideo", false);
                        dictionary.Add("latitude", double.PositiveInfinity);
                        dictionary.Add("longitude", double.PositiveInfinity);
                        if (_isHighiOS && !string.IsNullOrEmpty(item.FileName))
                        {
                            dictionary.Add("originalFileName", item.FileName);
                        }
                        dictionary.Add("uuid", item.PhotoUUID);
                        // Recording the UUID here is what lets later albums and the camera roll
                        // pass in GetPhotoPlistDate reuse this entry instead of writing another.
                        uuidList.Add(item.PhotoUUID);
                        list.Add(dictionary);
                    }
                }
                catch (Exception ex)
                {
                    LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
                }
            }
            return list;
        }

        /// <summary>
        /// Left-pads a hex counter into the UUID template: "68" becomes
        /// "00000000-0000-0000-0000-000000000068". A counter longer than 36 characters makes
        /// Substring throw.
        /// </summary>
        private string CreatePhotoUUID(string MaxUUID)
        {
            string str = "00000000-0000-0000-0000-000000000000";
            string str2 = str.Substring(0, str.Length - MaxUUID.Length) + MaxUUID;
            return str2;
        }

        /// <summary>
        /// Writes a binary plist with libraryKind, libraryUUID and updates to sourcePlistPath.
        /// Returns false without writing when no library UUID is obtained or when there are no
        /// updates, and false on any exception during writing.
        /// </summary>
        public bool CreatePlistHeadAndContent(string sourcePlistPath)
        {
            bool flag = false;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("libraryKind", "Folder");
            // Runs before GetPhotoPlistDate; both may extract the database, but the path is cached
            // in _photoDBPath so the second call reuses it.
            string photoLibraryUUID = GetPhotoLibraryUUID();
            if (!string.IsNullOrEmpty(photoLibraryUUID))
            {
                dictionary.Add("libraryUUID", photoLibraryUUID);
                List<object> photoPlistDate = GetPhotoPlistDate();
                // An empty list also results when the database could not be opened, so a
                // connection failure surfaces here as "Updates Data Is Null."
                if ((photoPlistDate == null) || (photoPlistDate.Count == 0))
                {
                    LogMessager.WriteInfo("Updates Data Is Null.");
                    return false;
                }
                try
                {
                    dictionary.Add("updates", photoPlistDate);
                    AirSync airSync = new AirSync(_ipod, SyncCtrType.AddFile);
                    string destinationUrl = airSync.CreatePlistString(dictionary);
                    // The whole dictionary, including the photos and albums built by
                    // GetPhotoPlistDate, is serialized at this point; clearing it afterwards does
                    // not touch the file.
                    PListReadWrite.writeBinary(dictionary, sourcePlistPath);

                    flag = true;
                    dictionary.Clear();
                }
                catch (Exception ex)
                {
                    flag = false;
                    LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
                }
                return flag;
            }
            else
            {
                flag = false;
                LogMessager.WriteInfo("Create Plist Dictionary Failed, LibraryUUID is null.");
                return false;
            }

        }
        #endregion

        #region Private Method
        /// <summary>
        /// Picks a random 12-character decimal-looking string, "0000000" followed by five digits
        /// from 20000 to 89999, and parses it as hex, for example "000000045123" gives 0x45123 =
        /// 283939. It retries recursively while any UUID in uuidList contains that string.
        /// </summary>
        private void CreateRandomNumber(List<string> uuidList, ref int uuidnum)
        {
            Random rd = new Random();
            int number = rd.Next(20000, 90000);
            string RandomNumber = "0000000" + number;
            if (string.IsNullOrEmpty(uuidList.Find(u => u.Contains(RandomNumber))))
            {
                uuidnum = Convert.ToInt32(RandomNumber, 16);
            }
            else
            {
                CreateRandomNumber(uuidList, ref uuidnum);
            }
        }

        /// <summary>
        /// 删除本地文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string DeleteLocalFile(string filePath, string fileName)
        {
            // Removes a stale local copy before the device file is copied over it; when the delete
            // throws, a new timestamped subfolder of the session temp path is used instead, so the
            // copy goes to a fresh location.
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch
                {
                    string TempDirPath = this._ipod.Session.TempFilesPath;
                    DateTime Now = DateTime.Now;
                    // The folder name has one-second resolution, so two failed deletes within the
                    // same second share a folder.
                    TempDirPath = System.IO.Path.Combine(TempDirPath, Now.ToString(@"yyyyMMddHHmmss"));
                    if (!System.IO.Directory.Exists(TempDirPath))
                    {
                        System.IO.Directory.CreateDirectory(TempDirPath);
                    }
                    filePath = System.IO.Path.Combine(TempDirPath, @"CurrentLibraryUUID.plist");
                }
            }
            return filePath;
        }

        /// <summary>
        /// 当前最大的UUID值
        /// </summary>
        private void GetMaxZ_PKUUID() {
            
            // Only assets whose directory contains "Sync" count, so the maximum reflects assets
            // placed by earlier syncs rather than photos taken on the device.
            string sqlCommand = "SELECT max(ZUUID) FROM ZGENERICASSET WHERE Z_PK in ( SELECT z_pk FROM ZGENERICASSET WHERE  ZDIRECTORY LIKE '%Sync%')";
            SQLiteCommand command = new SQLiteCommand(sqlCommand, this._photoDataBaseConnection); 
            try
            {
                object obj2 = command.ExecuteScalar();
                // ZUUID can come back as text or as a blob; text is used as is.
                if (((obj2 != null) && !string.IsNullOrEmpty(obj2.ToString())) && (obj2 is string))
                {
                    this.MaxPhotoUUID = obj2.ToString();
                }
                else
                {
                    byte[] photouUid = obj2 as byte[];
                    if ((photouUid != null) && (photouUid.Length > 0))
                    {
                        try
                        {
                            // A blob becomes an upper-case GUID string; the Guid constructor needs
                            // exactly 16 bytes, and any other length is logged and leaves the
                            // value unset here.
                            Guid guid = new Guid(photouUid);
                            this.MaxPhotoUUID = guid.ToString().ToUpper();
                        }
                        catch (Exception ex)
                        {
                            LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
                        }
                    }
                }
                // With no usable value the counter starts from the fixed default, so the first new
                // photo gets "...000000000068" as traced in AddImagesToDataDict. A value left from
                // an earlier call on this instance is kept instead.
                if (string.IsNullOrEmpty(MaxPhotoUUID))
                {
                    this.MaxPhotoUUID = "00000000-0000-0000-0000-000000000066";
                }
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// Tries three sources in order: the libraryUUID key of the device's
        /// CurrentLibraryUUID.plist, then Z_UUID from the Z_METADATA table, then a new random GUID.
        /// Returns an empty string only when _ipod is null.
        /// </summary>
        private string GetPhotoLibraryUUID()
        {
            string photoLibraryUUID = "";
            if (_ipod != null)
            {
                string fileName = "/Photos/Sync/CurrentLibraryUUID.plist";
                // The database lookup runs only when the plist file is absent; a plist that exists
                // but lacks the key goes straight to the random GUID.
                if (_ipod.FileSystem.FileExists(fileName))
                {
                    string localPath = System.IO.Path.Combine(_ipod.Session.TempFilesPath, "CurrentLibraryUUID.plist");
                    // May return a different path than it was given, so the copy and the read
                    // below use whatever path comes back.
                    localPath = DeleteLocalFile(localPath, "CurrentLibraryUUID.plist");
                    _ipod.FileSystem.CopyFileFromDevice(fileName, localPath);
                    if (File.Exists(localPath))
                    {
                        try
                        {
                            object PlistFile = PListReadWrite.readPlist(localPath);
                            if ((PlistFile != null) && ( PlistFile is Dictionary<string,object>))
                            {
                                Dictionary<string, object> dictObject = PlistFile as Dictionary<string, object>;
                                if (null != dictObject && dictObject.ContainsKey("libraryUUID"))
                                {
                                    // A null value in the plist becomes an empty string, which
                                    // then triggers the random GUID fallback.
                                    photoLibraryUUID = null == dictObject["libraryUUID"] ? "" : dictObject["libraryUUID"].ToString();
                                }
                                else
                                {
                                    LogMessager.WriteInfo("libraryUUID Is Null - 2.");
                                }
                            }
                            else
                            {
                                LogMessager.WriteInfo("libraryUUID Is Null - 1.");                                
                            }
                        }
                        catch (Exception ex)
                        {
                            LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
                        }
                    }
                    else
                    {
                        LogMessager.WriteInfo("CurrentLibraryUUID.plist Not Exist!");
                    }
                }
                else
                {
                    photoLibraryUUID = GetSQliteLibraryUUID();
                }
                // The fallback GUID comes from Guid.ToString, so it is lower case, unlike the
                // upper-case GUIDs built from database blobs.
                if (string.IsNullOrEmpty(photoLibraryUUID))
                {
                    Guid guid = Guid.NewGuid();
                    photoLibraryUUID = guid.ToString();
                }
            }
            return photoLibraryUUID;
        }

        /// <summary>
        /// Produces the updates list: all asset entries first, then all album entries. The order of
        /// calls matters: GetMaxZ_PKUUID must run before AddImagesToDataDict, and
        /// AddImagesToDataDict runs after CloseDB because it only works on the in-memory lists.
        /// </summary>
        private List<object> GetPhotoPlistDate()
        {
            if (string.IsNullOrEmpty(this._photoDBPath))
            {
                ExtractDeviceDBFiles files = new ExtractDeviceDBFiles(_ipod, ExtractType.PhotoData);
                files.StartExtract();
                this._photoDBPath = files.NativeDbPath;
            }

            List<object> destinationList = new List<object>();

            List<object> albumsData = new List<object>();
            List<object> photosData = new List<object>();
            if (ConnectionDB(this._photoDBPath))
            {
                List<PhotoInfo> photoPlist;
                GetMaxZ_PKUUID();
                List<PhotoAlbumInfo> list = QueryAlbumList();
                if ((list != null) && (list.Count > 0))
                {
                    LogMessager.WriteInfo("Query PhotoDataBase Album");
                    Dictionary<string, List<PhotoInfo>> dictionary2 = new Dictionary<string, List<PhotoInfo>>();
                    // Kind 1552 albums are set aside here; their contents are assembled later in
                    // CreateAlbumDictionary from the other albums and the camera roll.
                    List<PhotoAlbumInfo> syncAlbumList = list.FindAll(p => p.AlbumKIND != 1552);
                    if ((syncAlbumList != null) && (syncAlbumList.Count > 0))
                    {
                        // syncAlbumList is a separate list made by FindAll, so removing albums
                        // here only stops their photos from being queried; the same removal is
                        // applied to list further down.
                        if (IsDeleteAlbum)//需要删除相册
                        {
                            foreach (int key in RemoveAlbums)
                            {
                                PhotoAlbumInfo album = syncAlbumList.Find((o) => o.Zkey == key);
                                if (album != null && album.Zkey != 0)
                                {
                                    syncAlbumList.Remove(album);
                                }
                            }
                        }

                        foreach (PhotoAlbumInfo info in syncAlbumList)
                        {
                            int AlbumKey = info.Zkey;

                            // Returns null when _ipod is null and an empty list on unknown
                            // versions or errors, so an album with no keys gets no entry in
                            // dictionary2.
                            List<int> devicePhotoKeyList = this.QueryDevicePhotoKeyList(AlbumKey.ToString());
                            if (devicePhotoKeyList != null && devicePhotoKeyList.Count != 0)
                            {

                                photoPlist = this.QueryPhotoInfoList(devicePhotoKeyList);
                                if ((photoPlist != null) && (photoPlist.Count > 0))
                                {
                                    // Keyed by Z_PK as a string, which is the key
                                    // CreateAlbumDictionary looks up.
                                    dictionary2.Add(AlbumKey.ToString(), photoPlist);
                                    List<object> photoPlistList = this.CreatePhotoPlistDict(photoPlist);
                                    if ((photoPlistList != null) && (photoPlistList.Count > 0))
                                    {
                                        photosData.AddRange(photoPlistList);
                                    }
                                }
                                else
                                {
                                    // An album whose keys yield no rows still gets an empty entry,
                                    // so CreateAlbumDictionary finds it and writes no assetUUIDs.
                                    photoPlist = new List<PhotoInfo>();
                                    dictionary2.Add(AlbumKey.ToString(), photoPlist);
                                }//if
                            }//if
                        }
                    }

                    LogMessager.WriteInfo("Query PhotoDataBase Photo Library");
                    // Camera roll photos go through the same removal filter and become the PsList
                    // passed to CreateAlbumDictionary for the subclass 5 album.
                    List<PhotoInfo> cameraRollList = this.QueryPhotoLibraryInfo(syncAlbumList);
                    if ((cameraRollList != null) && (cameraRollList.Count > 0))
                    {
                        foreach (PhotoInfo info3 in cameraRollList)
                        {
                            List<PhotoInfo> PhotoList = new List<PhotoInfo>();
                            PhotoList = cameraRollList;
                            List<object> crPhotoPlistList = this.CreatePhotoPlistDict(PhotoList);
                            if ((crPhotoPlistList != null) && (crPhotoPlistList.Count > 0))
                            {
                                photosData.AddRange(crPhotoPlistList);
                            }
                        }
                    }
                    // Removes deleted albums from the master list so CreateAlbumDictionary writes
                    // no entry for them; Z_PK 0 is never removed.
                    if (IsDeleteAlbum)
                    {
                        foreach (int key in RemoveAlbums)
                        {
                            PhotoAlbumInfo album = list.Find((o) => o.Zkey == key);
                            if (album != null && album.Zkey != 0)
                            {
                                list.Remove(album);
                            }
                        }
                    }

                    LogMessager.WriteInfo("Create Album Dictionary");
                    albumsData = this.CreateAlbumDictionary(list, dictionary2, cameraRollList);
                }
                this.CloseDB();

                // Runs even when QueryAlbumList returned nothing, in which case albumsData is
                // empty and only the new photos and new albums appear.
                AddImagesToDataDict(photosData, albumsData);
                destinationList.AddRange(photosData);
                destinationList.AddRange(albumsData);
            }

            return destinationList;
        }

        /// <summary>
        /// 照片相册一对多关系，存储照片数组对应的uuid数组
        /// </summary>
        /// <param name="PhotoInfoList"></param>
        /// <returns></returns>
        private List<object> GetPhotoUUID(List<PhotoInfo> PhotoInfoList)
        {
            // Copies UUIDs in order and keeps duplicates and null UUIDs, so an album's assetUUIDs
            // mirrors its photo list one to one.
            List<object> destinationList = new List<object>();
            for (int i = 0; i < PhotoInfoList.Count; i++)
            {
                destinationList.Add(PhotoInfoList[i].PhotoUUID);
            }
            return destinationList;

        }

        /// <summary>
        /// 资源库UUID
        /// </summary>
        /// <returns></returns>
        private string GetSQliteLibraryUUID()
        {
            // Returns the first Z_UUID row of Z_METADATA, an empty string when the value is NULL
            // or there are no rows, and also an empty string when the database cannot be opened.
            string MaxZ_PKUUID = "";
            if (string.IsNullOrEmpty(this._photoDBPath))
            {
                ExtractDeviceDBFiles files = new ExtractDeviceDBFiles(_ipod, ExtractType.PhotoData);
                files.StartExtract();
                this._photoDBPath = files.NativeDbPath;
            }
            if (ConnectionDB(this._photoDBPath))
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("SELECT Z_UUID FROM Z_METADATA");
                SQLiteCommand command = new SQLiteCommand(builder.ToString(), this._photoDataBaseConnection);
                try
                {
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is read; HasRows is checked first so an empty table
                        // leaves the result empty.
                        if (reader.HasRows && reader.Read() == true)
                        {
                            MaxZ_PKUUID = reader["Z_UUID"] == DBNull.Value ? "" : reader["Z_UUID"].ToString();
                        }
                    }
                }
                finally
                {
                    if (command != null)
                    {
                        command.Dispose();
                    }
                }
                this.CloseDB();
            }
            return MaxZ_PKUUID;
        }

        /// <summary>
        /// 所有相册信息
        /// </summary>
        /// <returns></returns>
        private List<PhotoAlbumInfo> QueryAlbumList()
        {
            List<PhotoAlbumInfo> list = new List<PhotoAlbumInfo>();
            StringBuilder builder = new StringBuilder();
            // Only albums of kind 1550 or 1552 are read, in ascending Z_PK order, which fixes the
            // order of album entries in the plist.
            builder.Append("SELECT Z_PK,ZTITLE,ZUUID,ZKIND FROM ZGENERICALBUM WHERE ZKIND =1550 OR ZKIND = 1552 order by Z_PK asc");
            SQLiteCommand command = new SQLiteCommand(builder.ToString(), this._photoDataBaseConnection);
            try
            {
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            PhotoAlbumInfo item = new PhotoAlbumInfo();
                            // A NULL key becomes 0, and GetPhotoPlistDate does not remove albums
                            // with Z_PK 0.
                            item.Zkey = reader["Z_PK"] == DBNull.Value ? 0 : Convert.ToInt32(reader["Z_PK"]);
                            item.AlbumName = reader["ZTITLE"] == DBNull.Value ? "" : reader["ZTITLE"].ToString();
                            // Same text-or-blob handling as GetMaxZ_PKUUID; a blob that cannot
                            // form a GUID leaves the album uuid empty and is logged.
                            object o = reader["ZUUID"] == DBNull.Value ? null : reader["ZUUID"];
                            if (o != null)
                            {
                                try
                                {
                                    if (o is string)
                                    {
                                        item.PhotoUUID = o.ToString();
                                    }
                                    else
                                    {
                                        byte[] photouUid = o as byte[];
                                        if ((photouUid != null) && (photouUid.Length > 0))
                                        {
                                            Guid guid = new Guid(photouUid);
                                            item.PhotoUUID = guid.ToString().ToUpper();
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    item.PhotoUUID = "";
                                    LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
                                }
                            }
                            item.AlbumKIND = reader["ZKIND"] == DBNull.Value ? 0 : Convert.ToInt32(reader["ZKIND"]);
                            list.Add(item);
                        }
                    }
                    return list;
                }
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the Z_PK of the first album with ZKIND 1000, or 0 when there is none.
        /// </summary>
        private int QueryCrAlbumKey()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT Z_PK FROM ZGENERICALBUM WHERE ZKIND =1000");
            SQLiteCommand command = new SQLiteCommand(builder.ToString(), this._photoDataBaseConnection);
            try
            {
                object obj2 = command.ExecuteScalar();
                return ((obj2 == null) ? 0 : Convert.ToInt32(obj2));
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// 查询相册的关系表
        /// </summary>
        /// <param name="AlbumKey"></param>
        /// <returns></returns>
        private List<int> QueryDevicePhotoKeyList(string AlbumKey)
        {
            // Maps the device version prefix to the album-to-asset join table and its column
            // names, then reads the asset keys for one album. Versions other than 5 to 9 return an
            // empty list.
            List<int> list = new List<int>();
            if (_ipod == null)
            {
                LogMessager.WriteInfo("LormeMex.Transfer.Util.Photo.CreatePhotoSyncPlist.QueryDevicePhotoKeyList(string AlbumKey) Error:Ipod Object Is Null!");
                return null;
            }
            try
            {
                string systemVersion = _ipod.DeviceInfo.Version;
                if (systemVersion.StartsWith("6."))
                    return this.QueryPhotoKeyList("Z_8ASSETS", "Z_8ALBUMS", AlbumKey, "Z_14ASSETS");
                if (systemVersion.StartsWith("5."))
                    return this.QueryPhotoKeyList("Z_6ASSETS", "Z_6ALBUMS", AlbumKey, "Z_11ASSETS");
                if (systemVersion.StartsWith("7."))
                    return this.QueryPhotoKeyList("Z_11ASSETS", "Z_11ALBUMS", AlbumKey, "Z_17ASSETS");
                if (systemVersion.StartsWith("8."))
                {
                    // Version comparison: "8.3" and "8.4.1" exceed 8.2 and use the Z_17 and Z_24
                    // names; "8.2" and "8.1.3" use the Z_16 and Z_23 names. A bare "8" makes the
                    // Version constructor throw, which is logged and returns the empty list.
                    Version v1 = new Version("8.2");
                    Version v2 = new Version(systemVersion);

                    if (v2 > v1)
                        return this.QueryPhotoKeyList("Z_17ASSETS", "Z_17ALBUMS", AlbumKey, "Z_24ASSETS");
                    else
                        return this.QueryPhotoKeyList("Z_16ASSETS", "Z_16ALBUMS", AlbumKey, "Z_23ASSETS");
                }
                if (systemVersion.StartsWith("9."))
                    return this.QueryPhotoKeyList("Z_16ASSETS", "Z_16ALBUMS", AlbumKey, "Z_23ASSETS");

            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
            }
            return list;
        }

        /// <summary>
        /// 查询所有照片的信息
        /// </summary>
        /// <param name="PhotoKey"></param>
        /// <returns></returns>
        private List<PhotoInfo> QueryPhotoInfoList(List<int> PhotoKey)
        {
            // Runs one query per asset key and returns the rows in key order. Returns an empty
            // list for null or empty input.
            List<PhotoInfo> list = new List<PhotoInfo>();
            if ((PhotoKey != null) && (PhotoKey.Count > 0))
            {
                bool flag = false;
                string systemVersion = this._ipod.DeviceInfo.Version;
                if (!string.IsNullOrEmpty(systemVersion))
                {
                    Version v1 = new Version("7.0.0");
                    Version v2 = new Version(systemVersion);

                    // Compares full Version values, so "7.0" counts as lower than "7.0.0" and
                    // "7.0.0" is not greater. Both give false here, while CheckDeviceIsNewSystem
                    // treats any 7.x as true.
                    if (v2 > v1)
                    {
                        flag = true;
                    }
                    else
                    {
                        flag = false;
                    }
                }
                StringBuilder builder = new StringBuilder();
                foreach (int i in PhotoKey)
                {
                    builder.Clear();
                    // The newer query joins the additional attributes table to get the original
                    // file name; a key with no matching attributes row returns no row and that
                    // photo is dropped.
                    if (flag)
                    {
                        builder.Append("SELECT ZUUID,ZMODIFICATIONDATE,ZORIGINALFILENAME FROM ZGENERICASSET,ZADDITIONALASSETATTRIBUTES WHERE ZGENERICASSET.Z_PK=");
                        builder.Append(i);
                        builder.Append(" and ZGENERICASSET.ZADDITIONALATTRIBUTES=ZADDITIONALASSETATTRIBUTES.Z_PK");
                    }
                    else
                    {
                        builder.Append("SELECT ZUUID,ZMODIFICATIONDATE FROM ZGENERICASSET WHERE Z_PK=");
                        builder.Append(i);
                    }
                    using (SQLiteCommand command = new SQLiteCommand(builder.ToString(), this._photoDataBaseConnection))
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                PhotoInfo item = new PhotoInfo();
                                object o = reader["ZUUID"] == DBNull.Value ? null : reader["ZUUID"];
                                if (o != null)
                                {
                                    try
                                    {
                                        if (o is string)
                                        {
                                            item.PhotoUUID = o.ToString();
                                        }
                                        else
                                        {
                                            byte[] photouUid = o as byte[];
                                            if ((photouUid != null) && (photouUid.Length > 0))
                                            {
                                                Guid guid = new Guid(photouUid);
                                                item.PhotoUUID = guid.ToString().ToUpper();
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
                                    }
                                }
                                // Column 1 is ZMODIFICATIONDATE in both query shapes; reading by
                                // ordinal depends on the SELECT column order.
                                item.ModificationDate = reader.GetDecimal(1);
                                if (flag)
                                {
                                    item.FileName = reader["ZORIGINALFILENAME"] == DBNull.Value ? null : reader["ZORIGINALFILENAME"].ToString();
                                }
                                list.Add(item);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 查询关系表
        /// </summary>
        /// <param name="QueryTableName"></param>
        /// <param name="WhereName"></param>
        /// <param name="AlbumKey"></param>
        /// <param name="PhotoKeyName"></param>
        /// <returns></returns>
        private List<int> QueryPhotoKeyList(string QueryTableName, string WhereName, string AlbumKey, string PhotoKeyName)
        {
            // Table and column names are joined into the SQL text, so they must come from the
            // fixed version mapping in QueryDevicePhotoKeyList; only the album key is bound as a
            // parameter.
            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT * FROM ");
            builder.Append(QueryTableName);
            builder.Append(" WHERE ");
            builder.Append(WhereName);
            builder.Append(" = @albumKey");
            string sqlCommand = builder.ToString();
            List<int> list = new List<int>();
            SQLiteCommand command = new SQLiteCommand(sqlCommand, this._photoDataBaseConnection);
            command.Parameters.AddWithValue("@albumKey", AlbumKey);
            try
            {
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // The asset key column is read by name; rows where it is NULL or 0 are
                            // skipped.
                            int key = reader[PhotoKeyName] == DBNull.Value ? 0 : Convert.ToInt32(reader[PhotoKeyName]);
                            if (key != 0)
                            {
                                if (IsDelete && RemovePhotos != null)
                                {
                                    // List<int>.Find returns 0 when nothing matches; since key is
                                    // non-zero here, 0 means the photo is not in RemovePhotos and
                                    // is kept.
                                    int t = RemovePhotos.Find(p => p == key);
                                    if (t == 0)
                                    {
                                        list.Add(key);
                                    }
                                }
                                else
                                {
                                    list.Add(key);
                                }
                            }
                        }
                    }
                    return list;
                }
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// 查询相机胶卷照片信息
        /// </summary>
        /// <param name="PhotoAlbumList"></param>
        /// <returns></returns>
        private List<PhotoInfo> QueryPhotoLibraryInfo(List<PhotoAlbumInfo> PhotoAlbumList)
        {
            this.QueryCrAlbumKey();
            this.QueryPsAlbumKey();
            // Uses the same first-number rule as CheckDeviceIsNewSystem, so "7.0" reads the
            // original file name here but not in QueryPhotoInfoList.
            bool flag = false;
            StringBuilder builder = new StringBuilder();
            string systemVersion = this._ipod.DeviceInfo.Version;
            try
            {
                if (Convert.ToInt32(systemVersion.Split('.')[0]) >= 7)
                {
                    flag = true;
                }
            }
            catch
            {
                flag = false;
            }
            if (flag)
            {
                // Selects camera roll assets by ZSAVEDASSETTYPE 256 that have both a directory and
                // a file name, ordered by creation date; the left join keeps assets with no
                // attributes row, whose file name is then null.
                builder.Append("select a.Z_PK,ZUUID,ZMODIFICATIONDATE,ZORIGINALFILENAME \r\n                                FROM ZGENERICASSET as a \r\n                                left join ZADDITIONALASSETATTRIBUTES b\r\n                                ON a.zadditionalattributes=b.Z_PK\r\n                                where a.ZSAVEDASSETTYPE=256 AND ZDIRECTORY IS NOT NULL AND ZFILENAME IS NOT NULL order by ZDATECREATED");
            }
            else
            {
                builder.Append("select a.Z_PK,ZUUID,ZMODIFICATIONDATE \r\n                                FROM ZGENERICASSET as a \r\n                                left join ZADDITIONALASSETATTRIBUTES b\r\n                                ON a.zadditionalattributes=b.Z_PK\r\n                                where a.ZSAVEDASSETTYPE=256 AND ZDIRECTORY IS NOT NULL AND ZFILENAME IS NOT NULL order by ZDATECREATED");
            }
            List<PhotoInfo> list = new List<PhotoInfo>();
            SQLiteCommand command = new SQLiteCommand(builder.ToString(), this._photoDataBaseConnection);
            try
            {
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            int key = reader["Z_PK"] == DBNull.Value ? 0 : Convert.ToInt32(reader["Z_PK"]);
                            if (key != 0)
                            {
                                // Same Find-returns-0 rule as in QueryPhotoKeyList: a non-zero
                                // result means the key is in RemovePhotos and the row is skipped.
                                if (IsDelete && RemovePhotos != null)
                                {
                                    int t = RemovePhotos.Find(p => p == key);
                                    if (t != 0)
                                    {
                                        continue;
                                    }
                                }

                                PhotoInfo item = new PhotoInfo();
                                item.PhotoKeys = key;
                                object o = reader["ZUUID"] == DBNull.Value ? null : reader["ZUUID"];
                                if (o != null)
                                {
                                    try
                                    {
                                        if (o is string)
                                        {
                                            item.PhotoUUID = o.ToString();
                                        }
                                        else
                                        {
                                            byte[] photouUid = o as byte[];
                                            if ((photouUid != null) && (photouUid.Length > 0))
                                            {
                                                Guid guid = new Guid(photouUid);
                                                item.PhotoUUID = guid.ToString().ToUpper();
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
                                    }
                                }
                                // Column 2 is ZMODIFICATIONDATE because Z_PK and ZUUID come first
                                // in this SELECT.
                                item.ModificationDate = reader.GetDecimal(2);
                                if (flag)
                                {
                                    item.FileName = reader["ZORIGINALFILENAME"] == DBNull.Value ? null : reader["ZORIGINALFILENAME"].ToString();
                                }
                                list.Add(item);
                            }
                        }
                    }
                    return list;
                }
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
        }

        private int QueryPsAlbumKey()
        {
            StringBuilder builder = new StringBuilder();
            // Looks up the entity number registered under the name PhotoStreamAlbum and returns
            // the first album of that entity, or 0 when none exists.
            builder.Append("SELECT Z_PK FROM ZGENERICALBUM WHERE Z_ENT=(SELECT Z_ENT FROM Z_PRIMARYKEY WHERE Z_NAME ='PhotoStreamAlbum')");
            SQLiteCommand command = new SQLiteCommand(builder.ToString(), this._photoDataBaseConnection);
            try
            {
                object obj2 = command.ExecuteScalar();
                return ((obj2 == null) ? 0 : Convert.ToInt32(obj2));
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
        }
        #endregion

        #region Public Propertys

        /// <summary>
        /// Written by GetMaxZ_PKUUID and read by AddImagesToDataDict; a value set from outside is
        /// kept only when the database query yields nothing.
        /// </summary>
        public string MaxPhotoUUID
        {
            get { return _maxPhotoUUID; }
            set { _maxPhotoUUID = value; }
        }
        #endregion
    }
}
