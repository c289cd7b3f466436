/*
 * Reads artwork data from a device's SQLite media library and turns database values into artwork
 * file paths on the device file system. The constructor records the major version. OpenDataBase
 * must succeed first, because every query uses the connection it opens; it extracts the database
 * when the device has no path for it. Artwork is found either from relative paths stored in the
 * database, or by SHA-1 hashing a token or cache id and mapping the hex digest to a folder and
 * file name. ReadTrackArtworkInfos must fill the id map before ReadTrackArtworkFileName runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using LormeMex.Parsers.iTunesDB;
using System.IO;
using LormeMex.Entity;
using System.Linq;
using System.Security.Cryptography;

namespace LormeMex.Util
{
    public class MediaLibraryDBHelper
    {
        /// <summary>
        /// Source of the device file system, the version string and the media database path used by
        /// every method.
        /// </summary>
        private IPod _ipod;


        /// <summary>
        /// Set only by OpenDataBase. The query methods use it as is, so they need a successful open
        /// first.
        /// </summary>
        private SQLiteConnection _libraryConnection;

        /// <summary>
        /// Maps a track key (sync_id or item_pid, depending on version) to its artwork_cache_id. It
        /// is filled by ReadTrackArtworkInfos and emptied by UnReleaseData.
        /// </summary>
        private Dictionary<long, long> artworkDict = new Dictionary<long, long>();

        /// <summary>
        /// Holds the leading number (major version) of the device version. It stays 8 when the version is empty or
        /// does not start with a digit.
        /// </summary>
        private int versionchat = 8;

        public MediaLibraryDBHelper(IPod ipod)
        {
            _ipod = ipod;
            GetDeviceVersion();
        }

        /// <summary>
        /// Searches one artwork folder for a file whose name, up to the first '_', matches
        /// fileName. An exact match returns fileName. Failing that, both names are compared with
        /// every '0' removed, and the name found on disk is returned: "0a30f" and "a3f" both become
        /// "a3f", so "a3f" is returned. It returns "" when the folder is missing, cannot be listed
        /// or holds no match.
        /// </summary>
        private string CheckFileName(string folderName, string fileName)
        {
            string fileNamePic = "";

            string folderPath = "/iTunes_Control/iTunes/Artwork/" + folderName;

            if (_ipod.FileSystem.DirectoryExists(folderPath))
            {
                List<FileInfoEntity> fileInfos = _ipod.FileSystem.GetAllFiles(folderPath);
                if (fileInfos == null)
                {
                    return fileNamePic;
                }
                foreach (FileInfoEntity fi in fileInfos)
                {
                    string[] nameArray = fi.FileName.Split('_');
                    if (nameArray != null)
                    {
                        string name = nameArray.First();
                        if (name == fileName)
                        {

                            return fileName;
                        }
                        string name1 = name.Replace("0", "");
                        string name2 = fileName.Replace("0", "");
                        if (name1 == name2)
                        {
                            return name;
                        }
                    }
                }
            }

            return fileNamePic;

        }

        /// <summary>
        /// Closes and disposes the connection but leaves the field set. Disposable also clears the
        /// field, so a later call to either method does nothing.
        /// </summary>
        public void CloseDB()
        {
            if (this._libraryConnection != null)
            {
                this._libraryConnection.Close();
                this._libraryConnection.Dispose();
            }
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the id with SHA-1 and returns the 20-byte digest as 40
        /// uppercase hex characters with the dashes removed. It returns "" for null or empty input,
        /// or when hashing throws.
        /// </summary>
        private string ConvertArtworkCacheID(string CacheId)
        {
            string cacheHex = "";
            if (string.IsNullOrEmpty(CacheId))
            {
                return cacheHex;
            }

            try
            {
                SHA1CryptoServiceProvider hash = new SHA1CryptoServiceProvider();
                byte[] temp = System.Text.Encoding.UTF8.GetBytes(CacheId);
                byte[] cacheData = hash.ComputeHash(temp);
                hash.Clear();
                temp = null;
                hash.Dispose();
                return BitConverter.ToString(cacheData).Replace("-", "");
            }
            catch (Exception)
            {
                return "";
            }
        }

        public void Disposable()
        {
            if (_libraryConnection != null)
            {
                _libraryConnection.Dispose();
                _libraryConnection = null;
            }
        }

        /// <summary>
        /// Builds "folder/file" for the older artwork layout from a 40-character digest. The folder
        /// comes from the first two characters. The file stem is Substring(2, Length - 24), which
        /// is 16 characters starting at index 2; CheckFileName then resolves it to the name
        /// actually on disk. If nothing matches, the result is "folder/". It returns null for an
        /// empty hash.
        /// </summary>
        private string GetArtworkFileName(string hash)
        {

            if (string.IsNullOrEmpty(hash))
            {
                return null;
            }
            hash = hash.ToLower();
            string filePath = "";

            string folderName = GetArtworkFolderName(hash);
            if (!string.IsNullOrEmpty(folderName))
            {
                // For a 40-character hash this is Substring(2, 16), which skips the two folder
                // characters.
                filePath = hash.Substring(2, hash.Length - 24);
                filePath = CheckFileName(folderName, filePath);
                filePath = folderName + "/" + filePath;
            }
            return filePath;
        }

        /// <summary>
        /// The folder is the first two hex characters. On any version not starting with "8.", a
        /// leading '0' is dropped, so "0a..." maps to folder "a" there and to "0a" on 8.x.
        /// </summary>
        private string GetArtworkFolderName(string hash)
        {
            if (string.IsNullOrEmpty(hash))
            {
                return null;
            }
            string folderName = hash.Substring(0, 2);
            if (!_ipod.DeviceInfo.Version.StartsWith("8.") && folderName.StartsWith("0"))
            {
                folderName = folderName.Substring(1, folderName.Length - 1);
            }
            return folderName;
        }

        private void GetDeviceVersion()
        {
            // All leading digits are read, so "10.3" gives 10.
            string version = this._ipod.DeviceInfo.Version;
            if (!string.IsNullOrEmpty(version) && char.IsNumber(version[0]))
            {
                this.versionchat = Convert.ToInt32(new string(version.TakeWhile(c => char.IsDigit(c)).ToArray()));
            }
        }

        /// <summary>
        /// Builds the full path under Artwork/Originals, using the rest of the hash after the two
        /// folder characters as the file name. The ".jpeg" name is tried first. If that file does
        /// not exist, the ".jpg" name is returned without checking whether it exists.
        /// </summary>
        private string GetIos8ArtworkFileName(string hash)
        {
            if (string.IsNullOrEmpty(hash))
            {
                return null;
            }
            hash = hash.ToLower();
            string filePath = "";

            string folderName = GetArtworkFolderName(hash);
            if (!string.IsNullOrEmpty(folderName))
            {
                folderName = "/iTunes_Control/iTunes/Artwork/Originals/" + folderName;
                filePath = hash.Substring(2, hash.Length - 2) + ".jpeg";
                filePath = folderName + "/" + filePath;
                if (!this._ipod.FileSystem.FileExists(filePath))
                {
                    filePath = hash.Substring(2, hash.Length - 2) + ".jpg";
                    filePath = folderName + "/" + filePath;
                }
            }
            return filePath;
        }

        /// <summary>
        /// Returns true only after the connection opens. It returns false when there is no device,
        /// when extraction still leaves no database path (this case is also logged), or when
        /// anything throws.
        /// </summary>
        public bool OpenDataBase()
        {
            try
            {
                if (_ipod == null)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(_ipod.MediaDBPath))
                {
                    ExtractDeviceDBFiles extractDBFiles = new ExtractDeviceDBFiles(_ipod, ExtractType.MediaLibrary);
                    extractDBFiles.StartExtract();
                    if (string.IsNullOrEmpty(_ipod.MediaDBPath))
                    {
                        VelraLixTools.SysLog.LogMessager.WriteInfo("Read MediaDataBase Is Error.");
                        return false;
                    }
                }
                _libraryConnection = new SQLiteConnection(@"Data Source=" + _ipod.MediaDBPath + ";Version=3;");
                _libraryConnection.Open();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// GROUP BY yields each format_id once. Null and empty ids are skipped.
        /// </summary>
        public List<string> ReadArtworkFormatIDs()
        {
            string artwork_format_id = "";
            List<string> artwork_format_ids = new List<string>();

            string sql = @"SELECT format_id FROM artwork_info group by format_id";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, _libraryConnection))
            {
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        artwork_format_id = reader["format_id"] == DBNull.Value ? "" : reader["format_id"].ToString();
                        if (!string.IsNullOrEmpty(artwork_format_id))
                        {
                            artwork_format_ids.Add(artwork_format_id);
                        }
                    }

                }
            }
            return artwork_format_ids;
        }

        /// <summary>
        /// For each track, the nested scalar subqueries map the track's DBId (sync_id) to item_pid,
        /// then to sync_artwork_token in item_artwork, and then to artwork rows. Each non-empty
        /// relative_path is joined to the Originals folder and appended to the track's ArtworkList,
        /// so calling this twice adds the entries twice.
        /// </summary>
        public void ReadiOS8ArtworkItems(List<Track> MediaTracks)
        {
            string fileFolderPath = @"/iTunes_Control/iTunes/Artwork/Originals";
            string sql = "";
            foreach (Track MediaTrack in MediaTracks)
            {
                sql = @"select relative_path from artwork where artwork.artwork_token =(
select sync_artwork_token from item_artwork where item_pid = (
select item_pid from item_store where sync_id =@sync_id))";
                using (SQLiteCommand cmd = new SQLiteCommand(sql, _libraryConnection))
                {
                    cmd.Parameters.AddWithValue("@sync_id", MediaTrack.DBId);
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ArtworkEntity MediaArtworkEntity = new ArtworkEntity();
                            string relative_path = reader["relative_path"] == null ? "" : reader["relative_path"].ToString();
                            if (!string.IsNullOrEmpty(relative_path))
                            {
                                MediaArtworkEntity.FilePath = Path.Combine(fileFolderPath, relative_path);
                                MediaTrack.ArtworkList.Add(MediaArtworkEntity);
                            }
                            
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Same flow as ReadiOS8ArtworkItems, except that the token comes from the artwork_token
        /// table, keyed by entity_pid instead of item_artwork.
        /// </summary>
        public void ReadiOS9ArtworkItems(List<Track> MediaTracks)
        {
            string fileFolderPath = @"/iTunes_Control/iTunes/Artwork/Originals";
            string sql = "";
            foreach (Track MediaTrack in MediaTracks)
            {
                sql = @"select relative_path from artwork where artwork.artwork_token =(
select artwork_token from artwork_token where entity_pid = (
select item_pid from item_store where sync_id =@sync_id))";
                using (SQLiteCommand cmd = new SQLiteCommand(sql, _libraryConnection))
                {
                    cmd.Parameters.AddWithValue("@sync_id", MediaTrack.DBId);
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ArtworkEntity MediaArtworkEntity = new ArtworkEntity();
                            string relative_path = reader["relative_path"] == null ? "" : reader["relative_path"].ToString();
                            if (!string.IsNullOrEmpty(relative_path))
                            {
                                MediaArtworkEntity.FilePath = Path.Combine(fileFolderPath, relative_path);
                                MediaTrack.ArtworkList.Add(MediaArtworkEntity);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Instead of a stored path, each non-empty sync_artwork_token is SHA-1 hashed, and the
        /// path is derived from the digest by GetIos8ArtworkFileName.
        /// </summary>
        public void ReadNewIosArtworkItems(List<Track> MediaTracks)
        {
            foreach (Track MediaTrack in MediaTracks)
            {
                string sql = @"select sync_artwork_token from item_artwork where item_artwork.item_pid =(select item_pid from item_store where sync_id =@sync_id)";
                using (SQLiteCommand cmd = new SQLiteCommand(sql, _libraryConnection))
                {
                    cmd.Parameters.AddWithValue("@sync_id", MediaTrack.DBId);
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ArtworkEntity MediaArtworkEntity = new ArtworkEntity();
                            string sync_artwork_token = reader["sync_artwork_token"] == null ? "" : reader["sync_artwork_token"].ToString();
                            if (!string.IsNullOrEmpty(sync_artwork_token))
                            {
                                string hash = ConvertArtworkCacheID(sync_artwork_token);
                                string filePath = GetIos8ArtworkFileName(hash);
                                MediaArtworkEntity.FilePath = filePath;
                                MediaTrack.ArtworkList.Add(MediaArtworkEntity);
                            }

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Looks up the cache id that ReadTrackArtworkInfos stored for this key. An unknown key, or
        /// an empty map, falls back to 0, so the hash of "0" is resolved instead of returning
        /// nothing.
        /// </summary>
        public string ReadTrackArtworkFileName(long DBId)
        {
            long artwork_cache_id = 0;
            string filename;
            if (artworkDict.ContainsKey(DBId))
            {
                artwork_cache_id = artworkDict[DBId];
            }
            string hash = ConvertArtworkCacheID(artwork_cache_id.ToString());
            filename = GetArtworkFileName(hash);
            return filename;
        }

        /// <summary>
        /// Version strings starting with "7." key the map by item_store.sync_id through a join; all
        /// other versions key it by item_pid. Callers of ReadTrackArtworkFileName must therefore
        /// pass the matching kind of id.
        /// </summary>
        public void ReadTrackArtworkInfos()
        {
            string sql = "";

            if (_ipod.DeviceInfo.Version.StartsWith("7."))
            {
                sql = @"SELECT artwork_cache_id,item_store.sync_id as pid FROM item_store,item_extra where item_store.item_pid = item_extra.item_pid";
            }
            else
            {
                sql = @"SELECT artwork_cache_id,item_pid as pid FROM item_extra";
            }
            using (SQLiteCommand cmd = new SQLiteCommand(sql, _libraryConnection))
            {
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Null columns become 0. When several rows share a pid, only the first
                        // row's cache id is kept.
                        long artwork_cache_id = reader["artwork_cache_id"] == DBNull.Value ? 0 : (Int64)reader["artwork_cache_id"];
                        long pid = reader["pid"] == DBNull.Value ? 0 : (Int64)reader["pid"];
                        if (!artworkDict.ContainsKey(pid))
                        {
                            artworkDict.Add(pid, artwork_cache_id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empties the id map. Until ReadTrackArtworkInfos runs again, lookups fall back to cache
        /// id 0.
        /// </summary>
        public void UnReleaseData()
        {
            if (artworkDict != null)
            {
                artworkDict.Clear();
            }
        }
        /// <summary>
        /// Major version parsed in the constructor, or 8 when it could not be read.
        /// </summary>
        public int VersionChat
        {
            
            get
            {
                return versionchat;
            }

        }
    }
}
