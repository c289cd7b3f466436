using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LormeMex.Databinding;

namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// The library's tracks (the mhlt list).
    /// </summary>
    public class TrackList : BaseDatabaseElement, IEnumerable<Track>
    {
        public int Count
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public Track this[int index]
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public DataBoundList<Track> BindingList
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public Track Add(NewTrack track, bool flag, long transTotalSize)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public Track Add(Track source, long transTotalSize, IPod sourcePod)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public bool Remove(Track track)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public Track FindByDBId(long dbId)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public Track Find(Predicate<Track> match)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public List<Track> FindAll(Predicate<Track> match)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public int GetTrackIndex(Track track)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public IEnumerator<Track> GetEnumerator()
        {
            throw new NotImplementedException("[MUSIC]");
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
