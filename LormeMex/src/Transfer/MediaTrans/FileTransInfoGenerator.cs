/*
 * Builds lists of FileTransInfo source and target pairs for exporting apps, books, iTunes library
 * files, device tracks and voice memos. It also turns local media files into device tracks for
 * import. One shared instance from CreateInstence holds the device, the classify flag, the export
 * path and FileTransInfoList, so InitExportData must run before any builder that uses the device
 * or the list. The app, iTunes-file and track builders clear and refill that list and return it;
 * the book builder fills it but returns a separate list, and the voice memo builder leaves it
 * alone. Where a space check fails, the loop ends and entries already added are kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LormeMex.Applications;
using LormeMex.CommonEnum;
using LormeMex.Exceptions;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Parsers.Recordings;
using LormeMex.Transfer.Entity;
using LormeMex.Transfer.Util;
using VelraLixTools.SysLog;
using VelraLixTools.Tool;
using LormeMex.Converter.DeviceConfig;

namespace LormeMex.Transfer.MediaTrans
{
    public class FileTransInfoGenerator
    {
        #region // 签名
        // 签名
        int _currCount;
        /// <summary>
        /// Handed out by CreateInstence; every caller shares its device, list and flags.
        /// </summary>
        private static FileTransInfoGenerator _instence;
        /// <summary>
        /// Set by InitExportData; the app, track, voice memo and import methods use its file system
        /// and track collection, so they fail with a null reference until it is set.
        /// </summary>
        IPod _iPod;
        /// <summary>
        /// Set by InitExportData or IsSupportClassify; when true, exports go into mediaType, artist
        /// and album subfolders.
        /// </summary>
        bool _isSupportClassify;
        bool _isToiTunes;
        /// <summary>
        /// Passed by reference into UtilTools.AnalyCreateTrack, so that call can replace it, and
        /// the new node carries over to the next imported file.
        /// </summary>
        Nodes _selectedNode;
        /// <summary>
        /// Together with _currCount, this tracks progress in CreateExportTrackInfoList; both are
        /// reset at the start of each run.
        /// </summary>
        int _totalCount;
        #endregion
        #region 声明委托
        /// <summary>
        /// 定义进度委托
        /// </summary>
        /// <param name="message"></param>
        public delegate void PrepareMessageHandler(string message);
        #endregion
        #region 属性
        /// <summary>
        /// Root folder for CreateExportTrackInfoList: free space is measured on its drive root, and
        /// every target path starts here.
        /// </summary>
        private string _exportPath = "";
        protected ConfigPlist configPlist;

        /// <summary>
        /// Raised once per track and once when space runs out; each raise checks for null first, so
        /// no subscriber is required.
        /// </summary>
        public event PrepareMessageHandler PrepareMessageEvent;

        /// <summary>
        /// Reset to null by InitExportData.
        /// </summary>
        public List<ApplicationEntry> DeviceAppList { get; set; }

        public string ExportPath
        {
            get
            {
                return  _exportPath;
            }
            set
            {
                _exportPath = value;
            }
        }

        /// <summary>
        /// Created by InitExportData and then reused. The builders return this same object, so a
        /// later call that clears it also empties any result a caller still holds.
        /// </summary>
        public List<FileTransInfo> FileTransInfoList { get; set; }
        /// <summary>
        /// 设备上的音频，视频及照片是否按媒体文件的类型存储
        /// </summary>
        public bool IsSupportClassify
        {
            get
            {
                return _isSupportClassify;
            }
            set
            {
                _isSupportClassify = value;
            } 
        }
        /// <summary>
        /// 是否是向iTunes 里添加
        /// </summary>
        public bool IsToiTunes
        {
            get
            {
                return _isToiTunes;
            }
            set
            {
                _isToiTunes = value;
            } 
        }
        #endregion
        #region 检查路径是否存在
        /// <summary>
        /// Creates the folder only when it is missing; Directory.CreateDirectory also creates any
        /// missing parent folders.
        /// </summary>
        private void CheckCreateDirectory(string folderPath)
        {
            bool isExists = Directory.Exists(folderPath);
            if (!isExists)
            {
                Directory.CreateDirectory(folderPath);
            }
        }
        #endregion
        /// <summary>
        /// Names longer than 255 characters are cut to their first 200, and shorter ones pass
        /// through unchanged. For example, a 300-character title becomes 200 characters, while a
        /// 255-character one is kept whole. Callers add the extension after this cut.
        /// </summary>
        private string CheckFileNameIsSupport(string fileName)
        {
            string retStr;
            if (fileName.Length > 255)
            {
                retStr = fileName.Substring(0, 200);
                return retStr;
            }
            retStr = fileName;
            return retStr;
        }
        #region 创建导出App信息
        /// <summary>
        /// 创建导出App信息
        /// </summary>
        /// <param name="appExportList">导出bundleid列表</param>
        /// <param name="exportDirectory">导出目标路径</param>
        /// <returns></returns>
        public List<FileTransInfo> CreateExportAppInfoList(List<ApplicationEntry> appExportList, IPhoneConnector.ArchiveTypeEnum archiveType
            , string exportDirectory)
        {
            string sourcePath;
            // After the clear, the returned list holds only this call's apps. FileTransInfoList
            // must already exist, because the loop adds to it without a null check.
            if (FileTransInfoList != null && FileTransInfoList.Count > 0)
            {
                FileTransInfoList.Clear();
            }
            // Free space is read from the drive root of exportDirectory, so a rooted path is
            // expected.
            DriveInfo driveInfo = new DriveInfo(Path.GetPathRoot(exportDirectory));
            string targetPath = "";
            foreach (ApplicationEntry app in appExportList)
            {
                FileTransInfo transInfo = new FileTransInfo();
                // Each app is compared alone against the current free space, not against a running
                // total. The first app whose size is not below it ends the loop, and apps already
                // added stay in the list.
                if (driveInfo.AvailableFreeSpace > app.AppSize)
                {
                    // Makes sure the app container on the device has /Documents, /Library and /tmp
                    // folders before its entry is recorded.
                    if (_iPod.iPhoneObject.CheckAppDirExsit(app.AppKey, "/Documents") == false)
                    {
                        this._iPod.iPhoneObject.CreateAppDir(app.AppKey, "/Documents");
                    }

                    if (_iPod.iPhoneObject.CheckAppDirExsit(app.AppKey, "/Library") == false)
                    {
                        this._iPod.iPhoneObject.CreateAppDir(app.AppKey, "/Library");
                    }

                    if (_iPod.iPhoneObject.CheckAppDirExsit(app.AppKey, "/tmp") == false)
                    {
                        this._iPod.iPhoneObject.CreateAppDir(app.AppKey, "/tmp");
                    }

                    // The archive source lives under /ApplicationArchives on the device, so that
                    // folder is created if it is missing.
                    if (!_iPod.FileSystem.DirectoryExists("/ApplicationArchives"))
                    {
                        _iPod.FileSystem.CreateDirectory("/ApplicationArchives");
                    }

                    string sss = "";
                    // The types that carry documents (All, DocumentsOnly) are labelled "including
                    // docs" in the file name, and every other type "app only". For example, name
                    // Notes, version 2.1, other type gives "Notes(v2.1-app only).ipa".
                    if (((archiveType == IPhoneConnector.ArchiveTypeEnum.All)
                        || (archiveType == IPhoneConnector.ArchiveTypeEnum.DocumentsOnly)))
                    {
                        sss = "including docs";
                    }
                    else
                    {
                        sss = "app only";
                    }

                    // The app name goes through CorrectFileName before it is used here; the
                    // version is inserted as given.
                    string fileName1 = String.Format("{0}(v{1}-{2}).ipa", DirectoryNameValidater.CorrectFileName(app.AppName), app.Version, sss);

                    targetPath = Path.Combine(exportDirectory, fileName1);

                    // The source is named by the app key, while the target uses the display name;
                    // for example, key abc gives /ApplicationArchives/abc.zip.
                    string fileName = String.Format("/ApplicationArchives/{0}.zip", app.AppKey);
                    sourcePath = fileName;

                    transInfo.FileName = app.AppName;
                    transInfo.SourcePath = sourcePath;
                    transInfo.TargetPath = targetPath;
                    transInfo.AppKey = app.AppKey;
                    transInfo.archiveType = archiveType;
                    FileTransInfoList.Add(transInfo);
                }
                else 
                {
                    break;
                }
            }
            return FileTransInfoList;
        }

        #endregion
        #region 创建导出图书信息
        /// <summary>
        /// 创建导出图书信息
        /// </summary>
        /// <param name="iBooks">图书列表</param>
        /// <param name="targetPath">导出目标路径</param>
        /// <returns></returns>
        public List<FileTransInfo> CreateExportiBooksInfoList(List<LormeMex.Parsers.IBookEntity> iBooks, string targetPath)
        {
            // The shared list is cleared and then filled alongside retList, so after the call both
            // hold the same entries, but the caller receives retList.
            if (FileTransInfoList != null && FileTransInfoList.Count > 0)
            {
                FileTransInfoList.Clear();
            }
            List<FileTransInfo> retList = new List<FileTransInfo>();
            foreach (LormeMex.Parsers.IBookEntity iBook in iBooks)
            {
                FileTransInfo transInfo = new FileTransInfo
                {
                    SourcePath = iBook.FullPath
                };
                // The extension comes from the device path, so a book keeps its format while
                // taking the corrected title as its name; a FullPath ending in .epub with name
                // Title gives Title.epub when CorrectFileName leaves it unchanged.
                string ext = Path.GetExtension(iBook.FullPath);
                string fileName = DirectoryNameValidater.CorrectFileName(iBook.Name) + ext;
                transInfo.TargetPath = Path.Combine(targetPath, fileName);
                transInfo.FileName = fileName;

                // Books get no free-space check; their size and type are copied onto the entry.
                transInfo.FileSize = iBook.BookSize;
                transInfo.FileType = iBook.IBookType;
                FileTransInfoList.Add(transInfo);
                retList.Add(transInfo);
            }
            return retList;
        }
        #endregion
        #region 创建导出iTunes 文件信息
        /// <summary>
        /// 创建导出iTunes 文件信息
        /// </summary>
        /// <param name="tracks"></param>
        /// <param name="targetPath"></param>
        /// <returns></returns>
        public List<FileTransInfo> CreateExportiTunesFileInfoList(List<VelralixParsing.Entity.Track> tracks, string targetPath)
        {
            if (FileTransInfoList != null && FileTransInfoList.Count > 0)
            {
                FileTransInfoList.Clear();
            }
            string directoryPath = "";
            foreach (VelralixParsing.Entity.Track track in tracks)
            {   
                // Free space is read again for each track from the drive root of targetPath, and
                // each track is compared alone, not against the running total.
                DriveInfo driveInfo = new DriveInfo(Path.GetPathRoot(targetPath));
                if (driveInfo.AvailableFreeSpace > track.Size)
                {
                    FileTransInfo fileTransInfo = new FileTransInfo();
                    try
                    {
                        // A missing local file is logged and skipped; continue leaves this
                        // iteration from inside the try without stopping the loop.
                        if (!File.Exists(track.Location))
                        {
                            VelraLixTools.SysLog.LogMessager.WriteInfo("iTunes file not exist" + track.Location);
                            continue;
                        }
                        string ext = Path.GetExtension(track.Location);
                        string fileName = DirectoryNameValidater.CorrectFileName(track.Name);
                        // The name is cut to 30 characters before the extension is added; for
                        // example, a 40-character title of an .mp3 file becomes its first 30
                        // characters plus .mp3.
                        fileName = (fileName.Length > 30) ? fileName.Substring(0, 30) : fileName;
                        fileName += ext;
                        if (_isSupportClassify)
                        {
                            // Each folder level (media type, artist, album) is corrected and cut
                            // to 30 characters, and an empty result falls back to a fixed Unknown
                            // name.
                            string mediaTypeName = DirectoryNameValidater.CorrectFileName(track.MediaType.ToString());
                            mediaTypeName = (mediaTypeName.Length > 30) ? mediaTypeName.Substring(0, 30) : mediaTypeName;


                            string artist = DirectoryNameValidater.CorrectFileName(track.Artist);
                            artist = (artist.Length > 30) ? artist.Substring(0, 30) : artist;
                            string album = DirectoryNameValidater.CorrectFileName(track.Album);
                            album = (album.Length > 30) ? album.Substring(0, 30) : album;
                            if (string.IsNullOrEmpty(mediaTypeName))
                            {
                                mediaTypeName = "Unknowm MediaType";
                            }
                            if (string.IsNullOrEmpty(artist))
                            {
                                artist = "Unknown Artist";
                            }
                            if (string.IsNullOrEmpty(album))
                            {
                                album = "Unknown Album";

                            }
                            // Folders nest as targetPath, then media type, then artist, then
                            // album.
                            directoryPath = Path.Combine(targetPath, mediaTypeName);
                            // If combining with the artist or album name throws, the fixed Unknown
                            // name is used for that level instead, so one bad tag does not stop
                            // the export.
                            try
                            {
                                directoryPath = Path.Combine(directoryPath, artist);
                            }
                            catch
                            {
                              
                                directoryPath = Path.Combine(directoryPath, "Unknown Artist");
                            }
                            try
                            {
                                directoryPath = Path.Combine(directoryPath, album);
                            }
                            catch
                            {
                               
                                directoryPath = Path.Combine(directoryPath, "Unknown Album");
                            }
                            
                        }
                        else
                        {
                            directoryPath = targetPath;
                        }
                        // The folder is created now, before any copy, so the target path below
                        // exists up to the file name.
                        if (!Directory.Exists(directoryPath))
                        {
                            Directory.CreateDirectory(directoryPath);
                        }
                        // The full target goes through CommonTools.GetAvailablePath, and its
                        // result is stored as the target.
                        string newFileName = CommonTools.GetAvailablePath(Path.Combine(directoryPath, fileName));
                        fileTransInfo.SourcePath = track.Location;
                        fileTransInfo.TargetPath = newFileName;
                        this.FileTransInfoList.Add(fileTransInfo);
                    }
                    catch (IOException ex)
                    {
                        // IO errors are logged and rethrown, which ends the whole build; entries
                        // added before the error stay in FileTransInfoList.
                        VelraLixTools.SysLog.LogMessager.WriteInfo("iTunes file exception+" + ex.ToString());
                        throw;
                    }

                }
                else
                {
                    // Too little space ends the loop; tracks listed earlier are kept.
                    VelraLixTools.SysLog.LogMessager.WriteInfo("not enough free space");
                    break;
                }
                
            }
            return FileTransInfoList;
        }
        #endregion
        #region 创建导出Track 记录信息
        /// <summary>
        /// 创建导出Track记录信息
        /// </summary>
        /// <param name="tracks"></param>
        /// <returns></returns>
        public List<FileTransInfo> CreateExportTrackInfoList(List<Track> tracks)
        {
            if (FileTransInfoList != null && FileTransInfoList.Count > 0)
            {
                FileTransInfoList.Clear();
            }

            // Null or empty input returns null rather than an empty list, and the shared list has
            // already been cleared by then, so callers must handle null.
            if (tracks == null || tracks.Count == 0)
            {
                VelraLixTools.SysLog.LogMessager.WriteInfo("Prepare Tracks Is Null.");
                return null;
            }

            _currCount = 0;
            _totalCount = tracks.Count;
            // Free space is taken once, from the drive root of ExportPath; if reading it throws,
            // -1 marks it as unknown.
            string trackLocation = System.IO.Path.GetPathRoot(this.ExportPath);
            Int64 mFreeSpace;
            try
            {
                DriveInfo driveInfo = new DriveInfo(trackLocation);
                mFreeSpace = driveInfo.AvailableFreeSpace;
            }
            catch 
            {
                mFreeSpace = -1;
            }
            // Entries are added only while this flag is true; it turns true once the space check
            // has passed, or at once when free space is unknown, so with -1 every track is taken
            // without a check.
            bool isSpaceError=false;
            if (mFreeSpace == -1)
            {
                isSpaceError = true;
            }
            string ext = "";
            string directoryPath="";
            foreach (Track track in tracks)
            {
                this._currCount++;
                // Reports position before any checks; the third of ten tracks gives "Preparing
                // Data 3/10...".
                if (this.PrepareMessageEvent != null)
                {
                    this.PrepareMessageEvent(string.Format("Preparing Data {0}/{1}...", this._currCount, this._totalCount));
                }
                // While the flag is false, the track is compared with free space. If it fits, the
                // flag turns true and no later track is compared; if not, a message is raised and
                // the loop ends. With 500 bytes free, a first track of 400 bytes sets the flag,
                // while a first track of 600 bytes ends the loop with nothing added.
                if (!isSpaceError)
                {
                    if (mFreeSpace > (long)track.FileSize.ByteCount)
                    {
                        isSpaceError = true;
                    }
                    else
                    {
                        if (this.PrepareMessageEvent != null)
                        {
                            PrepareMessageEvent("Device not enough free space");
                        }
                        VelraLixTools.SysLog.LogMessager.WriteInfo("Device not enough free space");
                        break;
                    }
                }
                if (isSpaceError)
                {
                    // The device path is the device file system's drive letter joined with the
                    // track's relative path.
                    string sourcePath = Path.Combine(_iPod.FileSystem.DriveLetter, track.FilePath);
                    FileTransInfo transInfo = null;
                    // Books and PDF books are expected as folders: they are checked with
                    // DirectoryExists, marked IsDirectory, and their extension comes from the
                    // media type rather than the path.
                    if ((track.MediaType == MediaType.Books) || (track.MediaType == MediaType.PDFBooks))
                    {
                        if (!_iPod.FileSystem.DirectoryExists(sourcePath))
                        {
                            VelraLixTools.SysLog.LogMessager.WriteInfo("directory not exist-------:" + sourcePath);
                            continue;
                        }
                        transInfo = new FileTransInfo();
                        switch (track.MediaType)
                        {
                            case MediaType.Books:
                                ext = ".epub";
                                break;
                            case MediaType.PDFBooks:
                                ext = ".pdf";
                                break;
                        }
                        transInfo.IsDirectory = true;
                    }
                    else
                    {
                        // All other media must exist as files and keep the extension of their
                        // device path.
                        if (!_iPod.FileSystem.FileExists(sourcePath))
                        {
                            VelraLixTools.SysLog.LogMessager.WriteInfo("file not exist-------:" + sourcePath);
                            continue;
                        }
                        transInfo = new FileTransInfo
                        {
                            IsDirectory = false
                        };
                        ext = Path.GetExtension(sourcePath);
                    }

                    // The title is corrected, cut if it is over 255 characters, and then given the
                    // extension chosen above.
                    string fileName = DirectoryNameValidater.CorrectFileName(track.Title);
                    fileName = CheckFileNameIsSupport(fileName) + ext;
                    transInfo.FileName = fileName;
                    transInfo.FileSize = track.FileSize.ByteCount;

                    if (_isSupportClassify)
                    {
                        // Unlike the iTunes export, folder names here are cut only when they are
                        // over 255 characters, through CheckFileNameIsSupport.
                        string mediaTypeName = DirectoryNameValidater.CorrectFileName(track.MediaTypeName);
                        string artist = DirectoryNameValidater.CorrectFileName(track.Artist);
                        string album = DirectoryNameValidater.CorrectFileName(track.Album);

                        if (string.IsNullOrEmpty(mediaTypeName))
                        {
                            mediaTypeName = "Unknowm MediaType";
                        }
                        else {
                            mediaTypeName = CheckFileNameIsSupport(mediaTypeName);                        
                        }
                        if (string.IsNullOrEmpty(artist))
                        {
                            artist = "Unknown Artist";
                        }
                        else
                        {
                            artist = CheckFileNameIsSupport(artist);
                        }
                        if (string.IsNullOrEmpty(album))
                        {
                            album = "Unknown Album";

                        }
                        else
                        {
                            album = CheckFileNameIsSupport(album);
                        }

                        // Each level is created as it is built, so the tree ExportPath, media
                        // type, artist, album exists before the entry is recorded.
                        directoryPath = Path.Combine(this.ExportPath, mediaTypeName);
                        CheckCreateDirectory(directoryPath);
                        directoryPath = Path.Combine(directoryPath, artist);
                        CheckCreateDirectory(directoryPath);

                        directoryPath = Path.Combine(directoryPath, album);
                        CheckCreateDirectory(directoryPath);
                        
                    }
                    else
                    {
                        directoryPath = this.ExportPath;
                    }

                    // Also covers the unclassified case, where the target folder is ExportPath
                    // itself.
                    CheckCreateDirectory(directoryPath);

                    string targetPath = Path.Combine(directoryPath, fileName);


                    transInfo.SourcePath = Path.Combine(_iPod.FileSystem.DriveLetter, track.FilePath);
                    transInfo.TargetPath = targetPath;
                    FileTransInfoList.Add(transInfo);
                }
            }
            return FileTransInfoList;
        }
        #endregion
        #region 创建导出Voice Memo 信息
        /// <summary>
        /// 创建导出Voice Memo 信息
        /// </summary>
        /// <param name="recordList"></param>
        /// <param name="targetPath"></param>
        /// <returns></returns>
        public List<FileTransInfo> CreateExportVoiceMemoInfo(List<RecordingEntry> recordList, string targetPath)
        {
            // Results go into a fresh list, and FileTransInfoList is neither cleared nor filled
            // here; null or empty input returns this empty list.
            List<FileTransInfo> transInfoList = new List<FileTransInfo>();
            if (recordList == null || recordList.Count <= 0)
            {
                VelraLixTools.SysLog.LogMessager.WriteInfo("voice memo export list is null");
                return transInfoList;
            }
            foreach (RecordingEntry record in recordList)
            {
                // Only recordings present on the device are listed; missing ones are logged and
                // skipped.
                if (this._iPod.FileSystem.FileExists(record.Path))
                {
                  
                    DriveInfo driveInfo = new DriveInfo(Path.GetPathRoot(targetPath));
                    // The loop ends at the first recording whose size is not below the free space
                    // on the target drive, keeping those already listed.
                    if (driveInfo.AvailableFreeSpace <= record.Sizelength)
                    {
                        VelraLixTools.SysLog.LogMessager.WriteInfo("export voiceMemo not enough free space" + record.Path);
                        break;
                    }
                    // The target keeps the file name from the device path, while FileName holds
                    // the recording's own name.
                    FileTransInfo transInfo = new FileTransInfo
                    {
                        FileName = record.Name,
                        SourcePath = record.Path,
                        TargetPath = System.IO.Path.Combine(targetPath, System.IO.Path.GetFileName(record.Path)),
                        FileSize = record.Sizelength
                    };
                    transInfoList.Add(transInfo);
                }
                else
                {
                    VelraLixTools.SysLog.LogMessager.WriteInfo("voiceMemo file not exist" + record.Path);
                }
            }
            return transInfoList;
        }
        #endregion
        #region 指定数据转换
        public List<Track> CreateImportITunesFileTracks(List<VelralixParsing.Entity.Track> tracks, Nodes selectedNode, out List<NewTrack> alreadyExistTracks)
        {
            alreadyExistTracks = null;
            _selectedNode = selectedNode;
            List<Track> trackList = new List<Track>();
            List<FileInfo> importedFiles = new List<FileInfo>();
            foreach (VelralixParsing.Entity.Track track in tracks)
            {
                // Each track's Location is wrapped in a FileInfo as a local file path; the import
                // itself runs through CreateImportTracks.
                FileInfo fileInfo = new FileInfo(track.Location);
                importedFiles.Add(fileInfo);
            }

            trackList = CreateImportTracks(importedFiles, _selectedNode, out alreadyExistTracks);

            return trackList;
            
        }
        public List<Track> CreateImportTracks(List<FileInfo> importedFiles, Nodes selectedNode, out List<NewTrack> alreadyExistTracks)
        {
            // Stays null unless at least one file is reported as already on the device.
            alreadyExistTracks = null;
            List<Track> trackList = new List<Track>();
            _selectedNode = selectedNode;
            Track track = null;
            foreach (FileInfo fileInfo in importedFiles)
            {
                // A null analysis result is logged, and that file is skipped.
                NewTrack newTrack = CreateTrack(fileInfo);
                if (newTrack == null)
                {
                    VelraLixTools.SysLog.LogMessager.WriteInfo("mediaInfo analysis media fail------------");
                    continue;
                }
                try
                {
                    // The local file's length is passed along with the new track to the device's
                    // track collection.
                    track = _iPod.Tracks.Add(newTrack, false, fileInfo.Length);
                }
                catch (OutOfDiskSpaceException ex)
                {
                    // Running out of space stops the import and returns the tracks added so far,
                    // without raising an error to the caller.
                    VelraLixTools.SysLog.LogMessager.WriteInfo("out of disk space EX----------" + ex.ToString());
                    return trackList;
                }
                catch (TrackAlreadyExistsException)
                {
                    // Duplicates are not errors: the list is created on the first one, and the
                    // analyzed track is kept so the caller can report it.
                    if (alreadyExistTracks == null)
                    {
                        alreadyExistTracks = new List<NewTrack>();
                    }
                    alreadyExistTracks.Add(newTrack);
                    continue;
                }
                catch (Exception ex)
                {
                    // Any other failure is logged and rethrown, so the tracks added before it are
                    // not returned.
                    VelraLixTools.SysLog.LogMessager.WriteInfo("add track EX-------------" + ex.ToString());
                    throw;
                }
                trackList.Add(track);
            }
            return trackList;
        }

        /// <summary>
        /// Creates the instance on the first call; every later call returns the same object, so its
        /// state is shared by all callers.
        /// </summary>
        public static FileTransInfoGenerator CreateInstence()
        {
            if (_instence == null)
            {
                _instence = new FileTransInfoGenerator();
                return _instence;
            }
            return _instence;
        }
        private NewTrack CreateTrack(FileInfo fileInfo)
        {
            // The default NewTrack is replaced by the analysis result; importEntity marks the file
            // as non-video with media type 0.
            NewTrack newTrack = new NewTrack();

            TrackImportEntity importEntity = new TrackImportEntity
            {
                FilePath = fileInfo.FullName,
                IsVideo = false,
                MediaTypeInt = 0
            };
            try
            {
                // _selectedNode is passed by reference, so the analysis may change the node used
                // for this file and later ones.
                newTrack = UtilTools.AnalyCreateTrack(importEntity, ref this._selectedNode);
            }
            catch (Exception ex)
            {
                VelraLixTools.SysLog.LogMessager.WriteInfo("get media info ex-------------" + ex.ToString());
                // Failures are logged and rethrown to CreateImportTracks, whose general catch logs
                // them and rethrows again.
                throw ex;
            }

            return newTrack;
        }

        public List<NewTrack> GetRepeatedNewTrack(List<NewTrack> insertedNewTrack)
        {
            List<NewTrack> repeatedTrackList = new List<NewTrack>();
            // Compares every device track with every new track on album, artist and title. A new
            // track is added once for each device track it matches, so it can appear more than
            // once, and the work grows with device tracks times new tracks.
            foreach (Track track in this._iPod.Tracks.BindingList)
            {
                foreach (NewTrack newTrack in insertedNewTrack)
                {
                    if (((track.Album == newTrack.Album) && (track.Artist == newTrack.Artist)) && (track.Title == newTrack.Title))
                    {
                        repeatedTrackList.Add(newTrack);
                    }
                }
            }
            return repeatedTrackList;
        }

        public void InitExportData(IPod pod, bool isSupportClassify)
        {
            // Must run before the builders: it creates the shared list, sets the device and the
            // classify flag, and clears DeviceAppList, while ExportPath and IsToiTunes keep their
            // values.
            FileTransInfoList = new List<FileTransInfo>();
      
            _iPod = pod;
            _isSupportClassify = isSupportClassify;
      

            DeviceAppList = null;
        }
        #endregion
    }
}
