using System;
using System.Collections;
using System.Collections.Generic;

namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// The library's playlists.
    /// </summary>
    public class PlaylistList : IEnumerable<Playlist>
    {
        public int Count
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public Playlist this[int index]
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public Playlist Add(long id, string name)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public Playlist Add(string name)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public Playlist GetPlaylistById(long id)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public void Remove(Playlist playlist, bool deleteTracks)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public IEnumerator<Playlist> GetEnumerator()
        {
            throw new NotImplementedException("[MUSIC]");
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
