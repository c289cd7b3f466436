using System;
using System.Collections.Generic;

namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// One playlist of the library (an mhyp record with its items).
    /// </summary>
    public class Playlist
    {
        public Playlist(IPod iPod)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public long Id
        {
            get { throw new NotImplementedException("[MUSIC]"); }
            set { throw new NotImplementedException("[MUSIC]"); }
        }

        public string Name
        {
            get { throw new NotImplementedException("[MUSIC]"); }
            set { throw new NotImplementedException("[MUSIC]"); }
        }

        public bool IsMaster
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public bool IsPodcastPlaylist
        {
            get { throw new NotImplementedException("[MUSIC]"); }
            set { throw new NotImplementedException("[MUSIC]"); }
        }

        public bool IsAudiobookPlaylist
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public bool IsShow
        {
            set { throw new NotImplementedException("[MUSIC]"); }
        }

        public int TrackCount
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public IEnumerable<Track> Tracks
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public void AddTrack(Track track)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public IEnumerable<PlaylistItem> Items()
        {
            throw new NotImplementedException("[MUSIC]");
        }
    }

    /// <summary>
    /// One entry of a playlist (an mhip record).
    /// </summary>
    public class PlaylistItem
    {
        public bool IsPodcastGroup
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public long GroupDBId
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public int GroupId
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public int PodcastGroupParentId
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public Track Track
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public void ResolveTrack(IPod iPod)
        {
            throw new NotImplementedException("[MUSIC]");
        }
    }
}
