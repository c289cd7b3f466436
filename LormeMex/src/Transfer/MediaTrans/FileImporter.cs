/*
 * Adds media to a device's track database and then copies the media files onto it, reporting each
 * file's outcome to the shared result collection and to progress events. The source can be a list
 * of NewTrack items, optionally joined to an existing playlist by ID, a dictionary of playlist
 * names to NewTrack lists, or the tracks and playlists of a second device. PrepareData must run
 * first: it picks currPod, checks the input, calls StartSync and subscribes to file-system events.
 * StartTransfer then creates every database record, copies the files one by one, removes the
 * records whose copy did not succeed, and saves. If the work is cancelled or the save throws
 * before the database is written, the copied files are deleted; the method ends with EndSync and
 * OnDispose, and the two methods share currPod, _plItem and _successTracks.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using VelraLixTools.SysLog;
using LormeMex.Parsers.iTunesDB;
using LormeMex.IPodDevice;
using LormeMex.IPodDevice.FileSystems;
using LormeMex.Exceptions;
using LormeMex.Converter.DeviceConfig;
using LormeMex.Transfer.ResultData;
using LormeMex.CommonEnum;
using VelraLixTools.Plist;

namespace LormeMex.Transfer.MediaTrans
{
    /// <summary>
    /// Exactly one of three import modes is active per instance, fixed by the constructor through
    /// IsToDevice and IsAddPlaylist; IsToDevice is tested first wherever the mode is chosen.
    /// </summary>
    public class FileImporter : AbstractProgress
    {
        #region 席簅圍嶲

        /// <summary>
        /// 蜊蕀硌硅拸僅・
        /// </summary>
        public FileImporter(IPod ipod, SyncCtrType ctrType, Nodes nodes, Dictionary<string, List<NewTrack>> playlists)
        {
            // Playlist-dictionary mode: each key becomes a new playlist on the source device,
            // which is also the destination here because IsToDevice is false.
            sourcePod = ipod;
            CtrType = ctrType;
            _nodes = nodes;
            _playlists = playlists;
            IsToDevice = false;

            IsAddPlaylist = true;
        }

        /// <summary>
        /// 蜊蕀硌硅拸僅・
        /// </summary>
        public FileImporter(IPod ipod, SyncCtrType ctrType, Nodes nodes, List<NewTrack> tracks)
        {
            // Plain track-list mode: _playlistID keeps its default of 0, so PrepareData never
            // looks up a playlist and the tracks join none.
            sourcePod = ipod;
            CtrType = ctrType;
            _nodes = nodes;
            _tracks = tracks;
            IsToDevice = false;

            IsAddPlaylist = false;
        }

        /// <summary>
        /// 蜊蕀硌硅拸僅・
        /// </summary>
        public FileImporter(IPod ipod, IPod tPod, SyncCtrType ctrType, Nodes nodes, Dictionary<string, object> syncDatas)
        {
            // Device-to-device mode: tracks are written into tPod and their files read from ipod.
            // AddTrackToTracks reads syncDatas["playlist"] as a List<Playlist> and
            // syncDatas["media"] as a List<Track>.
            sourcePod = ipod;
            targetPod = tPod;
            CtrType = ctrType;
            _nodes = nodes;
            _syncDatas = syncDatas;
            IsToDevice = true;

            IsAddPlaylist = false;
        }

        /// <summary>
        /// 蜊蕀硌硅拸僅・
        /// </summary>
        public FileImporter(IPod ipod, SyncCtrType ctrType, Nodes nodes, List<NewTrack> tracks, Int64 playlistID)
        {
            // Track-list mode with a target playlist: a nonzero playlistID makes PrepareData
            // resolve _plItem, and every added track is then appended to it. An ID of 0 behaves
            // exactly like the plain track-list constructor.
            sourcePod = ipod;
            CtrType = ctrType;
            _nodes = nodes;
            _tracks = tracks;
            _playlistID = playlistID;
            IsToDevice = false;
            IsAddPlaylist = false;
        }

        /// <summary>
        /// Creates database records on currPod for every item in _tracks but copies no files;
        /// StartTransfer copies them afterwards using the returned list. Each item is handled in
        /// its own try block, so one failure records a skip or failure entry and the loop goes on.
        /// The cancel flag is checked before each item, so cancelling keeps the records already
        /// made.
        /// </summary>
        private List<Track> AddNewTrackToTracks()
        {
            List<Track> retList = new List<Track>();
            foreach (NewTrack item in _tracks)
            {
                if (threadBreak) break;
                // Reset for each item, so a failure before FileName is read is recorded under an
                // empty name rather than the previous item's name.
                string fileName = "";
                try
                {
                    fileName = item.FileName;

                    // Both checks run before Tracks.Add; if either throws, the catch blocks below
                    // record the item and no record is created for it.
                    CheckImportFileType(item.DBMediaType.ToString());

                    CalculateFileSize(item.FilePath);

                    // Tracks.Add can return null without throwing; such items get no result entry
                    // and are not in the returned list, so they are never copied.
                    Track track = currPod.Tracks.Add(item, false, transTotalSize);
                    if (track != null)
                    {
                        if (!string.IsNullOrEmpty(track.ArtworkPath))
                        {
                            // An artwork failure is only logged; the track is still kept, added to
                            // the playlist and copied.
                            try
                            {
                                track.SetArtwork(track.ArtworkPath);
                            }
                            catch (Exception ex111)
                            {
                                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex111.StackTrace, ex111.Message), LogMessager.LogMessageType.Error);
                            }
                        }

                        // _plItem is non-null only when the fourth constructor supplied an ID that
                        // PrepareData found on the device.
                        if (_plItem != null)
                        {
                            _plItem.AddTrack(track);
                        }
                        retList.Add(track);
                    }
                }
                catch (OutOfDiskSpaceException)
                {
                    // Recorded under the device name rather than the file name; the loop does not
                    // stop, so every later item is still tried and may add another out-of-space
                    // entry.
                    string devicename = currPod.DeviceInfo.DeviceName;
                    ResultDataManager.getInstence().AddSkipToCollection(devicename, "Ex_OutOfDiskSpace");
                    LogMessager.WriteInfo(string.Format("Your device {0} does not have enough free space.", devicename));
                    OnFileErrorMessageEvent("Ex_OutOfDiskSpace", devicename);
                }
                catch (TrackAlreadyExistsException)
                {
                    ResultDataManager.getInstence().AddSkipToCollection(fileName, "MSG_TranResult_Skiped_Existed");
                    OnFileErrorMessageEvent("MSG_TranResult_Skiped_Existed", fileName);
                }
                catch (OperationNotAllowedException)
                {
                    ResultDataManager.getInstence().AddSkipToCollection(fileName, "Ex_Op_NotAllowed_File_Invalided");
                    OnFileErrorMessageEvent("MSG_TranResult_Skiped_Existed", fileName);
                }
                catch (Exception ex)
                {
                    // Any other exception marks the item failed; the event carries no file name,
                    // so only the log line holds the message.
                    ResultDataManager.getInstence().AddFailedToCollection(fileName);
                    OnFileErrorMessageEvent("MSG_TranResult_UnknownFailed", null);
                    LogMessager.WriteInfo("Create AirSync Track Is Failed! Exception:" + ex.Message);
                }
            }
            return retList;
        }

        /// <summary>
        /// Playlist-dictionary mode: creates one playlist per key, then a record for each of its
        /// tracks, which is also appended to that playlist. If Playlists.Add returns null, every
        /// track under that key is passed over with no result entry. The cancel flag is checked
        /// only between playlists, so a playlist already started is finished.
        /// </summary>
        private List<Track> AddPlaylistToTracks()
        {
            List<Track> retList = new List<Track>();
            foreach (KeyValuePair<string, List<NewTrack>> item in _playlists)
            {
                if (threadBreak) break;
                Playlist playlist = currPod.Playlists.Add(item.Key);
                if (playlist != null)
                {
                    foreach (NewTrack newitem in item.Value)
                    {
                        string fileName = "";
                        try
                        {
                            // Same per-track steps and error mapping as AddNewTrackToTracks; a
                            // failure affects only this track, and its playlist stays on the
                            // device even if every one of its tracks fails.
                            fileName = newitem.FileName;

                            CheckImportFileType(newitem.DBMediaType.ToString());
                            CalculateFileSize(newitem.FilePath);

                            Track track = currPod.Tracks.Add(newitem, false, transTotalSize);
                            if (track != null)
                            {
                                if (!string.IsNullOrEmpty(track.ArtworkPath))
                                {
                                    try
                                    {
                                        track.SetArtwork(track.ArtworkPath);
                                    }
                                    catch (Exception ex111)
                                    {
                                        LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex111.StackTrace, ex111.Message), LogMessager.LogMessageType.Error);
                                    }
                                }

                                if (playlist != null)
                                {
                                    playlist.AddTrack(track);
                                }

                                retList.Add(track);
                            }
                        }
                        catch (OutOfDiskSpaceException)
                        {
                            string devicename = currPod.DeviceInfo.DeviceName;
                            ResultDataManager.getInstence().AddSkipToCollection(devicename, "Ex_OutOfDiskSpace");
                            LogMessager.WriteInfo(string.Format("Your device {0} does not have enough free space.", devicename));
                            OnFileErrorMessageEvent("Ex_OutOfDiskSpace", devicename);
                        }
                        catch (TrackAlreadyExistsException)
                        {
                            ResultDataManager.getInstence().AddSkipToCollection(fileName, "MSG_TranResult_Skiped_Existed");
                            OnFileErrorMessageEvent("MSG_TranResult_Skiped_Existed", fileName);
                        }
                        catch (OperationNotAllowedException)
                        {
                            ResultDataManager.getInstence().AddSkipToCollection(fileName, "Ex_Op_NotAllowed_File_Invalided");
                            OnFileErrorMessageEvent("MSG_TranResult_Skiped_Existed", fileName);
                        }
                        catch (Exception ex)
                        {
                            ResultDataManager.getInstence().AddFailedToCollection(fileName);
                            OnFileErrorMessageEvent("MSG_TranResult_UnknownFailed", null);
                            LogMessager.WriteInfo("Create AirSync Track Is Failed! Exception:" + ex.Message);
                        }
                    }

                }
            }
            return retList;
        }
        /// <summary>
        /// 浶楊霜迋摨笅顢橈磚椪・
        /// </summary>
        /// <returns></returns>
        private List<Track> AddTrackToTracks()
        {
            // Device-to-device mode. Playlists are recreated by name first, so each track can be
            // joined to them as soon as its record exists. playlistMap pairs each new target
            // playlist (key) with the source playlist it copies (value). The cancel flag is not
            // checked here, so every media item is processed.
            List<Track> retList = new List<Track>();
            Dictionary<Playlist, Playlist> playlistMap = new Dictionary<Playlist, Playlist>();

            //濗娖瑪椪
            if (_syncDatas.ContainsKey("playlist"))
            {
                // The value must be a List<Playlist>; the 'as' cast yields null for any other
                // type.
                List<Playlist> playlists = _syncDatas["playlist"] as List<Playlist>;
                foreach (Playlist item in playlists)
                {
                    // A playlist whose Add returns null gets no map entry, so no track is joined
                    // to a copy of it.
                    Playlist addItem = currPod.Playlists.Add(item.Name);
                    if (addItem != null)
                    {
                        playlistMap.Add(addItem, item);
                    }
                }
            }

            //雲珹
            if (_syncDatas.ContainsKey("media"))
            {
                List<Track> tracks = _syncDatas["media"] as List<Track>;
                foreach (Track item in tracks)
                {
                    // Built lazily at most once per track and then reused for every playlist in
                    // the map.
                    Predicate<Track> match = null;
                    string fileName = "";
                    try
                    {
                        //藉DbId斐雄ⅴ緱寞鼓撻⑽
                        string ext = "";
                        // Example: Title "Intro" with a FilePath ending in ".mp3" gives
                        // "Intro.mp3"; an empty FilePath gives just "Intro". This name is used
                        // only in result entries and events.
                        if (!string.IsNullOrEmpty(item.FilePath))
                        {
                            ext = System.IO.Path.GetExtension(item.FilePath);
                        }
                        fileName = item.Title + ext;

                        // The size comes from the source track's stored byte count, since the
                        // source file is on the other device and not on the local disk.
                        CalculateFileSize(item.FileSize.ByteCount);
                        // The new ID from the target's generator overwrites the DBId on the source
                        // Track object itself; VerifyImportTracks later matches records by this
                        // ID.
                        item.DBId = currPod.IdGenerator.GetNewDBId();
                        CheckImportFileType(item.MediaType.ToString());

                        item.DeviceArtworkPath = item.GetTrackArtworkPath();

                        // Passing sourcePod lets the target record be built from the source
                        // device's track.
                        Track addItem = currPod.Tracks.Add(item, transTotalSize, sourcePod);
                        if (addItem != null)
                        {
                            // StartTransfer reads this path on sourcePod's file system and copies
                            // it to the new record's FilePath on the target.
                            addItem.SrcFilePath = item.FilePath;
                            if (playlistMap != null && playlistMap.Count > 0)
                            {
                                foreach (KeyValuePair<Playlist, Playlist> dict in playlistMap)
                                {
                                    if (dict.Value.Tracks != null && dict.Value.Tracks.Count() > 0)
                                    {
                                        if (match == null)
                                        {
                                            // Membership is matched on Title, Artist and Genre
                                            // only. Example: a source playlist holding a track
                                            // "A"/"X"/"Pop" makes every imported track with those
                                            // same three values join its copy, including
                                            // duplicates from different files.
                                            match = p => (p.Title == item.Title && p.Artist == item.Artist && p.Genre == item.Genre);
                                        }
                                        if (dict.Value.Tracks.ToList().Find(match) != null)
                                        {
                                            dict.Key.AddTrack(addItem);
                                        }
                                    }

                                }
                            }
                            retList.Add(addItem);
                        }
                        else
                        {
                            // A null result is reported as an unknown error, with no file name and
                            // no entry in the result collection.
                            OnFileErrorMessageEvent("MSG_SystemError_Unknown_Error");
                        }
                    }
                    catch (OutOfDiskSpaceException)
                    {
                        string devicename = currPod.DeviceInfo.DeviceName;
                        ResultDataManager.getInstence().AddSkipToCollection(devicename, "Ex_OutOfDiskSpace");
                        LogMessager.WriteInfo(string.Format("Your device {0} does not have enough free space.", devicename));
                        OnFileErrorMessageEvent("Ex_OutOfDiskSpace", devicename);
                    }
                    catch (TrackAlreadyExistsException)
                    {
                        ResultDataManager.getInstence().AddSkipToCollection(fileName, "MSG_TranResult_Skiped_Existed");
                        OnFileErrorMessageEvent("MSG_TranResult_Skiped_Existed", fileName);
                    }
                    catch (OperationNotAllowedException)
                    {
                        ResultDataManager.getInstence().AddSkipToCollection(fileName, "Ex_Op_NotAllowed_File_Invalided");
                        OnFileErrorMessageEvent("MSG_TranResult_Skiped_Existed", fileName);
                    }
                    catch (Exception ex)
                    {
                        ResultDataManager.getInstence().AddFailedToCollection(fileName);
                        OnFileErrorMessageEvent("MSG_TranResult_UnknownFailed", null);
                        LogMessager.WriteInfo("Create AirSync Track Is Failed! Exception:" + ex.Message);
                    }
                }


                //骰巚魔腣赽忩腣龼僅・
                if (currPod.IdGenerator != null)
                {
                    // Runs once, after every media item has been processed, and only when the
                    // "media" key exists.
                    currPod.IdGenerator.CleanNewFileNames();
                }
            }


            return retList;
        }

        /// <summary>
        /// 紨遵茗
        /// </summary>
        /// <returns></returns>
        private string GetExecuteClssName()
        {
            // Gives the lower-cased full name of the runtime type, e.g.
            // "LormeMex.Transfer.MediaTrans.FileImporter" becomes
            // "lormemex.transfer.mediatrans.fileimporter". Because GetType reports the derived
            // type, a derived class whose name ends in "airsync" skips the file-system event
            // wiring in PrepareData and its removal in StartTransfer.
            string name = "";
            try
            {
                name = this.GetType().ToString();
            }
            catch
            {
                name = "FileImporter";
            }

            return name.ToLower();
        }
        protected override void OnDispose()
        {
            // _tracks is the list object passed to the constructor, so clearing it empties the
            // caller's list as well. GC.Collect then forces a full collection before the base
            // disposal runs.
            _configPlist = null;
            if (_tracks != null)
            {
                _tracks.Clear();
            }
            GC.Collect();
            base.OnDispose();
        }

        /// <summary>
        /// Only the size of the chunk just copied is forwarded; the running totals are ignored, so
        /// listeners are expected to add the values up.
        /// </summary>
        void OnFileCopyProgress(long totalsize, long copiedsize, int copysize)
        {
            OnProgressValueEvent(copysize);
        }

        public override bool PrepareData()
        {
            // currPod is the destination: the second device in device-to-device mode, otherwise
            // the source device. StartTransfer cannot run until this is set.
            if (IsToDevice)
            {
                this.currPod = targetPod;
            }
            else
            {
                this.currPod = sourcePod;
            }

            // Every early exit reports a file count of 0 before returning false, so listeners see
            // an empty transfer instead of waiting for one.
            if (currPod == null)
            {
                OnTransferFileCountEvent(0);
                return false;
            }

            if (currPod.MediaDamage)
            {
                OnTransferFileCountEvent(0);
                OnFileErrorMessageEvent("MSG_COM_Device_Database_Damaged", new object[]{currPod.DeviceInfo.DeviceName});
                LogMessager.WriteInfo("Device Media DataBase Damage.");
                return false;
            }
            // The collection checked matches the mode that StartTransfer will run; an empty or
            // null collection stops the import here.
            if (IsToDevice)
            {
                if (_syncDatas == null || _syncDatas.Count == 0)
                {
                    LogMessager.WriteInfo("Prepare Import Data Is Null.");
                    OnTransferFileCountEvent(0);
                    return false;
                }

            }
            else if (IsAddPlaylist)
            {
                if (_playlists == null || _playlists.Count == 0)
                {
                    LogMessager.WriteInfo("Prepare Import Data Is Null.");
                    OnTransferFileCountEvent(0);
                    return false;
                }
            }
            else
            {
                if (_tracks == null || _tracks.Count == 0)
                {
                    LogMessager.WriteInfo("Prepare Import Data Is Null.");
                    OnTransferFileCountEvent(0);
                    return false;
                }
            }

            // A playlist ID that is not found is not reported; whatever GetPlaylistById returns is
            // kept in _plItem.
            if (_playlistID != 0 && currPod.Playlists != null)
            {
                _plItem = currPod.Playlists.GetPlaylistById(_playlistID);
            }

            // Paired with EndSync at the end of StartTransfer; it runs only once every check above
            // has passed.
            currPod.StartSync();

            if (!GetExecuteClssName().EndsWith("airsync"))
            {
                // The same GetExecuteClssName test guards the removal in StartTransfer. Removing a
                // new delegate instance works because C# delegate removal matches on target and
                // method.
                this.currPod.FileSystem.FileCopyProgress += new FileCopyProgressHandler(OnFileCopyProgress);
                this.currPod.FileSystem.SyncCancelled += new EventHandler(OnSyncCancelled);
            }

            _configPlist = new ConfigPlist(this.currPod);

            return true;

        }

        /// <summary>
        /// Rolls back copied files: clears the success collection, then for every track in
        /// _successTracks whose file is still on the device, records it as skipped (isSkip true, on
        /// cancel) or failed, and deletes the file. A delete error is only logged and the remaining
        /// files are still processed.
        /// </summary>
        private void ResetImportData(bool isSkip)
        {
            ResultDataManager result = ResultDataManager.getInstence();
            result.SuccessCollection.Clear();
            if (_successTracks.Count > 0)
            {
                foreach (Track item in _successTracks)
                {
                    // The track's FilePath is relative to the device root, so it is joined to the
                    // drive letter before the existence check and the delete.
                    string fileName = System.IO.Path.Combine(currPod.FileSystem.DriveLetter, item.FilePath);
                    if (currPod.FileSystem.FileExists(fileName))
                    {
                        string fullName = GetFileName(item.FilePath, item.Title);
                        if (isSkip)
                        {
                            result.AddSkipToCollection(fullName);
                        }
                        else
                        {
                            result.AddFailedToCollection(fullName);
                        }
                        try
                        {
                            this.currPod.FileSystem.DeleteFile(fileName);
                        }
                        catch (Exception ex111)
                        {
                            LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex111.StackTrace, ex111.Message), LogMessager.LogMessageType.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a plist of the ringtone tracks to the session's temp folder and copies it onto
        /// the device. Nothing is written when the list holds no ringtones. StartTransfer calls it
        /// only after SaveChanges.
        /// </summary>
        protected void SaveRingtonePlist(List<Track> completedTracks)
        {
            if (completedTracks.Count > 0)
            {
                List<Track> ringTracks = completedTracks.FindAll(t =>
               {
                   return t.MediaType == MediaType.Ringtone;
               });
                if (ringTracks != null && ringTracks.Count > 0)
                {
                    string path = System.IO.Path.Combine(currPod.Session.TempFilesPath, "Ringtones.plist");
                    WriteRingtongPlist(path, ringTracks);
                    // The destination is built by string concatenation, so DriveLetter has to end
                    // with a path separator for the path to be valid.
                    currPod.FileSystem.CopyFileToDevice(path, currPod.FileSystem.DriveLetter + "iTunes_Control/iTunes/Ringtones.plist");
                }
            }

        }

        /// <summary>
        /// 螅陓斛衾
        /// </summary>
        public override void StartTransfer()
        {
            // Phase one creates every database record for the current mode; phase two below copies
            // each record's file, so TotalItem counts records, not the input items.
            List<Track> addTracks = new List<Track>();
            if (IsToDevice)
            {
                addTracks = AddTrackToTracks();
            }
            else if (IsAddPlaylist)
            {
                addTracks = AddPlaylistToTracks();
            }
            else
            {
                addTracks = AddNewTrackToTracks();
            }

            OnStartProgressEvent();

            string transferFile = "";

            CurrentItem = 0;
            TotalItem = addTracks.Count;

            OnTransferFileCountEvent(TotalItem);

            // After a cancel, every remaining track is recorded as skipped; CurrentItem is not
            // advanced and no total-progress message is sent for it.
            foreach (Track track in addTracks)
            {
                transferFile = GetFileName(track.SrcFilePath, track.Title);
                if (threadBreak)
                {
                    ResultDataManager.getInstence().AddSkipToCollection(transferFile);
                    continue;
                }
                CurrentItem = CurrentItem + 1;

                OnProgressFileNameEvent(transferFile);
                try
                {
                    string srcfile;
                    if (IsToDevice)
                    {
                        //ipod component to other ipod component
                        string srcpath = System.IO.Path.Combine(sourcePod.DriveLetter, track.SrcFilePath);
                        srcfile = track.SrcFilePath;
                    }
                    else
                    {
                        srcfile = track.SrcFilePath;
                    }

                    //---------source file path combine filesystem driveletter---------
                    if (IsToDevice)
                    {
                        // Both the existence check and the copy use SrcFilePath relative to the
                        // source device; the target path is the new record's FilePath under the
                        // target's drive. The progress handler is attached only for the length of
                        // the copy.
                        if (sourcePod.FileSystem.FileExists(track.SrcFilePath))
                        {
                            targetPod.FileSystem.FileCopyProgress += new FileCopyProgressHandler(OnFileCopyProgress);
                            targetPod.FileSystem.CopyFileDeviceBetween(track.SrcFilePath,
                                System.IO.Path.Combine(currPod.FileSystem.DriveLetter, track.FilePath),
                                sourcePod.DriveLetter, targetPod.DriveLetter, sourcePod.FileSystem.GetProvider());

                            targetPod.FileSystem.FileCopyProgress -= new FileCopyProgressHandler(OnFileCopyProgress);
                        }
                        else
                        {
                            LogMessager.WriteInfo("between device error:source file not exist:" + track.SrcFilePath);
                            throw new System.IO.FileNotFoundException("between device error:source file not exist:" + track.SrcFilePath);
                        }

                    }
                    else
                    {
                        // In the local modes SrcFilePath is a path on the local disk, checked with
                        // System.IO rather than the device file system.
                        if (System.IO.File.Exists(track.SrcFilePath))
                        {
                            currPod.FileSystem.FileCopyProgress += new FileCopyProgressHandler(OnFileCopyProgress);
                            currPod.FileSystem.CopyFileToDevice(srcfile, System.IO.Path.Combine(currPod.FileSystem.DriveLetter, track.FilePath));
                            currPod.FileSystem.FileCopyProgress -= new FileCopyProgressHandler(OnFileCopyProgress);
                        }
                        else
                        {
                            LogMessager.WriteInfo("import file to device error:source file not exist:" + track.SrcFilePath);
                            throw new System.IO.FileNotFoundException("import file to device error:source file not exist:" + track.SrcFilePath);
                        }
                    }
                    // Reached only after the copy returns; _successTracks then drives
                    // verification, the save, the ringtone plist and any rollback.
                    _successTracks.Add(track);
                    ResultDataManager.getInstence().AddSuccessToCollection(transferFile);
                    track.FileIsExist = true;
                    OnTrackCreateCompletedEvent(track);
                }
                catch (Exception ex)
                {
                    // A failed copy leaves the track out of _successTracks, so VerifyImportTracks
                    // later removes its database record.
                    ResultDataManager.getInstence().AddFailedToCollection(transferFile);
                    LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
                }
                OnFileTotalProgressMessageEvent("MSG_COM_Total_Progress", new object[] { CurrentItem, TotalItem });
            }
            bool isSaved = false;
            bool isDbSaved = false;

            OnFileProgressMessageEvent("MSG_COM_Update_DataBase", null);
            try
            {
                // On cancel nothing is saved and ResetImportData(true) deletes the files already
                // copied, reporting them as skipped.
                if (!threadBreak)
                {
                    VerifyImportTracks(addTracks);
                    // SaveChanges runs only when at least one file was copied; with none, nothing
                    // is saved and nothing needs deleting.
                    if (_successTracks.Count > 0)
                    {
                        currPod.SaveChanges();
                        isDbSaved = true;

                        //娌迗梓醴
                        if (OperateTypeDict.ContainsKey(MediaType.Ringtone.ToString()))
                        {
                            SaveRingtonePlist(_successTracks);
                        }
                    }
                }
                else
                {
                    ResetImportData(true);
                }
                // isSaved stays false only when an exception is thrown. If that happens before the
                // database is saved, ResetImportData deletes the copied files and reports them as
                // failed; after the save the files stay, as the saved database lists them.
                isSaved = true;

            }
            catch (SQLiteOperationException ex)
            {
                isSaved = false;
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
            }
            catch (Exception ex)
            {
                isSaved = false;
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
            }

            if (!isSaved && !isDbSaved)
            {
                ResetImportData(false);
            }

            // The completion event is raised before the event handlers are removed and before
            // EndSync, and OnDispose then empties the caller's track list.
            OnFileProgressCompleteEvent("MSG_COM_Transfer_Completed", false, null);
            if (!GetExecuteClssName().EndsWith("airsync"))
            {
                this.currPod.FileSystem.FileCopyProgress -= new FileCopyProgressHandler(OnFileCopyProgress);
                this.currPod.FileSystem.SyncCancelled -= new EventHandler(OnSyncCancelled);
            }
            EndSync();
            OnDispose();
        }

        /// <summary>
        /// 咡沓誧逋杻笢
        /// </summary>
        /// <param name="completedTracks"></param>
        private void VerifyImportTracks(List<Track> completedTracks)
        {
            // Removes from the device database every record in completedTracks whose DBId matches
            // no track in _successTracks, i.e. those whose copy failed or was skipped. Example:
            // records with DBIds 1, 2 and 3 where copies of 1 and 3 succeeded remove only record
            // 2. Matches are collected first and removed afterwards.
            List<Track> delTrackList = new List<Track>();
            foreach (Track item in completedTracks)
            {
                Predicate<Track> match = null;
                if (match == null)
                {
                    match = t => (t.DBId == item.DBId);
                }
                if (_successTracks.Find(match) == null)
                {
                    delTrackList.Add(item);
                }
            }
            foreach (Track item in delTrackList)
            {
                currPod.Tracks.Remove(item);
            }
            delTrackList.Clear();
        }

        /// <summary>
        /// 遡遣歙糾Plist
        /// </summary>
        /// <param name="Path"></param>
        /// <param name="RtTracks"></param>
        private void WriteRingtongPlist(string Path, List<Track> RtTracks)
        {
            // Builds {"Ringtones": {fileName: {GUID, Name, Purchased, Total Time}}} and writes it
            // as XML. Only the file-name-to-entry map is filled per track; the outer key is added
            // once at the end.
            Dictionary<string, Object> ringDict = new Dictionary<string, Object>();
            Dictionary<string, Object> ringDictChild = new Dictionary<string, Object>();
            foreach (Track item in RtTracks)
            {
                Dictionary<string, Object> child = new Dictionary<string, Object>();
                string dbID = "";
                try
                {
                    // The GUID is the DBId in lower-case hexadecimal: 255 becomes "ff", and a
                    // negative ID gives its 16-digit two's-complement form.
                    dbID = Convert.ToString(item.DBId, 16);
                }
                catch
                {
                    LogMessager.WriteInfo("Convert DBID 16 Is Failed.");
                    dbID = "";
                }

                child.Add("GUID", dbID);
                child.Add("Name", item.Title);
                child.Add("Purchased", false);
                child.Add("Total Time", item.Length.MilliSeconds);

                try
                {
                    // The entry key is the text after the last backslash. A FilePath with no
                    // backslash, or with one only at index 0, yields no entry; a repeated file
                    // name makes Add throw, which is logged, so the later track is dropped.
                    int index = item.FilePath.LastIndexOf("\\");
                    if (index > 0)
                    {
                        ringDictChild.Add(item.FilePath.Substring(index + 1), child);
                    }
                }
                catch (Exception)
                {
                    LogMessager.WriteInfo("Get tong File Name Is Failed.");
                }


            }
            // With no entries no file is written, and only a log line records it.
            if (ringDictChild.Count > 0)
            {
                ringDict.Add("Ringtones", ringDictChild);
                try
                {
                    PListReadWrite.writeXml(ringDict, Path);
                }
                catch (Exception ex)
                {
                    LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
                }
            }
            else
            {
                LogMessager.WriteInfo("Create Ringtong Dictionary Is Null.");
            }
        }

        #endregion

        #region 曹桶謗擠

        /// <summary>
        /// The device that receives the tracks in the local modes, and the device files are read
        /// from in device-to-device mode.
        /// </summary>
        private IPod sourcePod;
        /// <summary>
        /// Set only by the device-to-device constructor; it is the destination there.
        /// </summary>
        private IPod targetPod;
        /// <summary>
        /// 腔倒デン笢
        /// </summary>
        protected long _playlistID;
        /// <summary>
        /// 腔倒デン笢
        /// </summary>
        protected Playlist _plItem;
        /// <summary>
        /// Chooses playlist-dictionary mode, but only when IsToDevice is false.
        /// </summary>
        private bool IsAddPlaylist;
        private SyncCtrType _syncCtrType = SyncCtrType.None;
        /// <summary>
        /// 腔倒デ耀崝悵昴嚏雄笢
        /// </summary>
        private List<Track> _successTracks = new List<Track>();

        private ConfigPlist _configPlist;

        /// <summary>
        /// 雄揭燴閱埖憩腔誹萸輛傖
        /// </summary>
        protected Nodes _nodes;

        /// <summary>
        /// Holds the "playlist" and "media" lists read by AddTrackToTracks in device-to-device
        /// mode.
        /// </summary>
        private Dictionary<string, Object> _syncDatas;
        /// <summary>
        /// The caller's own list; OnDispose clears it at the end of StartTransfer.
        /// </summary>
        private List<NewTrack> _tracks;
        /// <summary>
        /// Device-to-device mode; when true it takes precedence over IsAddPlaylist in PrepareData
        /// and StartTransfer.
        /// </summary>
        private bool IsToDevice;
        /// <summary>
        /// Playlist name to the tracks to import into it; used only when IsAddPlaylist is true.
        /// </summary>
        private Dictionary<string, List<NewTrack>> _playlists;


        #endregion
    }
}
