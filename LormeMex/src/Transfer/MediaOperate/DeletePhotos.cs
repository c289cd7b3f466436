/*
 * Deletes photos from an iPod, either every photo of a list of albums or chosen photos of one
 * album, depending on which constructor built the object. InitProcedure runs on the caller's
 * thread, opens a sync session on the pod and validates the input for the chosen mode. DoProcedure
 * then resets the shared PhotoOperateInfo singleton, queues the photo keys to remove with their
 * album keys, and starts an AirSync delete run whose progress and error messages are forwarded as
 * ProcedureMessageEvent. Completion is reported from OnSyncFinishedEvent, which clears the shared
 * data again and detaches the handlers.
 */
using LormeMex.Parsers.Photo;
using LormeMex.Transfer.MediaOperate;
using LormeMex.Transfer.MediaTrans;
using LormeMex.CommonEnum;
using System;
using System.Collections.Generic;
using System.Linq;
using VelraLixTools.SysLog;

namespace LormeMex.Transfer.MediaOperate
{
    public class DeletePhotos : AbstractProcedure
    {
        private IPod _ipod;
        private List<NewPhotoAlbum> _albumList;
        private AirSync _airSync=null;
        private DelPhotoType _delType;
        private PhotoManager _photoManager;
        /// <summary>
        /// Zero means no album was given; InitProcedure rejects Photos mode in that case.
        /// </summary>
        private int _albumKey = 0;
        private List<int> _photoList = null;

        public DeletePhotos(IPod ipod, PhotoManager photoManager, List<NewPhotoAlbum> albumList)
        {
            // _ipod and the base pod field refer to the same device, so Dispose ends the sync
            // session that InitProcedure opens.
            this.pod = this._ipod = ipod;
            this._albumList = albumList;
            this._photoManager = photoManager;
            this._delType = DelPhotoType.Albums;
        }

        public DeletePhotos(IPod ipod, PhotoManager photoManager, int albumKey, List<int> PhotoList)
        {
            this.pod = this._ipod = ipod;
            this._albumKey = albumKey;
            this._photoList = PhotoList;
            this._photoManager = photoManager;
            _delType = DelPhotoType.Photos;
        }

        /// <summary>
        /// Errors and progress from AirSync are both forwarded as plain procedure messages, not as
        /// ProcedureErrorEvent.
        /// </summary>
        void airSync_FileErrorMessageEvent(string messID, params object[] parms)
        {
            OnProcedureMessageEvent(messID, parms);
        }

        void airSync_FileProgressMessageEvent(string messID, params object[] parms)
        {
            OnProcedureMessageEvent(messID, parms);
        }

        protected override void DoProcedure()
        {
            OnProcedureMessageEvent("Deleting...");
            PhotoOperateInfo opInfo = PhotoOperateInfo.getInstence();
            // Cleared first so the shared singleton holds only the keys queued by this run.
            opInfo.ReleaseData();
            switch (_delType)
            {
                case DelPhotoType.Albums:
                    opInfo.IsDelAlbum = true;
                    foreach (var album in _albumList)
                    {
                        // Albums whose lookup yields null or no keys are skipped, so an empty
                        // album adds nothing to the queue.
                        List<int> photoKeys = _photoManager.GetPhotoKeysByAlbum(album.Key, album.AlbumType);
                        if (photoKeys != null && photoKeys.Count > 0)
                        {
                            opInfo.AddRemovePhotos(photoKeys, album.Key);
                        }
                    }
                    break;
                case DelPhotoType.Photos:
                    // In Photos mode each key is queued on its own, all under the one album key
                    // that InitProcedure checked to be non-zero.
                    opInfo.AlbumKey = _albumKey;
                    opInfo.IsDelAlbum = false;
                    foreach (int photoKey in _photoList)
                    {
                        opInfo.AddRemovePhotos(photoKey, _albumKey);
                    }
                    break;
                default:
                    break;
            }

            // When threadBreak is set no AirSync run is made and completion is reported straight
            // away.
            if (!threadBreak)
            {
                _airSync = new AirSync(_ipod, SyncCtrType.DelFile, Nodes.Category_Photos);
                _airSync.FileErrorMessageEvent += new AbstractProgress.FileErrorMessageHandler(airSync_FileErrorMessageEvent);
                _airSync.FileProgressMessageEvent += new AbstractProgress.FileProgressMessageHandler(airSync_FileProgressMessageEvent);
                // Handlers are attached before PrepareData and StartTransfer so messages from the
                // run reach subscribers; OnSyncFinishedEvent removes them again.
                _airSync.SyncFinishedEvent += new AirSync.SyncFinishedHandler(OnSyncFinishedEvent);
                if (!_airSync.PrepareData())
                {
                    LogMessager.WriteInfo("AirSync Prepare Data Is Error.");
                    // A failed preparation is reported as a completion carrying an error id, not
                    // through ProcedureErrorEvent.
                    OnProcedureCompeleteEvent("MSG_COM_Error");
                    return;
                }
                _airSync.StartTransfer();
            }
            else
            {
                OnProcedureCompeleteEvent("MSG_COM_Completed");
            }
        }

        protected override bool InitProcedure()
        {
            LogMessager.WriteInfo(
                string.Format("-------------------Start Airsync Delete {0}------------------", _delType.ToString())
                );
            OnProcedureMessageEvent("Preparing Data...", null);
            if (_ipod == null)
            {
                OnProcedureCompeleteEvent("MSG_COM_Detect_Data");
                return false;
            }
            else
            {
                // The sync session opens before the remaining checks, so a later false return
                // leaves it open until Dispose calls EndSync through OnDispose.
                _ipod.StartSync();
            }
            if (this._photoManager == null)
            {
                LogMessager.WriteInfo("Photo Manager Is Null.");
                return false;
            }
            switch (_delType)
            {
                case DelPhotoType.Albums:
                    // Albums mode needs a non-empty list; an empty one sets threadBreak and
                    // returns false, so StartProcedure starts no thread.
                    if (this._albumList != null && this._albumList.Count() != 0)
                    {
                        return true;
                    }
                    LogMessager.WriteInfo("Delete Albums Is Null");
                    threadBreak = true;
                    return false;
                case DelPhotoType.Photos:
                    // For example, building with albumKey 0 and photos [5, 7] fails here before
                    // the photo list is even checked.
                    if (this._albumKey == 0)
                    {
                        LogMessager.WriteInfo("Lost Delete Photo Album.");
                        return false;                        
                    }
                    if (this._photoList == null || this._photoList.Count() == 0)
                    {
                        LogMessager.WriteInfo("Delete Photos Is Null");
                        threadBreak = true;
                        return false;
                    }
                    return true;
                default:
                    return false;
            }
        }

        private void OnSyncFinishedEvent(IPod ioad)
        {
            PhotoOperateInfo opInfo = PhotoOperateInfo.getInstence();
            opInfo.ReleaseData();
            // Removing freshly created delegates works because delegate equality compares target
            // and method, so these lines undo the subscriptions made in DoProcedure.
            _airSync.FileErrorMessageEvent -= new AbstractProgress.FileErrorMessageHandler(airSync_FileErrorMessageEvent);
            _airSync.FileProgressMessageEvent -= new AbstractProgress.FileProgressMessageHandler(airSync_FileProgressMessageEvent);
            _airSync.SyncFinishedEvent -= new AirSync.SyncFinishedHandler(OnSyncFinishedEvent);
            OnProcedureCompeleteEvent("MSG_COM_Completed");
            LogMessager.WriteInfo(
                string.Format("-------------------End Airsync Delete {0}------------------", _delType.ToString())
                );
        }
    }
}
