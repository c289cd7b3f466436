/*
 * Builds a list of purchased media from the device's Purchases folder. The constructor takes the
 * IPod wrapper and its iPhone connection; when that connection is null, CheckForUpdate returns
 * false and GetPurchases returns null. CheckForUpdate compares the edit time of
 * StorePurchasesInfo.plist with a time the caller supplies. GetPurchases stores that same edit
 * time, lists the folder and hands each non-empty plist to ReadTrackPlist. ReadTrackPlist copies
 * the file to the session's temp folder, parses it into a dictionary, fills a Track from known
 * keys and chooses its MediaType from the "kind" value or the media file's extension.
 */
using System;
using System.Collections.Generic;
using System.IO;

using LormeMex;
using LormeMex.DataTypes;
using LormeMex.Parsers.iTunesDB;
using VelraLixTools.Plist;
using IPhoneConnector;

namespace LormeMex.Parsers.Purchases
{
    /// <summary>
    /// Read the iPhone purchased Songs, Ringtones and Videos information.
    /// </summary>
    public class Purchases
    {
        public Purchases(IPod iPod)
        {
            _iPod = iPod;
            iPhone = _iPod.iPhoneObject;
        }

        /// <summary>
        /// Check whether or not the file StorePurchasesInfo.plist has been updated on the iPhone device.
        /// </summary>
        /// <param name="LastUpdateTime">The time when we were last refreshing the purchased items.</param>
        /// <returns>If updated return true, or then return false.</returns>
        public bool CheckForUpdate(DateTime LastUpdateTime)
        {
            if (iPhone != null)
            {
                //Read the purchases information plish file.
                string purchasePlist = Path.Combine(_iPod.FileSystem.ITunesFolderPath, "Purchases/StorePurchasesInfo.plist");
                if (_iPod.FileSystem.FileExists(purchasePlist))
                {
                    // Read and compare the plist last modify date with "LastUpdateTime".
                    // If later than "LastUpdateTime" return true.
                    long timeStampTemp = iPhone.GetFileInfo(purchasePlist).LastEdited;
                    // Only the leading 10 digits of the edit time are kept, so a value such as
                    // 1300000000123 becomes 1300000000. That number is then passed as a 1970-based
                    // timestamp together with the device's UTC offset. A value of 0 is treated as
                    // unknown and gives false.
                    string timeStamp = timeStampTemp.ToString();
                    if (!string.IsNullOrEmpty(timeStamp) && timeStamp != "0")
                    {
                        timeStamp = timeStamp.Length > 10 ? timeStamp.Substring(0, 10) : timeStamp;
                        // Only a strictly later time counts as an update, so a time equal to
                        // LastUpdateTime returns false.
                        if (Helpers.GetDateTimeFromTimeStamp1970(long.Parse(timeStamp), Convert.ToInt64(_iPod.DeviceInfo.TimeZoneOffsetFromUTC)) > LastUpdateTime)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Supplies the file system, device info and session temp path that every method here
        /// relies on.
        /// </summary>
        private IPod _iPod;
        /// <summary>
        /// Taken from _iPod in the constructor; null means there is no device connection to read
        /// file times or folder listings from.
        /// </summary>
        private IPhone iPhone;

        public PurchasesInfo GetPurchases()
        {
            PurchasesInfo purchasesInfo = new PurchasesInfo();
            if (iPhone == null)
            {
                // A missing connection gives null, while a connected device with no purchases
                // gives a PurchasesInfo whose HasPurchases stays false.
                return null;
            }
            // Read the path purchases information plist file.
            string purchasePlist = Path.Combine(_iPod.FileSystem.DriveLetter, "Purchases/StorePurchasesInfo.plist");
            if (_iPod.FileSystem.FileExists(purchasePlist))
            {
                //Read the plist last modify time with out Plist.ReadPlist.
                long timeStampTemp = iPhone.GetFileInfo(purchasePlist).LastEdited;
                string timeStamp = timeStampTemp.ToString();
                if (!string.IsNullOrEmpty(timeStamp) && timeStamp != "0")
                {
                    // The same 10-digit truncation as CheckForUpdate. If the plist is missing or
                    // its time is 0, LastUpdateTime keeps the default set by PurchasesInfo.
                    timeStamp = timeStamp.Length > 10 ? timeStamp.Substring(0, 10) : timeStamp;
                    purchasesInfo.LastUpdateTime = Helpers.GetDateTimeFromTimeStamp1970(long.Parse(timeStamp), Convert.ToInt64(_iPod.DeviceInfo.TimeZoneOffsetFromUTC));
                }
            }

            //Find the Purchased Track informations.
            string path = Path.Combine(_iPod.FileSystem.DriveLetter, @"Purchases");
            // Get the file list in the Purchases directory of iPhone device.
            List<IPhoneFileInfo> iPhoneFileInfos = iPhone.GetItemsInDirectory(path, (DirectoryItems.All));
            if (iPhoneFileInfos != null)
            {
                foreach (IPhoneFileInfo iPhoneFileInfo in iPhoneFileInfos)
                {
                    try
                    {
                        // The suffix test is case-sensitive and needs no dot.
                        // StorePurchasesInfo.plist sits in this folder too and is read like the
                        // others; if it has no itemName key, it yields null and is skipped.
                        if (iPhoneFileInfo.Name.EndsWith("plist") && iPhoneFileInfo.Size > 0)
                        {
                            // Read the plist file and got the song informations.
                            Track track = ReadTrackPlist(iPhoneFileInfo.Name, iPhoneFileInfo.Path);
                            if (track != null)
                            {
                                purchasesInfo.PurchasesTracks.Add(track);
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // A failure on one file is logged and the loop moves on to the next, so
                        // one bad plist does not stop the list.
                        VelraLixTools.SysLog.LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", exp.StackTrace, exp.Message), VelraLixTools.SysLog.LogMessager.LogMessageType.Error);
                    }
                }
                if (purchasesInfo.PurchasesTracks.Count > 0)
                {
                    purchasesInfo.HasPurchases = true;
                }
            }

            return purchasesInfo;
        }

        private Track ReadTrackPlist(string fileName, string filePath)
        {
            // Each plist is copied under its own name into the temp folder. A later file with the
            // same name overwrites the earlier copy, which has already been read by then.
            string destination = Path.Combine(_iPod.Session.TempFilesPath, fileName);
            // Copy the plist file in Purchases directory to local temp directory.
            _iPod.FileSystem.CopyFileFromDevice(filePath, destination);
            if (File.Exists(destination))
            {
                    Dictionary<string, object> dictionary = null;
                    try
                    {
                        // Read the plist file information. 
                        dictionary = (Dictionary<string, object>)PListReadWrite.readPlist(destination);
                    }
                    catch
                    {
                        dictionary = null;
                        VelraLixTools.SysLog.LogMessager.WriteInfo("Read Purchases.plist File Is Error.");
                    }

                    if (dictionary != null)
                    {
                        // Fill the TrackInformation.
                        #region fill track information.
                        Track track = new Track();
                        // itemName is the only required key: when it is absent the file is not
                        // treated as a track. When it is present but null, the title becomes an
                        // empty string.
                        if (dictionary.ContainsKey("itemName"))
                        {
                            // A value that is not a string makes these casts throw out of this
                            // method, and GetPurchases' per-file catch then logs it.
                            track.Title = dictionary["itemName"] == null ? "" : (string)dictionary["itemName"];
                        }
                        else
                        {
                            return null;
                        }
                        if (dictionary.ContainsKey("artistName"))
                        {
                            track.Artist = dictionary["artistName"] == null ? "" : (string)dictionary["artistName"];
                        }
                        if (dictionary.ContainsKey("playlistArtistName"))
                        {
                            track.AlbumArtist = dictionary["playlistArtistName"] == null ? "" : (string)dictionary["playlistArtistName"];
                        }
                        if (dictionary.ContainsKey("playlistName"))
                        {
                            track.Album = dictionary["playlistName"] == null ? "" : (string)dictionary["playlistName"];
                        }
                        if (dictionary.ContainsKey("genre"))
                        {
                            track.Genre = dictionary["genre"] == null ? "" : (string)dictionary["genre"];
                        }
                        if (dictionary.ContainsKey("asset-info"))
                        {
                            Dictionary<string, object> dictionary2 = null;
                            try
                            {
                                dictionary2 = (Dictionary<string, object>)dictionary["asset-info"];
                            }
                            catch
                            {
                                dictionary2 = null;
                            }
                            if (dictionary2 != null && dictionary2.ContainsKey("file-size"))
                            {
                                try
                                {
                                    // The unboxing needs a boxed long exactly, so a value of any
                                    // other numeric type throws. The size is then narrowed to
                                    // UInt32. Any exception here is swallowed and leaves _fileSize
                                    // unset.
                                    UInt64 Size = (UInt64)(dictionary2["file-size"] == null ? 0 : (long)dictionary2["file-size"]);
                                    track._fileSize = new IPodTrackSize((UInt32)Size);
                                }
                                catch
                                { }
                            }
                        }
                        if (dictionary.ContainsKey("duration"))
                        {

                            try
                            {
                                // Same pattern as the file size: the value must be a boxed long,
                                // it is narrowed to UInt32, and on any failure _trackLength is
                                // left unset.
                                UInt64 Duration = (UInt64)(dictionary["duration"] == null ? 0 : (long)dictionary["duration"]);
                                track._trackLength = new IPodTrackLength((UInt32)Duration);
                            }
                            catch
                            { }
                        }
                        if (dictionary.ContainsKey("com.apple.iTunesStore.downloadInfo"))
                        {
                            try
                            {
                                // Any exception inside this block, such as downloadInfo not being
                                // a dictionary, is swallowed. A FilePath set before the exception
                                // is kept.
                                Dictionary<string, object> dictionary3 = (Dictionary<string, object>)dictionary["com.apple.iTunesStore.downloadInfo"];
                                if (dictionary3.ContainsKey("mediaAssetFilename"))
                                {
                                    // FilePath stays relative, with a backslash separator, even
                                    // when the file is absent. FileIsExist is true only if the
                                    // joined device path exists.
                                    track.FilePath = @"Purchases\" + (string)dictionary3["mediaAssetFilename"];
                                    if (_iPod.FileSystem.FileExists(Path.Combine(_iPod.FileSystem.DriveLetter, track.FilePath)))
                                    {
                                        track.FileIsExist = true;
                                    }
                                }
                                if (dictionary3.ContainsKey("artworkAssetFilename"))
                                {
                                    // The artwork path is stored only when the file is actually
                                    // present on the device.
                                    string artWorkPath = Path.Combine("Purchases", (string)dictionary3["artworkAssetFilename"]);
                                    if (_iPod.FileSystem.FileExists(Path.Combine(_iPod.FileSystem.DriveLetter, artWorkPath)))
                                    {
                                        track.PurchasesArtworkPath = artWorkPath;
                                    }
                                }
                            }
                            catch
                            { }
                        }
                        string kind = "";
                        if (dictionary.ContainsKey("kind"))
                        {
                            kind = dictionary["kind"] == null ? "" : (string)dictionary["kind"];
                        }
                        // Exact, case-insensitive matches come first: for example, "Song" gives
                        // Audio, and "book" gives Audiobook.
                        switch (kind.ToLower())
                        {
                            case "song":
                                track.MediaType = MediaType.Audio;
                                return track;
                            case "book":
                                track.MediaType = MediaType.Audiobook;
                                return track;
                            case "music-video":
                                track.MediaType = MediaType.MusicVideo;
                                return track;
                        }
                        // These substring tests run on kind as it was read, not lowercased, so
                        // they are case-sensitive. Their order decides overlaps, so a kind
                        // containing both "tone" and "tv" becomes Ringtone.
                        if (kind.Contains("tone"))
                        {
                            track.MediaType = MediaType.Ringtone;
                            return track;
                        }
                        else if (kind.Contains("movie"))
                        {
                            track.MediaType = MediaType.Video;
                            return track;
                        }
                        else if (kind.Contains("tv"))
                        {
                            track.MediaType = MediaType.TVShow;
                            return track;
                        }
                        if (track.FilePath != null)
                        {
                            // GetExtension keeps the case, so ".MP3" misses these cases and falls
                            // through to the Audio default, which gives the same result anyway.
                            switch (Path.GetExtension(track.FilePath))
                            {
                                case ".mp3":
                                case ".m4a":
                                    track.MediaType = MediaType.Audio;
                                    return track;
                                case ".mov":
                                case ".mp4":
                                case ".m4v":
                                case ".m4p":
                                    track.MediaType = MediaType.Video;
                                    return track;
                            }
                            // Any other extension, or none at all, is treated as Audio.
                            track.MediaType = MediaType.Audio;
                            return track;
                        }
                        // Reached only when neither kind nor a media file name decided the type,
                        // so MediaType keeps whatever value Track starts with.
                        return track;
                        #endregion
                    }
            }
            // The copy did not produce a local file, so there is nothing to parse.
            return null;
        }
    }
}
