/*
 * Deletes a list of tracks from a device by one of two paths. For an AirSync device, an AirSync
 * object is built and started, and its events drive the database removal, error reporting and
 * completion. For any other device, the tracks are removed from the track collection at once, the
 * changes are saved and completion is raised. Voice memos skip StartSync and are not removed by
 * RemoveiTunesCDBData. When DoProcedure gets past its stop check, EndSync is called after either
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LormeMex;
using VelraLixTools.SysLog;
using LormeMex.Transfer.MediaTrans;
using LormeMex.Parsers.iTunesDB;

namespace LormeMex.Transfer.MediaOperate
{
    public class DeleteTrack : AbstractProcedure
    {
        /// <summary>
        /// Kept so that OnSyncFinishedEvent can detach its handler from the same AirSync object.
        /// </summary>
        private AirSync _airsync;
        private string MediaType;
        public DeleteTrack(IPod ipod, List<Track> deleteTrackList, string mediaType)
        {
            this.pod = ipod;
            this.DelTracks = deleteTrackList;
            this.MediaType = mediaType;
        }
        protected override void DoProcedure()
        {
            if (!threadBreak)
            {
                if (pod.DeviceInfo.IsAirSync)
                {
                   List<Track> DelPRMtrackList = new List<Track>();
                    // The session receives the same list object as DelTracks, not a copy.
                    pod.Session.DeletedTracks = DelTracks;
                    DelPRMtrackList = DelTracks;
                    _airsync = new AirSync(pod, DelPRMtrackList, SyncCtrType.DelFile,MediaType);
                    // In this path the database edits and the completion event come from these
                    // handlers once the transfer has started.
                    _airsync.SyncDeleteItemsEvent +=
                        new AirSync.SyncDeleteItemsHandler(OnSyncDeleteItemsEvent);
                    _airsync.SyncFinishedEvent +=
                        new AirSync.SyncFinishedHandler(OnSyncFinishedEvent);
                    _airsync.SyncCigErrorMsgEvent +=
                    new AbstractProgress.SyncCigErrorMsgHandler(OnSyncCigErrorMsgEvent);
                    // If preparation fails, completion is raised here and no transfer starts;
                    // EndSync below still runs.
                    if (_airsync.PrepareData())
                    {
                        _airsync.StartTransfer();
                    }
                    else
                    {
                        LogMessager.WriteInfo("AirSync Prepare Data Is Error.");
                        OnProcedureCompeleteEvent("MSG_COM_Completed");
                    }
                }
                else
                {
                    LogMessager.WriteInfo("Remove iTunesCDB database.");
                    RemoveiTunesCDBData(DelTracks);
                    OnProcedureMessageEvent("MSG_COM_Update_DataBase", null);
                    pod.SaveChanges();
                    LogMessager.WriteInfo("-------------------End Delete Tracks------------------  ");
                    OnProcedureCompeleteEvent("MSG_COM_Completed");
                }
                pod.EndSync();
            }
            else
            {
                OnProcedureCompeleteEvent("MSG_COM_Completed");
            }
        }

        protected override bool InitProcedure()
        {
            LogMessager.WriteInfo("-------------------Delete Tracks------------------  ");
            OnProcedureMessageEvent("Preparing Data...", null);
            if (pod != null)
            {
                // Voice memos get no StartSync, and RemoveiTunesCDBData leaves them untouched.
                if (MediaType == LormeMex.CommonEnum.Nodes.Category_VoiceMemos.ToString())
                {

                }
                else
                {
                    pod.StartSync();
                }
            }
            else
            {
                OnProcedureCompeleteEvent("MSG_COM_Detect_Data");
                return false;
            }

            // A null or empty list sets threadBreak and returns false.
            if (DelTracks != null && DelTracks.Count() > 0)
            {
                return true;
            }
            else
            {
                LogMessager.WriteInfo("Delete Tracks Is Null");
                threadBreak = true;
                return false;
            }
        }
        /// <summary>
        /// Converts the AirSync error code to a message key: -2 gives Common_id_35 and -1 gives
        /// Common_id_36. Any other code sends an empty key.
        /// </summary>
        private void OnSyncCigErrorMsgEvent(int errorCode)
        {
            string errormessage = "";
                if (errorCode == -2)
                {
                    errormessage = "Common_id_35";
                }
                else if (errorCode == -1)
                {
                    errormessage = "Common_id_36";
                }

            OnProcedureErrorEvent(errormessage, null);
        }

        private void OnSyncDeleteItemsEvent(List<Track> delTracks)
        {
            this.RemoveiTunesCDBData(delTracks);
        }
        /// <summary>
        /// Clears the pending list and detaches this handler, so a later finish event from the same
        /// AirSync object cannot raise completion again.
        /// </summary>
        private void OnSyncFinishedEvent(IPod ioad)
        {
            DelTracks.Clear();
            this._airsync.SyncFinishedEvent -=
                new AirSync.SyncFinishedHandler(OnSyncFinishedEvent);
            OnProcedureCompeleteEvent("MSG_COM_Completed");
            LogMessager.WriteInfo("-------------------End Airsync Delete Tracks------------------  ");
        }
        /// <summary>
        /// Resets the progress counters to this list and removes one track at a time, reporting
        /// "MSG_Deleting" with the count done and the total. For example, it reports 1 of 3, then 2
        /// of 3. A stop request ends the loop before the next track.
        /// </summary>
        private void RemoveiTunesCDBData(List<LormeMex.Parsers.iTunesDB.Track> delTrackList)
        {
            if (MediaType != LormeMex.CommonEnum.Nodes.Category_VoiceMemos.ToString())
            {
                currCount = 0;
                totalCount = delTrackList.Count;
                for (int i = 0; i < delTrackList.Count; i++)
                {
                    if (threadBreak)
                    {
                        break;
                    }
                    Track voice = delTrackList[i];
                    RemoveTrack(voice);
                    currCount++;
                    OnProcedureMessageEvent("MSG_Deleting", new object[] { currCount, totalCount });
                }
            }
          
        }

        private void RemoveTrack(Track track)
        {
            // Purchased files are not removed from the track collection. They are queued in the
            // session's deleted tracks and reported as removed.
            if (track.IsPurchaseFile)
            {
                pod.Session.DeletedTracks.Add(track);
                OnRemoveCollectionEvent(track.DBId);
                return;
            }

            long trackID = 0;

            // Books, PDF books and ringtones are looked up by PersistentID parsed as a long, with
            // DBId as the fallback when it is empty. A value that is not numeric or is too large
            // for a long makes long.Parse throw, giving -1, and the track is then skipped.
            if (track.MediaType == LormeMex.Parsers.iTunesDB.MediaType.Books ||
                track.MediaType == LormeMex.Parsers.iTunesDB.MediaType.PDFBooks ||
                track.MediaType == LormeMex.Parsers.iTunesDB.MediaType.Ringtone)
            {
                try
                {
                    if (!string.IsNullOrEmpty(track.PersistentID))
                    {
                        trackID = long.Parse(track.PersistentID);
                    }
                    else
                    {
                        trackID = track.DBId;
                    }
                }
                catch
                {
                    trackID = -1;
                }
            }
            else
            {
                trackID = track.DBId;
            }

            if (trackID != -1)
            {
                Track iTrack = pod.Tracks.FindByDBId(trackID);
                if (iTrack != null)
                {
                    if (pod.Tracks.Remove(iTrack) == true)
                    {
                        // Records the media type of each removed track. The removal event carries
                        // the original track's DBId even when the lookup used PersistentID.
                        rebindSet.Add(track.MediaType);
                        OnRemoveCollectionEvent(track.DBId);

                    }
                    else
                    {
                        LogMessager.WriteInfo("Remove Track Is Error.");
                    }
                }
                else
                {
                    LogMessager.WriteInfo("Not Find Track.");
                }
            }
        }
    }
}
