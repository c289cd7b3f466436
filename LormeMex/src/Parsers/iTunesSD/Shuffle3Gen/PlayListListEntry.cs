using System.Collections.Generic;
using System.IO;
using System.Linq;
using LormeMex.Databinding;
using LormeMex.Parsers.iTunesDB;

namespace LormeMex.Parsers.iTunesSD.Shuffle3Gen
{
    /// <summary>
    /// The playlist section (hphs) of a third- or fourth-generation shuffle's iTunesSD: the
    /// playlist counts and each playlist's offset in the file, then the playlists (lphs).
    /// </summary>
    internal class PlayListListEntry : BaseDatabaseElement
    {
        private readonly TrackList _tracks;
        private readonly List<Playlist> _playlists;

        public PlayListListEntry(TrackList tracks, DataBoundList<Playlist> playlists)
        {
            _tracks = tracks;
            _playlists = playlists.ToList();
        }

        internal override void Write(BinaryWriter writer)
        {
            List<PlaylistEntry> entries = _playlists.Select(p => new PlaylistEntry(_tracks, p)).ToList();
            int headerSize = 0x14 + 4 * entries.Count;
            writer.Write("hphs".ToCharArray());
            writer.Write(headerSize);
            writer.Write(entries.Count);
            writer.Write((short)-1);
            writer.Write((short)_playlists.Count(p => !p.IsPodcastPlaylist));
            writer.Write((short)_playlists.Count(p => p.IsMaster));
            writer.Write((short)_playlists.Count(p => !p.IsAudiobookPlaylist));
            long offset = writer.BaseStream.Position + 4 * entries.Count;
            foreach (PlaylistEntry entry in entries)
            {
                writer.Write((int)offset);
                offset += entry.EntrySize;
            }
            foreach (PlaylistEntry entry in entries)
            {
                entry.Write(writer);
            }
        }
    }
}
