/*
 * Copies a list of book tracks from one connected device to another and merges their entries into
 * the target's Books.plist catalogue. StartTransfer first pulls the source catalogue into a temp
 * file and parses it into plistModelList, then pulls the target catalogue. It then copies each
 * book through the source phone connection and appends a catalogue entry for every successful
 * copy, built by CreateBookDict. Finally it writes the merged list as a binary plist and pushes it
 * back to the target. PrepareData is the gate that checks the inputs and makes sure the target
 * Books folder exists.
 */
using System;
using System.Collections.Generic;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Transfer.ResultData;
using System.IO;
using VelraLixTools.Tool;
using VelraLixTools.Plist;
using VelraLixTools.SysLog;
namespace LormeMex.Transfer.MediaTrans
{
    public class BooksToDevice : AbstractProgress
    {
        string _bookPath = "/Books/";
        string _bookPlist = "/Books/Books.plist";
        /// <summary>
        /// Local temp copy of the source catalogue, set by CopyBookPlistToTemp(true); an empty
        /// string means the copy threw.
        /// </summary>
        string _slocalPath = "";
        /// <summary>
        /// Local temp copy of the target catalogue, set by CopyBookPlistToTemp(false). It is also
        /// the output path for the merged plist that is uploaded at the end.
        /// </summary>
        string _tlocalPath = "";
        IPod _sourceIpod = null;
        IPhoneConnector.IPhone _sourcePhone = null;
        IPod _targetIpod = null;
        IPhoneConnector.IPhone _targetPhone = null;

        List<Track> BookTracks = null;
        /// <summary>
        /// Entries parsed from the source catalogue by ReadBookPlist. CreateBookDict searches them,
        /// so they must be loaded before any track is copied.
        /// </summary>
        List<BookPlistModel> plistModelList = new List<BookPlistModel>();
        public BooksToDevice(IPod sourceIpod, IPod targetIPod, List<Track> bookTrack)
        {
            this._sourceIpod = sourceIpod;
            this._sourcePhone = this._sourceIpod.iPhoneObject;
            this._targetIpod = targetIPod;
            this._targetPhone = this._targetIpod.iPhoneObject;
            this.BookTracks = bookTrack;
        }

        #region 数据准备方法
        /// <summary>
        /// Downloads the device's /Books/Books.plist into a Books folder under the temp directory
        /// keyed by the source serial number, so source and target copies share one folder and
        /// differ only by file name. Any stale local copy is deleted first. If the device has no
        /// catalogue, the returned path still points to a file that does not exist. If deleting or
        /// copying throws, the path is stored as an empty string instead.
        /// </summary>
        private void CopyBookPlistToTemp(bool isSourcePlist)
        {
            string tempPath = VelraLixTools.Tool.CommonTools.GetProgramTempPath(_sourceIpod.DeviceInfo.SerialNumber);
            string bookPath = Path.Combine(tempPath, "Books");
            if (!Directory.Exists(bookPath))
            {
                Directory.CreateDirectory(bookPath);
            }
            string bookpath = "";
            if (isSourcePlist)
            {
                bookpath = Path.Combine(bookPath, "Source_Books.plist");
            }
            else
            {
                bookpath = Path.Combine(bookPath, "Target_Books.plist");
            }
            try
            {
                if (File.Exists(bookpath))
                {
                    File.Delete(bookpath);
                }
                if (isSourcePlist)
                {
                    if (_sourceIpod.FileSystem.FileExists(_bookPlist))
                    {
                        _sourceIpod.FileSystem.CopyFileFromDevice(this._bookPlist, bookpath);
                    }
                }
                else
                {
                    if (this._targetIpod.FileSystem.FileExists(_bookPlist))
                    {
                        _targetIpod.FileSystem.CopyFileFromDevice(this._bookPlist, bookpath);
                    }
                }
            }
            catch
            {
                bookpath = "";
            }
            if (isSourcePlist)
            {
                this._slocalPath = bookpath;
            }
            else
            {
                this._tlocalPath = bookpath;
            }
        }

        /// <summary>
        /// Builds the catalogue entry for a copied book. If the source catalogue has an entry whose
        /// Persistent ID string equals the track's PersistentID.ToString(), that entry's metadata
        /// is reused, including Package Hash, Publisher Unique ID and its stored Path. Otherwise a
        /// minimal epub entry is made from the track's tags, with Path reduced to the bare file
        /// name. For example, a track whose FilePath ends in ".../abc.epub" gets the Path
        /// "abc.epub".
        /// </summary>
        private Dictionary<string, object> CreateBookDict(Track bookTrack)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            BookPlistModel book = null;
            if (this.plistModelList != null && this.plistModelList.Count > 0)
            {
                book = this.plistModelList.Find(p => p.PersistentID == bookTrack.PersistentID.ToString());

            }
            if (book == null)
            {
                dict.Add("Album", bookTrack.Album);
                dict.Add("Artist", bookTrack.Artist);
                dict.Add("Extension", "epub");
                dict.Add("Genre", bookTrack.Genre);
                dict.Add("Has Artwork", "false");
                dict.Add("Is Protected", "false");
                dict.Add("Kind", "ebook");
                dict.Add("MIME Type", "application/epub+zip");
                dict.Add("Name", bookTrack.Title);
                string path = Path.GetFileName(bookTrack.FilePath);
                dict.Add("Path", path);
                dict.Add("Persistent ID", bookTrack.PersistentID);
                return dict;
            }
            else
            {
                dict.Add("Album", book.Album);
                dict.Add("Artist", book.Artist);
                dict.Add("Extension", "epub");
                dict.Add("Genre", book.Genre);
                dict.Add("Has Artwork", "false");
                dict.Add("Is Protected", "false");
                dict.Add("Kind", "ebook");
                dict.Add("MIME Type", "application/epub+zip");
                dict.Add("Name", book.Name);
                dict.Add("Package Hash", book.PackageHash);
                dict.Add("Path", book.Path);
                dict.Add("Persistent ID", book.PersistentID);
                dict.Add("Publisher Unique ID", book.PublisherUniqueID);
                return dict;
            }
        }

        /// <summary>
        /// Reports progress, then returns false when either device is missing, there are no tracks,
        /// or the source has no /Books/ folder. On success it creates /Books/ on the target if it
        /// is absent, so StartTransfer can write into it.
        /// </summary>
        public override bool PrepareData()
        {
            OnFileProgressMessageEvent("iCloud_id_14");
            if (_sourceIpod == null)
            {
                return false;
            }
            if (this._targetIpod == null)
            {
                return false;
            }
            if (this.BookTracks == null || BookTracks.Count == 0)
            {
                return false;
            }
            if (!_sourceIpod.FileSystem.DirectoryExists(this._bookPath))
            {
                return false;
            }

            if (!_targetIpod.FileSystem.DirectoryExists(this._bookPath))
            {
                _targetIpod.FileSystem.CreateDirectory(this._bookPath);
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Parses the source catalogue's "Books" array into plistModelList. Keys that are missing
        /// leave the model's defaults in place. Null string values become "", and null boolean
        /// values become false, while other boolean values go through Convert.ToBoolean. Nothing is
        /// loaded when the temp path is empty or the file is absent.
        /// </summary>
        private void ReadBookPlist()
        {
            if (!string.IsNullOrEmpty(_slocalPath) && File.Exists(_slocalPath))
            {
                var temp = PListReadWrite.readPlist(this._slocalPath);
                if (temp != null)
                {
                    Dictionary<string, object> dcRoot = temp as Dictionary<string, object>;
                    if (dcRoot.ContainsKey("Books"))
                    {
                        var books = dcRoot["Books"] as List<object>;
                        foreach (var b in books)
                        {
                            BookPlistModel bookModel = new BookPlistModel();
                            var bookdc = b as Dictionary<string, object>;
                            if (bookdc.ContainsKey("Album"))
                            {
                                bookModel.Album = bookdc["Album"] == null ? "" : bookdc["Album"].ToString();
                            }
                            if (bookdc.ContainsKey("Artist"))
                            {
                                bookModel.Artist = bookdc["Artist"] == null ? "" : bookdc["Artist"].ToString();
                            }
                            if (bookdc.ContainsKey("Extension"))
                            {
                                bookModel.Extension = bookdc["Extension"] == null ? "" : bookdc["Extension"].ToString();
                            }
                            if (bookdc.ContainsKey("Genre"))
                            {
                                bookModel.Genre = bookdc["Genre"] == null ? "" : bookdc["Genre"].ToString();
                            }
                            if (bookdc.ContainsKey("Has Artwork"))
                            {
                                bookModel.HasArtwork = bookdc["Has Artwork"] == null ? false : Convert.ToBoolean(bookdc["Has Artwork"]);
                            }
                            if (bookdc.ContainsKey("Is Protected"))
                            {
                                bookModel.IsProtected = bookdc["Is Protected"] == null ? false : Convert.ToBoolean(bookdc["Is Protected"]);
                            }
                            if (bookdc.ContainsKey("Kind"))
                            {
                                bookModel.Kind = bookdc["Kind"] == null ? "" : bookdc["Kind"].ToString();
                            }
                            if (bookdc.ContainsKey("MIME Type"))
                            {
                                bookModel.MIMEType = bookdc["MIME Type"] == null ? "" : bookdc["MIME Type"].ToString();
                            }
                            if (bookdc.ContainsKey("Name"))
                            {
                                bookModel.Name = bookdc["Name"] == null ? "" : bookdc["Name"].ToString();
                            }
                            if (bookdc.ContainsKey("Package Hash"))
                            {
                                bookModel.PackageHash = bookdc["Package Hash"] == null ? "" : bookdc["Package Hash"].ToString();
                            }
                            if (bookdc.ContainsKey("Path"))
                            {
                                bookModel.Path = bookdc["Path"] == null ? "" : bookdc["Path"].ToString();
                            }
                            if (bookdc.ContainsKey("Persistent ID"))
                            {
                                bookModel.PersistentID = bookdc["Persistent ID"] == null ? "" : bookdc["Persistent ID"].ToString();
                            }
                            if (bookdc.ContainsKey("Publisher Unique ID"))
                            {
                                bookModel.PublisherUniqueID = bookdc["Publisher Unique ID"] == null ? "" : bookdc["Publisher Unique ID"].ToString();
                            }
                            this.plistModelList.Add(bookModel);
                        }


                    }
                }
            }

        }


        /// <summary>
        /// The order matters: the source catalogue is read before the target one is fetched,
        /// because CreateBookDict looks up source entries during the copy loop.
        /// </summary>
        public override void StartTransfer()
        {
            this.CurrentItem = 0;
            this.TotalItem = BookTracks.Count;
            CopyBookPlistToTemp(true);
            ReadBookPlist();
            CopyBookPlistToTemp(false);
            // Captured before the loop, because _tlocalPath may be renamed later if the delete
            // fails.
            bool targetCopied = !string.IsNullOrEmpty(this._tlocalPath);
            object rootDic = null;
            List<object> bookdcdic = null;
            // If the target catalogue is unreadable, it is treated as absent, and the merged list
            // then starts empty.
            if (File.Exists(this._tlocalPath))
            {
                try
                {
                    rootDic = VelraLixTools.Plist.PListReadWrite.readPlist(this._tlocalPath);
                }
                catch
                {
                    rootDic = null;
                }
            }

            if (rootDic != null)
            {
                Dictionary<string, object> dictRootdc = rootDic as Dictionary<string, object>;
                if (dictRootdc.ContainsKey("Books"))
                {
                    bookdcdic = dictRootdc["Books"] as List<object>;
                }
            }
            if (bookdcdic == null)
            {
                bookdcdic = new List<object>();
            }
            // New entries are appended after whatever entries the target catalogue already held.
            foreach (Track track in this.BookTracks)
            {
                string kingtext = Path.GetExtension(track.FilePath);
                string filename = track.Title + kingtext;
                // Once threadBreak is set, every remaining track is recorded as skipped and left
                // uncopied. CurrentItem is not advanced for these tracks.
                if (this.threadBreak)
                {
                    ResultDataManager.getInstence().AddSkipToCollection(filename);
                    continue;
                }
                string sourcepath = track.FilePath;

                // Tracks that fail this check are reported and skipped without advancing
                // CurrentItem. For example, with 3 tracks of which one is skipped here, the total
                // progress ends at 2 of 3.
                if (!_sourceIpod.FileSystem.DirectoryExists(sourcepath))
                {
                    OnFileErrorMessageEvent("MSG_TranResult_Skiped_Existed", track.Title);
                    continue;
                }
                OnProgressFileNameEvent(track.Title);
                OnFileProgressMessageEvent("MSG_COM_Copying", track.Title);


                // The book is copied phone-to-phone through the source connection. A catalogue
                // entry is added only when this returns true.
                if (!_sourcePhone.CopyBookToDeive(sourcepath, this._targetPhone))
                {
                    ResultDataManager.getInstence().AddFailedToCollection(filename);
                    OnFileErrorMessageEvent("MSG_COM_Copying_Failed", track.Title);
                }
                else
                {

                    OnFileProgressMessageEvent("MSG_COM_Saving", track.Title);
                    this.OnTrackCreateCompletedEvent(null);
                    Dictionary<string, object> dictBook = this.CreateBookDict(track);
                    if (dictBook != null && dictBook.Count > 0)
                    {
                        bookdcdic.Add(dictBook);
                    }
                }
                CurrentItem++;
                OnFileTotalProgressMessageEvent("", CurrentItem, TotalItem);
            }

            // The merged catalogue is written with a single "Books" key; other top-level keys in
            // the old target file are not carried over.
            Dictionary<string, object> rootDict = new Dictionary<string, object>();

            rootDict.Add("Books", bookdcdic);
            // File.Delete does nothing for a missing file, but it throws on an empty path. In that
            // case the catch gives a relative file name made of "." plus a yyyyMMddHHmmss time
            // stamp, and because targetCopied is false that file is not uploaded.
            try
            {
                File.Delete(this._tlocalPath);
            }
            catch
            {
                this._tlocalPath = this._tlocalPath + "." + DateTime.Now.ToString("yyyyMMddHHmmss");
            }
            // A write failure is only logged. The upload below then depends on whether a file
            // already exists at the path.
            try
            {
                VelraLixTools.Plist.PListReadWrite.writeBinary(rootDict, this._tlocalPath);
            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
            }
            // The device catalogue is replaced only when its copy from the device did not throw
            // and a local file exists at the output path.
            // The old one is deleted first, and then the merged file is copied over.
            if (targetCopied && File.Exists(this._tlocalPath))
            {
                _targetIpod.FileSystem.DeleteFile(this._bookPlist);
                _targetIpod.FileSystem.CopyFileToDevice(this._tlocalPath, this._bookPlist);
            }
            // Completion is reported whether or not the catalogue was written or uploaded.
            OnFileProgressCompleteEvent("MSG_COM_Transfer_Completed", false, null);

        }


    }
}
