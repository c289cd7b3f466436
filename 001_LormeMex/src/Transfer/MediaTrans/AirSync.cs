using System;

namespace LormeMex.Transfer.MediaTrans
{
    /// <summary>
    /// Runs a host-sync session for deleted tracks, playlists and photos.
    /// </summary>
    public class AirSync
    {
        public delegate void SyncFinishedHandler(IPod ipod);

        public event SyncFinishedHandler SyncFinishedEvent
        {
            add { throw new NotImplementedException("[ATH]"); }
            remove { throw new NotImplementedException("[ATH]"); }
        }
    }
}
