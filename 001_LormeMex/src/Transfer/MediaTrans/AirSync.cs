using System;
using System.Collections.Generic;
using LormeMex.CommonEnum;
using LormeMex.Parsers.iTunesDB;

namespace LormeMex.Transfer.MediaTrans
{
    /// <summary>
    /// Runs a host-sync session for deleted tracks, playlists and photos.
    /// </summary>
    public class AirSync : FileImporter
    {
        public delegate void SyncFinishedHandler(IPod ipod);
        public delegate void SyncDeleteItemsHandler(List<Track> tracks);

        public AirSync(IPod ipod, SyncCtrType ctrType, Nodes nodes)
            : base(ipod, ctrType, nodes, new List<NewTrack>())
        {
        }

        public AirSync(IPod ipod, List<Track> tracks, SyncCtrType ctrType, string mediaType)
            : base(ipod, ctrType, Nodes.Category_Music, new List<NewTrack>())
        {
        }

        public AirSync(IPod ipod, SyncCtrType ctrType)
            : base(ipod, ctrType, Nodes.Category_Photos, new List<NewTrack>())
        {
        }

        public event SyncFinishedHandler SyncFinishedEvent
        {
            add { throw new NotImplementedException("[ATH]"); }
            remove { throw new NotImplementedException("[ATH]"); }
        }

        public event SyncDeleteItemsHandler SyncDeleteItemsEvent
        {
            add { throw new NotImplementedException("[ATH]"); }
            remove { throw new NotImplementedException("[ATH]"); }
        }

        /// <summary>
        /// A host sync sends from this computer: every constructor chains to a FileImporter
        /// constructor that sets IsToDevice to false.
        /// </summary>
        public bool IsToDevice
        {
            get { return false; }
        }

        public override bool PrepareData()
        {
            throw new NotImplementedException("[ATH]");
        }

        public override void StartTransfer()
        {
            throw new NotImplementedException("[ATH]");
        }

        public string CreatePlistString(Dictionary<string, object> data)
        {
            throw new NotImplementedException("[ATH]");
        }
    }
}
