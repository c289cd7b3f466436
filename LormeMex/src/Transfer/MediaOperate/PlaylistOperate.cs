/*
 * Performs one playlist change on a device, chosen by the constructor used: add, rename, delete
 * several playlists, or add tracks. InitProcedure checks the inputs for that operation and
 * resolves the target playlist for rename and add-track. Only after those checks pass does it call
 * StartSync. DoProcedure then applies the change in memory. On success, SaveDataToDevice persists
 * it either through an AirSync transfer or through pod.SaveChanges. On failure, the sync is ended
 * without saving. DoProcedure depends on InitProcedure having run first, because _playlistItem is
 * only assigned there.
 */
using System;
using System.Collections.Generic;
using LormeMex.CommonEnum;
using LormeMex.Exceptions;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Transfer.MediaTrans;
using VelraLixTools.SysLog;

namespace LormeMex.Transfer.MediaOperate
{
    public class PlaylistOperate : AbstractProcedure
    {
        /// <summary>
        /// Created only on AirSync devices, inside SaveDataToDevice; its three handlers are
        /// detached again when the sync finishes or when preparation fails.
        /// </summary>
        private AirSync _airsync;
        private bool _isDelTracks;
        private OperateEnum _operateType;
        private long _playlistID;
        /// <summary>
        /// Starts as an empty list, so the Count check in InitProcedure works for instances built
        /// by the constructors that do not set it.
        /// </summary>
        private List<long> _playlistIDList = new List<long>();
        /// <summary>
        /// Resolved by InitProcedure from _playlistID for rename and add-track, and then modified
        /// directly by DoProcedure.
        /// </summary>
        private Playlist _playlistItem;
        private string _playlistName = "";
        private List<Track> _tracks;


        public PlaylistOperate(IPod ipod, string playlistName)
        {
            pod = ipod;
            _operateType = OperateEnum.AddPlaylist;
            _playlistName = playlistName;
        }

        public PlaylistOperate(IPod ipod, List<Track> tracks, long playListID)
        {
            _operateType = OperateEnum.AddTrackToPlaylist;
            pod = ipod;
            _playlistID = playListID;
            _tracks = tracks;
        }

        public PlaylistOperate(IPod ipod, List<long> playListIDs, bool isDelTracks)
        {
            pod = ipod;
            _operateType = OperateEnum.DelPlaylist;
            _playlistIDList = playListIDs;
            _isDelTracks = isDelTracks;
        }

        public PlaylistOperate(IPod ipod, long playlistID, string playlistName)
        {
            pod = ipod;
            _playlistID = playlistID;
            _playlistName = playlistName;
            _operateType = OperateEnum.UpdatePlaylist;
        }

        /// <summary>
        /// Forwards AirSync error messages through OnProcedureMessageEvent, which is the same path
        /// used for progress, not OnProcedureErrorEvent.
        /// </summary>
        private void airsync_FileErrorMessageEvent(string messID, params object[] parms)
        {
            OnProcedureMessageEvent(messID, parms);
        }

        private void airsync_FileProgressMessageEvent(string messID, params object[] parms)
        {
            OnProcedureMessageEvent(messID, parms);
        }

        protected override void DoProcedure()
        {
            // A stop request made before the work starts skips everything, including the EndSync
            // call that the end of this method would otherwise make.
            if (threadBreak)
            {
                LogMessager.WriteInfo("Thread Stop.");
                return;
            }
            bool isPass = true;

            try
            {
                if (_operateType == OperateEnum.AddPlaylist)
                {
                    OnProcedureMessageEvent("MSG_Adding");
                    pod.Playlists.Add(_playlistName);
                }
                else if (_operateType == OperateEnum.UpdatePlaylist)
                {
                    OnProcedureMessageEvent("MSG_Rename");
                    _playlistItem.Name = _playlistName;
                }
                else if (_operateType == OperateEnum.DelPlaylist)
                {
                    // Counters restart so each deletion reports its position. For example, three
                    // IDs produce the messages (1,3), (2,3) and (3,3).
                    currCount = 0;
                    totalCount = _playlistIDList.Count;

                    foreach (long playlistId in _playlistIDList)
                    {
                        currCount++;

                        OnProcedureMessageEvent("MSG_Deleting", currCount, totalCount);

                        // The lookup result is passed straight to Remove, and _isDelTracks decides
                        // whether the playlist's tracks are removed along with it.
                        Playlist playlist = pod.Playlists.GetPlaylistById(playlistId);
                        pod.Playlists.Remove(playlist, _isDelTracks);
                    }
                }
                else if (_operateType == OperateEnum.AddTrackToPlaylist)
                {
                    foreach (Track track in _tracks)
                    {
                        currCount++;

                        OnProcedureMessageEvent("MSG_AddPlayList", track.Title);

                        // A track is linked only if it has a non-zero DBId and the device's track
                        // list finds it. Other tracks are skipped without an error, though they
                        // are still counted and announced.
                        if (track.DBId != 0 && pod.Tracks.FindByDBId(track.DBId) != null)
                            _playlistItem.AddTrack(track);
                    }
                }
            }
            catch (OperationNotAllowedException ex)
            {
                isPass = false;
                // This exception type carries its own message ID and parameters, so the user sees
                // a specific reason instead of the generic unknown-error message used below.
                OnProcedureErrorEvent(ex.MessageId, ex.MsgParas);

                LogMessager.WriteInfo(string.Format("ex Message:{0},StackTrace:{1}", ex.Message, ex.StackTrace));
            }
            catch (Exception exp)
            {
                isPass = false;
                OnProcedureErrorEvent("MSG_SystemError_Unknown_Error");

                LogMessager.WriteInfo(string.Format("ex Message:{0},StackTrace:{1}", exp.Message, exp.StackTrace));
            }

            threadBreak = isPass;

            // On success, SaveDataToDevice persists the change and ends the sync itself. On
            // failure, the sync is ended here and the in-memory change is not saved.
            if (isPass)
                SaveDataToDevice();
            else
                pod.EndSync();
        }

        protected override bool InitProcedure()
        {
            // The start marker is logged before validation, so failed runs also leave a "Start"
            // line in the log.
            WritePlaylistOperateLog(true);

            // Unlike the later checks, a missing device reports completion with a detect-data
            // message and leaves threadBreak untouched.
            if (pod == null)
            {
                LogMessager.WriteInfo("Playlist Operate is error. pod object is null.");

                OnProcedureCompeleteEvent("MSG_COM_Detect_Data");

                return false;
            }

            if (pod.Playlists == null)
            {
                LogMessager.WriteInfo("Device Pod Playlist Collections is null.");

                threadBreak = true;

                return false;
            }

            if (_operateType == OperateEnum.AddPlaylist)
            {
                if (string.IsNullOrEmpty(_playlistName))
                {
                    LogMessager.WriteInfo("Add Playlist is error. playlist Name is null.");

                    threadBreak = true;

                    return false;
                }
            }
            else if (_operateType == OperateEnum.DelPlaylist)
            {
                if (_playlistIDList.Count == 0)
                {
                    LogMessager.WriteInfo("Playlist ID List Is Null.");

                    threadBreak = true;

                    return false;
                }
            }
            else if (_operateType == OperateEnum.UpdatePlaylist || _operateType == OperateEnum.AddTrackToPlaylist)
            {
                // Resolving the playlist here lets a bad ID fail before StartSync, and stores the
                // playlist that DoProcedure will modify.
                _playlistItem = pod.Playlists.GetPlaylistById(_playlistID);
                if (_playlistItem == null)
                {
                    LogMessager.WriteInfo("Not Found Appoint Playlist.");

                    threadBreak = true;

                    return false;
                }

                if (_operateType == OperateEnum.AddTrackToPlaylist && (_tracks == null || _tracks.Count == 0))
                {
                    LogMessager.WriteInfo("Add Track To Playlist error. track is null.");

                    threadBreak = true;

                    return false;
                }
            }

            // Reached only when every check has passed, so a false return never leaves a sync
            // open; it is paired with EndSync in DoProcedure or SaveDataToDevice.
            pod.StartSync();

            return true;
        }

        private void OnSyncFinishedEvent(IPod ipod)
        {
            // Detaching all three handlers stops this AirSync instance from calling back into this
            // object after the transfer ends.
            _airsync.FileErrorMessageEvent -= airsync_FileErrorMessageEvent;
            _airsync.FileProgressMessageEvent -= airsync_FileProgressMessageEvent;
            _airsync.SyncFinishedEvent -= OnSyncFinishedEvent;

            OnProcedureCompeleteEvent("MSG_COM_Completed");

            WritePlaylistOperateLog(false);
        }

        /// <summary>
        /// On AirSync devices the change goes through an AirSync transfer of the playlist category;
        /// on other devices it is written with SaveChanges. EndSync is called at the end of both
        /// branches.
        /// </summary>
        private void SaveDataToDevice()
        {
            if (pod.DeviceInfo.IsAirSync)
            {
                _airsync = new AirSync(pod, SyncCtrType.Playlists,
                                                    Nodes.Category_Playlist);
                // Handlers are attached before PrepareData and StartTransfer, so messages and the
                // finish event raised during the transfer are received.
                _airsync.FileProgressMessageEvent += airsync_FileProgressMessageEvent;
                _airsync.FileErrorMessageEvent += airsync_FileErrorMessageEvent;
                _airsync.SyncFinishedEvent += OnSyncFinishedEvent;

                if (_airsync.PrepareData())
                {
                    _airsync.StartTransfer();
                }
                else
                {
                    // If preparation fails, the handlers are detached and an error event is raised.
                    LogMessager.WriteInfo("AirSync Prepare Data Is Error.");
                    _airsync.FileErrorMessageEvent -= airsync_FileErrorMessageEvent;
                    _airsync.FileProgressMessageEvent -= airsync_FileProgressMessageEvent;
                    _airsync.SyncFinishedEvent -= OnSyncFinishedEvent;
                    OnProcedureErrorEvent("MSG_SystemError_Unknown_Error");
                }
            }
            else
            {
                OnProcedureMessageEvent("MSG_COM_Update_DataBase");
                pod.SaveChanges();

                // On this branch the end marker is logged before completion is reported, whereas
                // OnSyncFinishedEvent reports completion first.
                WritePlaylistOperateLog(false);

                OnProcedureCompeleteEvent("MSG_COM_Completed");
            }

            pod.EndSync();
        }

        /// <summary>
        /// Writes a banner line built from the phase and operation. For example, a start on
        /// DelPlaylist gives "-------------------Start Delete Playlist------------------". An
        /// operation type not listed leaves the operation word empty.
        /// </summary>
        private void WritePlaylistOperateLog(bool isStart)
        {
            string startOrEnd = "";
            string opertype = "";

            if (isStart)
            {
                startOrEnd = "Start";
            }
            else
            {
                startOrEnd = "End";
            }

            switch (_operateType)
            {
                case OperateEnum.AddPlaylist:
                    opertype = "Add";
                    break;
                case OperateEnum.DelPlaylist:
                    opertype = "Delete";
                    break;
                case OperateEnum.UpdatePlaylist:
                    opertype = "Update";
                    break;
                case OperateEnum.AddTrackToPlaylist:
                    opertype = "Add Track To Playlist";
                    break;
            }

            LogMessager.WriteInfo(String.Format("-------------------{0} {1} Playlist------------------", startOrEnd,
                                                opertype));
        }
    }
}
