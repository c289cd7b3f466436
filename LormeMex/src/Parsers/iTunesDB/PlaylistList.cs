using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// The library's playlists (an mhlp list); the first is the master playlist.
    /// </summary>
    public class PlaylistList : BaseDatabaseElement, IEnumerable<Playlist>
    {
        private byte[] _header = NewHeader("mhlp", 0x5C);
        private readonly List<Playlist> _playlists = new List<Playlist>();

        internal PlaylistList()
        {
        }

        /// <summary>
        /// A list holding only an empty master playlist.
        /// </summary>
        internal PlaylistList(IPod iPod)
        {
            _iPod = iPod;
            Playlist master = new Playlist(iPod) { Name = "iPod" };
            master.IsMaster = true;
            _playlists.Add(master);
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            base.Read(iPod, reader);
            _header = ReadHeader(reader, "mhlp");
            int count = GetInt(_header, 8);
            for (int i = 0; i < count; i++)
            {
                Playlist playlist = new Playlist(iPod);
                playlist.Read(iPod, reader);
                _playlists.Add(playlist);
            }
        }

        internal override void Write(BinaryWriter writer)
        {
            SetInt(_header, 8, _playlists.Count);
            writer.Write(_header);
            foreach (Playlist playlist in _playlists)
            {
                playlist.Write(writer);
            }
        }

        internal override int GetSectionSize()
        {
            return _header.Length + _playlists.Sum(p => p.GetSectionSize());
        }

        public int Count
        {
            get { return _playlists.Count; }
        }

        public Playlist this[int index]
        {
            get { return _playlists[index]; }
        }

        public Playlist Add(long id, string name)
        {
            Playlist playlist = new Playlist(_iPod) { Id = id, Name = name };
            _playlists.Add(playlist);
            _iPod.ITunesDB.IsDirty = true;
            return playlist;
        }

        /// <summary>
        /// A new playlist with a new id; null when the name is empty.
        /// </summary>
        public Playlist Add(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            return Add(_iPod.IdGenerator.GetNewDBId(), name);
        }

        public Playlist GetPlaylistById(long id)
        {
            return _playlists.FirstOrDefault(p => p.Id == id);
        }

        /// <summary>
        /// Removes the playlist, and with deleteTracks its tracks from the library too. The master
        /// playlist stays.
        /// </summary>
        public void Remove(Playlist playlist, bool deleteTracks)
        {
            if (playlist.IsMaster || !_playlists.Remove(playlist))
            {
                return;
            }
            RemovedIds.Add(playlist.Id);
            if (deleteTracks)
            {
                foreach (Track track in playlist.Tracks.ToList())
                {
                    _iPod.ITunesDB.TracksList.Remove(track);
                }
            }
            _iPod.ITunesDB.IsDirty = true;
        }

        /// <summary>
        /// The ids of the playlists removed since the library was read, for the side databases.
        /// </summary>
        internal List<long> RemovedIds { get; } = new List<long>();

        public IEnumerator<Playlist> GetEnumerator()
        {
            return _playlists.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A list section (mhsd) that holds playlists.
    /// </summary>
    internal class PlaylistListContainer : BaseDatabaseElement
    {
        private readonly ListContainerHeader _header;
        private PlaylistList _childSection;

        public PlaylistListContainer(ListContainerHeader parent)
        {
            _header = parent;
        }

        internal PlaylistListContainer(ListContainerHeader parent, PlaylistList playlists)
        {
            _header = parent;
            _childSection = playlists;
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            base.Read(iPod, reader);
            _childSection = new PlaylistList();
            _childSection.Read(iPod, reader);
        }

        internal override void Write(BinaryWriter writer)
        {
            _childSection.Write(writer);
        }

        internal override int GetSectionSize()
        {
            return _header.HeaderSize + _childSection.GetSectionSize();
        }

        internal PlaylistList GetPlaylistList()
        {
            return _childSection;
        }
    }
}
