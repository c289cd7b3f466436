using System;
using System.Collections.Generic;

namespace LormeMex.ParsesSqlite
{
    /// <summary>
    /// Reads the playlists of the MediaLibrary database of iOS 7 and later.
    /// </summary>
    internal class MediaLibraryParse_IOS7
    {
        public MediaLibraryParse_IOS7(IPod iPod)
        {
            throw new NotImplementedException("[SIDEDB]");
        }

        public List<PlaylistFromSqlite> PlaylistList
        {
            get { throw new NotImplementedException("[SIDEDB]"); }
        }

        public void QueryMediaLibrary()
        {
            throw new NotImplementedException("[SIDEDB]");
        }

        public void CloseDB()
        {
            throw new NotImplementedException("[SIDEDB]");
        }
    }
}
