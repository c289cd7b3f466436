using System;

namespace LormeMex.Parsers.SyncPlaylist
{
    /// <summary>
    /// Writes the playlists into the iTunesCDB side databases of iOS 5 and later.
    /// </summary>
    public class SyncPlaylistToCDB_AboveIOS5 : ISyncPlaylistToCDB
    {
        public SyncPlaylistToCDB_AboveIOS5(IPod iPod)
        {
            throw new NotImplementedException("[SIDEDB]");
        }

        public void CleanUp()
        {
            throw new NotImplementedException("[SIDEDB]");
        }

        public void StartSync()
        {
            throw new NotImplementedException("[SIDEDB]");
        }
    }

    /// <summary>
    /// Writes the playlists into the iTunesCDB side databases of iOS 4.
    /// </summary>
    public class SyncPlaylistToCDB_BelowIOS5 : ISyncPlaylistToCDB
    {
        public SyncPlaylistToCDB_BelowIOS5(IPod iPod)
        {
            throw new NotImplementedException("[SIDEDB]");
        }

        public void CleanUp()
        {
            throw new NotImplementedException("[SIDEDB]");
        }

        public void StartSync()
        {
            throw new NotImplementedException("[SIDEDB]");
        }
    }

    /// <summary>
    /// Writes the playlists into the iTunesCDB side databases before iOS 4.
    /// </summary>
    public class SnycPlaylistToCDB_BelowIOS4 : ISyncPlaylistToCDB
    {
        public SnycPlaylistToCDB_BelowIOS4(IPod iPod)
        {
            throw new NotImplementedException("[SIDEDB]");
        }

        public void CleanUp()
        {
            throw new NotImplementedException("[SIDEDB]");
        }

        public void StartSync()
        {
            throw new NotImplementedException("[SIDEDB]");
        }
    }
}
