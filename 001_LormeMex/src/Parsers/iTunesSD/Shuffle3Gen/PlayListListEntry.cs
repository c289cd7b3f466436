using System;
using System.IO;
using LormeMex.Databinding;
using LormeMex.Parsers.iTunesDB;

namespace LormeMex.Parsers.iTunesSD.Shuffle3Gen
{
    /// <summary>
    /// The playlist section (hphs) of a third- or fourth-generation shuffle's iTunesSD.
    /// </summary>
    internal class PlayListListEntry : BaseDatabaseElement
    {
        public PlayListListEntry(TrackList tracks, DataBoundList<Playlist> playlists)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        internal override void Write(BinaryWriter writer)
        {
            throw new NotImplementedException("[MUSIC]");
        }
    }
}
