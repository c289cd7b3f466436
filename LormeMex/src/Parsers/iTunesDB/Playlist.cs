using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// One playlist of the library: an mhyp record with its data objects and items. Fields not
    /// understood, and data objects other than the name, are written back as they were read.
    /// </summary>
    public class Playlist : BaseDatabaseElement
    {
        const int HiddenAt = 0x14, TimestampAt = 0x18, IdAt = 0x1C, StringCountAt = 0x28, PodcastAt = 0x2A, SpecialKindAt = 0x50;
        const int AudiobooksKind = 5;

        private byte[] _header = NewHeader("mhyp", 0x6C);
        private readonly List<BaseMHODElement> _mhods = new List<BaseMHODElement>();
        private readonly List<PlaylistItem> _items = new List<PlaylistItem>();
        private bool _isShow = true;

        public Playlist(IPod iPod)
        {
            _iPod = iPod;
            SetInt(_header, TimestampAt, (int)Helpers.GetTimeStampFromDate(DateTime.Now));
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            base.Read(iPod, reader);
            _header = ReadHeader(reader, "mhyp");
            int mhodCount = GetInt(_header, 12);
            int itemCount = GetInt(_header, 16);
            for (int i = 0; i < mhodCount; i++)
            {
                _mhods.Add(MHODFactory.ReadMHOD(iPod, reader));
            }
            for (int i = 0; i < itemCount; i++)
            {
                PlaylistItem item = new PlaylistItem();
                item.Read(iPod, reader);
                _items.Add(item);
            }
        }

        internal override void Write(BinaryWriter writer)
        {
            SetInt(_header, 8, GetSectionSize());
            SetInt(_header, 12, _mhods.Count);
            SetInt(_header, 16, _items.Count);
            if (_header.Length >= StringCountAt + 2)
            {
                BitConverter.GetBytes((short)_mhods.OfType<UnicodeMHOD>().Count()).CopyTo(_header, StringCountAt);
            }
            writer.Write(_header);
            foreach (BaseMHODElement mhod in _mhods)
            {
                mhod.Write(writer);
            }
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].Write(writer, i);
            }
        }

        internal override int GetSectionSize()
        {
            return _header.Length + _mhods.Sum(m => m.GetSectionSize()) + _items.Sum(i => i.GetSectionSize());
        }

        public long Id
        {
            get { return _header.Length >= IdAt + 8 ? BitConverter.ToInt64(_header, IdAt) : 0; }
            set { BitConverter.GetBytes(value).CopyTo(_header, IdAt); }
        }

        public string Name
        {
            get
            {
                UnicodeMHOD title = _mhods.OfType<UnicodeMHOD>().FirstOrDefault(m => m.Type == 1);
                return title == null ? null : title.Data;
            }
            set
            {
                UnicodeMHOD title = _mhods.OfType<UnicodeMHOD>().FirstOrDefault(m => m.Type == 1);
                if (title == null)
                {
                    _mhods.Insert(0, new UnicodeMHOD(1, value));
                }
                else
                {
                    title.Data = value;
                }
                if (_iPod != null && _iPod.ITunesDB != null)
                {
                    _iPod.ITunesDB.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// The master playlist holds every track; it is the one marked hidden.
        /// </summary>
        public bool IsMaster
        {
            get { return _header[HiddenAt] == 1; }
            internal set { _header[HiddenAt] = (byte)(value ? 1 : 0); }
        }

        public bool IsPodcastPlaylist
        {
            get { return _header.Length >= PodcastAt + 2 && BitConverter.ToInt16(_header, PodcastAt) == 1; }
            set { BitConverter.GetBytes((short)(value ? 1 : 0)).CopyTo(_header, PodcastAt); }
        }

        /// <summary>
        /// The special playlist of audiobooks (kind 5 of the playlists iTunes makes for each kind of
        /// media).
        /// </summary>
        public bool IsAudiobookPlaylist
        {
            get { return _header.Length >= SpecialKindAt + 2 && BitConverter.ToInt16(_header, SpecialKindAt) == AudiobooksKind; }
        }

        /// <summary>
        /// Whether the playlist is shown; only this program's view of it, not stored.
        /// </summary>
        public bool IsShow
        {
            set { _isShow = value; }
        }

        public int TrackCount
        {
            get { return _items.Count(i => !i.IsPodcastGroup); }
        }

        /// <summary>
        /// The playlist's tracks, in order; items whose track is not in the library are left out.
        /// </summary>
        public IEnumerable<Track> Tracks
        {
            get
            {
                List<Track> tracks = new List<Track>();
                foreach (PlaylistItem item in _items.Where(i => !i.IsPodcastGroup))
                {
                    item.ResolveTrack(_iPod);
                    if (item.Track != null)
                    {
                        tracks.Add(item.Track);
                    }
                }
                return tracks;
            }
        }

        public void AddTrack(Track track)
        {
            _items.Add(new PlaylistItem(track));
            if (_iPod != null && _iPod.ITunesDB != null)
            {
                _iPod.ITunesDB.IsDirty = true;
            }
        }

        internal void RemoveTrack(Track track)
        {
            _items.RemoveAll(i => !i.IsPodcastGroup && i.TrackId == track.UniqueId);
        }

        public IEnumerable<PlaylistItem> Items()
        {
            return _items;
        }
    }

    /// <summary>
    /// One entry of a playlist (an mhip record): a track, or in a podcast playlist the group that
    /// a podcast's episodes belong to.
    /// </summary>
    public class PlaylistItem : BaseDatabaseElement
    {
        const int GroupFlagAt = 0x10, GroupIdAt = 0x14, TrackIdAt = 0x18, TimestampAt = 0x1C, GroupParentAt = 0x20;

        private byte[] _header = NewHeader("mhip", 0x4C);
        private readonly List<BaseMHODElement> _mhods = new List<BaseMHODElement>();
        private Track _track;

        internal PlaylistItem()
        {
        }

        internal PlaylistItem(Track track)
        {
            _track = track;
            SetInt(_header, TrackIdAt, track.UniqueId);
            SetInt(_header, TimestampAt, (int)Helpers.GetTimeStampFromDate(DateTime.Now));
            _mhods.Add(new PlaylistPositionMHOD(0));
        }

        internal int TrackId
        {
            get { return _track != null ? _track.UniqueId : GetInt(_header, TrackIdAt); }
        }

        public bool IsPodcastGroup
        {
            get { return GetInt(_header, GroupFlagAt) != 0; }
        }

        public int GroupId
        {
            get { return GetInt(_header, GroupIdAt); }
        }

        public long GroupDBId
        {
            get { return GroupId; }
        }

        public int PodcastGroupParentId
        {
            get { return GetInt(_header, GroupParentAt); }
        }

        public Track Track
        {
            get { return _track; }
        }

        /// <summary>
        /// Finds the item's track in the device's library.
        /// </summary>
        public void ResolveTrack(IPod iPod)
        {
            if (_track == null && iPod != null && iPod.ITunesDB != null && iPod.ITunesDB.TracksList != null)
            {
                _track = iPod.ITunesDB.TracksList.FindByUniqueId(GetInt(_header, TrackIdAt));
            }
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            base.Read(iPod, reader);
            _header = ReadHeader(reader, "mhip");
            int mhodCount = GetInt(_header, 12);
            for (int i = 0; i < mhodCount; i++)
            {
                _mhods.Add(MHODFactory.ReadMHOD(iPod, reader));
            }
        }

        /// <summary>
        /// Writes the item at the given position of its playlist.
        /// </summary>
        internal void Write(BinaryWriter writer, int position)
        {
            if (_track != null)
            {
                SetInt(_header, TrackIdAt, _track.UniqueId);
            }
            foreach (PlaylistPositionMHOD mhod in _mhods.OfType<PlaylistPositionMHOD>())
            {
                mhod.Position = position;
            }
            SetInt(_header, 8, GetSectionSize());
            SetInt(_header, 12, _mhods.Count);
            writer.Write(_header);
            foreach (BaseMHODElement mhod in _mhods)
            {
                mhod.Write(writer);
            }
        }

        internal override int GetSectionSize()
        {
            return _header.Length + _mhods.Sum(m => m.GetSectionSize());
        }
    }
}
