using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LormeMex.CommonEnum;
using LormeMex.Parsers.iTunesCDB.Sync;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Util;
using VelraLixTools.Plist;
using VelraLixTools.SysLog;

namespace LormeMex.Transfer.MediaTrans
{
    /// <summary>
    /// Runs a host-sync session for deleted tracks, playlists and photos: the sync request, then on
    /// ReadyForSync the metadata (iTunesCDB and a Sync_ plist of operations, or the photo sync
    /// plist) with MetadataSyncFinished, and SyncFinishedEvent once the device has finished or
    /// refused.
    /// </summary>
    public class AirSync : FileImporter
    {
        public delegate void SyncFinishedHandler(IPod ipod);
        public delegate void SyncDeleteItemsHandler(List<Track> tracks);

        private readonly IPod _ipod;
        private readonly List<Track> _deleteTracks;

        public AirSync(IPod ipod, SyncCtrType ctrType, Nodes nodes)
            : base(ipod, ctrType, nodes, new List<NewTrack>())
        {
            _ipod = ipod;
        }

        public AirSync(IPod ipod, List<Track> tracks, SyncCtrType ctrType, string mediaType)
            : base(ipod, ctrType, Nodes.Category_Music, new List<NewTrack>())
        {
            _ipod = ipod;
            _deleteTracks = tracks;
        }

        public AirSync(IPod ipod, SyncCtrType ctrType)
            : base(ipod, ctrType, Nodes.Category_Photos, new List<NewTrack>())
        {
            _ipod = ipod;
        }

        public event SyncFinishedHandler SyncFinishedEvent;

        public event SyncDeleteItemsHandler SyncDeleteItemsEvent;

        /// <summary>
        /// A host sync sends from this computer: every constructor chains to a FileImporter
        /// constructor that sets IsToDevice to false.
        /// </summary>
        public bool IsToDevice
        {
            get { return false; }
        }

        private bool IsPhotos
        {
            get { return _nodes == Nodes.Category_Photos; }
        }

        private string DataClass
        {
            get { return IsPhotos ? "Photo" : "Media"; }
        }

        /// <summary>
        /// Opens the session (when none is open) and listens to its messages; false when the
        /// device does not sync this way or the session cannot be opened.
        /// </summary>
        public override bool PrepareData()
        {
            if (!_ipod.DeviceInfo.IsAirSync)
            {
                return false;
            }
            if (_ipod.AthServiceInfo == null && !_ipod.CreateIOS5Service())
            {
                OnSyncCigErrorMsgEvent(-1);
                OnFileErrorMessageEvent("Common_id_36");
                return false;
            }
            _ipod.SendSyncRequestEvent += OnSendSyncRequest;
            _ipod.SendMetadataSyncEvent += OnSendMetadataSync;
            _ipod.SyncCompleteEvent += OnSyncComplete;
            _ipod.SyncFailedEvent += OnSyncFailed;
            return true;
        }

        /// <summary>
        /// Starts listening; the metadata goes out when the device is ready, once per session.
        /// </summary>
        public override void StartTransfer()
        {
            _ipod.ForSync = false;
            _ipod.SyncHandleStep = 1.0;
            _ipod.StartAthListenMessage();
        }

        public string CreatePlistString(Dictionary<string, object> data)
        {
            return PListReadWrite.writeXml(data);
        }

        private unsafe bool OnSendSyncRequest()
        {
            IntPtr dataclasses = CoreFoundationStandIn.Handle(new List<object> { DataClass });
            IntPtr anchors = CoreFoundationStandIn.Handle(new Dictionary<string, object> { { DataClass, "0" } });
            return iTunesAPI.ATHostConnectionSendSyncRequest(_ipod.AthServiceInfo.ThreadValue, dataclasses, anchors, IntPtr.Zero) == 0;
        }

        /// <summary>
        /// Writes the metadata to the device and tells it the metadata is complete.
        /// </summary>
        private bool OnSendMetadataSync(int msgid)
        {
            try
            {
                string local = Path.Combine(_ipod.Session.TempFilesPath, "Sync_00000001.plist");
                if (IsPhotos)
                {
                    if (!new SyncPhotoPlistBuilder(_ipod, false).CreatePlistHeadAndContent(local))
                    {
                        return false;
                    }
                }
                else
                {
                    List<object> operations = Operations();
                    if (_deleteTracks != null && SyncDeleteItemsEvent != null)
                    {
                        SyncDeleteItemsEvent(_deleteTracks);
                    }
                    _ipod.SaveChanges();
                    PListReadWrite.writeXml(new Dictionary<string, object> { { "revision", 1L }, { "timestamp", DateTime.Now }, { "operations", operations } }, local);
                }
                string folder = _ipod.FileSystem.IPodControlPath + "/Sync/" + DataClass;
                if (!_ipod.FileSystem.DirectoryExists(folder))
                {
                    _ipod.FileSystem.CreateDirectory(folder);
                }
                _ipod.FileSystem.CopyFileToDevice(local, folder + "/Sync_00000001.plist");
                IntPtr types = CoreFoundationStandIn.Handle(new Dictionary<string, object> { { DataClass, 1L } });
                IntPtr anchors = CoreFoundationStandIn.Handle(new Dictionary<string, object> { { DataClass, "1" } });
                return iTunesAPI.ATHostConnectionSendMetadataSyncFinished(_ipod.AthServiceInfo.ThreadValue, types, anchors) == 0;
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("Send sync metadata failed: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The media operations: the deleted tracks, or every playlist with its tracks and the
        /// removed playlists.
        /// </summary>
        private List<object> Operations()
        {
            List<object> operations = new List<object>();
            if (_deleteTracks != null)
            {
                SqliteTable_5 library = new SqliteTable_5(_ipod) { TargetDB = _ipod.MediaDBPath };
                if (File.Exists(library.TargetDB ?? "") && library.OpenDataBase())
                {
                    library.ReadDataBasePID();
                    library.GenerateDeleteTracksInfo();
                    library.CloseDB();
                    operations.Add(new Dictionary<string, object> { { "operation", "update_db_info" }, { "pid", library.DbPid } });
                }
                foreach (Track track in _deleteTracks)
                {
                    operations.Add(new Dictionary<string, object> { { "operation", "delete_track" }, { "pid", track.DBId }, { "album_pid", track.Album_pid }, { "artist_pid", track.Item_artist_pid } });
                }
                return operations;
            }
            foreach (long removed in _ipod.Playlists.RemovedIds)
            {
                operations.Add(new Dictionary<string, object> { { "operation", "delete_playlist" }, { "pid", removed } });
            }
            foreach (Playlist playlist in _ipod.Playlists.Where(p => !p.IsMaster))
            {
                operations.Add(new Dictionary<string, object>
                {
                    { "operation", "update_playlist" },
                    { "pid", playlist.Id },
                    { "playlist", new Dictionary<string, object> { { "name", playlist.Name }, { "items", playlist.Tracks.Select(t => (object)t.DBId).ToList() } } }
                });
            }
            return operations;
        }

        private bool OnSyncComplete()
        {
            Finish();
            return true;
        }

        /// <summary>
        /// -2 when the device refused with an error code, -1 when the session broke off.
        /// </summary>
        private void OnSyncFailed(int errorCode)
        {
            OnSyncCigErrorMsgEvent(errorCode > 0 ? -2 : -1);
            OnFileErrorMessageEvent(errorCode > 0 ? "Common_id_35" : "Common_id_36");
            Finish();
        }

        private void Finish()
        {
            _ipod.SendSyncRequestEvent -= OnSendSyncRequest;
            _ipod.SendMetadataSyncEvent -= OnSendMetadataSync;
            _ipod.SyncCompleteEvent -= OnSyncComplete;
            _ipod.SyncFailedEvent -= OnSyncFailed;
            _ipod.NewsCloseSync();
            if (SyncFinishedEvent != null)
            {
                SyncFinishedEvent(_ipod);
            }
        }
    }
}
