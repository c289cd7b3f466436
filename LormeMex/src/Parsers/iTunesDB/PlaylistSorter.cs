/*
 * Orders playlists with the master playlist ahead of all others, then the rest by name.
 */
using System;
using System.Collections.Generic;

namespace LormeMex.Parsers.iTunesDB
{
    class PlaylistSorter : IComparer<Playlist>
    {
        public int Compare(Playlist x, Playlist y)
        {
            if (x.IsMaster != y.IsMaster)
                return y.IsMaster.CompareTo(x.IsMaster);

            return x.Name.CompareTo(y.Name);
        } 
    }
}
