using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LormeMex.Databinding;
using LormeMex.DataTypes;
using LormeMex.Exceptions;

namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// The library's tracks (the mhlt list).
    /// </summary>
    public class TrackList : BaseDatabaseElement, IEnumerable<Track>
    {
        private byte[] _header = NewHeader("mhlt", 0x5C);
        private readonly DataBoundList<Track> _tracks = new DataBoundList<Track>();

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            base.Read(iPod, reader);
            _header = ReadHeader(reader, "mhlt");
            int count = GetInt(_header, 8);
            for (int i = 0; i < count; i++)
            {
                Track track = new Track();
                track.Read(iPod, reader);
                _tracks.Add(track);
            }
        }

        internal override void Write(BinaryWriter writer)
        {
            SetInt(_header, 8, _tracks.Count);
            writer.Write(_header);
            foreach (Track track in _tracks)
            {
                track.Write(writer);
            }
        }

        internal override int GetSectionSize()
        {
            return _header.Length + _tracks.Sum(t => t.GetSectionSize());
        }

        public int Count
        {
            get { return _tracks.Count; }
        }

        public Track this[int index]
        {
            get { return _tracks[index]; }
        }

        public DataBoundList<Track> BindingList
        {
            get { return _tracks; }
        }

        /// <summary>
        /// Adds a file to the library under a new device path, unless it is already there (the same
        /// title, artist, album and length; allowDuplicate lets it in all the same), it is not a
        /// file, or the transfer it belongs to (transTotalSize bytes) does not fit on the device.
        /// The file itself is copied by the caller, from the track's SrcFilePath to its FilePath.
        /// </summary>
        public Track Add(NewTrack track, bool allowDuplicate, long transTotalSize)
        {
            if (string.IsNullOrEmpty(track.FilePath) || !File.Exists(track.FilePath))
            {
                throw new OperationNotAllowedException("Ex_Op_NotAllowed_File_Invalided", track.FilePath ?? "");
            }
            string title = string.IsNullOrEmpty(track.Title) ? Path.GetFileNameWithoutExtension(track.FilePath) : track.Title;
            Track added = new Track
            {
                Title = title,
                Artist = track.Artist,
                Album = track.Album,
                AlbumArtist = track.AlbumArtist,
                Genre = track.Genre,
                Composer = track.Composer,
                Comment = track.Comments,
                Year = track.Year,
                TrackNumber = track.TrackNumber,
                DiscNumber = track.DiscNumber,
                TotalDiscCount = track.TotalDiscCount,
                AlbumTrackCount = track.AlbumTrackCount,
                Bitrate = track.Bitrate,
                SampleRate = (uint)track.SampleRate,
                AudioChannels = track.AudioChannels,
                PlayCount = track.PlayCount,
                Rating = new TrackRating { Ratingnum = track.Rating },
                DateLastPlayed = new IPodDateTime(track.LastPlayedInt),
                MediaType = track.DBMediaType,
                IsVideo = track.IsVideo ?? false,
                ArtworkPath = track.ArtworkFile,
                SrcFilePath = track.FilePath
            };
            added._fileSize = new IPodTrackSize((uint)new FileInfo(track.FilePath).Length);
            added._trackLength = new IPodTrackLength(track.Length);
            added.DBId = _iPod.IdGenerator.GetNewDBId();
            return Insert(added, Path.GetExtension(track.FilePath), allowDuplicate, transTotalSize);
        }

        /// <summary>
        /// Adds a track of another device under a new device path, as Add(NewTrack, …) does.
        /// </summary>
        public Track Add(Track source, long transTotalSize, IPod sourcePod)
        {
            Track added = new Track
            {
                Title = source.Title,
                Artist = source.Artist,
                Album = source.Album,
                AlbumArtist = source.AlbumArtist,
                Genre = source.Genre,
                Composer = source.Composer,
                Comment = source.Comment,
                SortArtist = source.SortArtist,
                Year = source.Year,
                TrackNumber = source.TrackNumber,
                DiscNumber = source.DiscNumber,
                TotalDiscCount = source.TotalDiscCount,
                AlbumTrackCount = source.AlbumTrackCount,
                Bitrate = source.Bitrate,
                SampleRate = source.SampleRate,
                AudioChannels = source.AudioChannels,
                PlayCount = source.PlayCount,
                Rating = source.Rating,
                DateLastPlayed = source.DateLastPlayed,
                MediaType = source.MediaType,
                IsVideo = source.IsVideo,
                FileType = source.FileType,
                StartTime = source.StartTime,
                VolumeAdjustment = source.VolumeAdjustment,
                BookmarkTime = source.BookmarkTime,
                RememberPlaybackPosition = source.RememberPlaybackPosition,
                ArtworkPath = source.ArtworkPath,
                DeviceArtworkPath = source.DeviceArtworkPath,
                SrcFilePath = source.FilePath,
                DBId = source.DBId
            };
            added._fileSize = source.FileSize;
            added._trackLength = source.Length;
            return Insert(added, Path.GetExtension(source.FilePath ?? ""), false, transTotalSize);
        }

        Track Insert(Track added, string extension, bool allowDuplicate, long transTotalSize)
        {
            _iPod.AssertIsWritable();
            if (!allowDuplicate)
            {
                Track existing = _tracks.FirstOrDefault(t => string.Equals(t.Title, added.Title, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(t.Artist ?? "", added.Artist ?? "", StringComparison.OrdinalIgnoreCase)
                    && string.Equals(t.Album ?? "", added.Album ?? "", StringComparison.OrdinalIgnoreCase)
                    && t.Length.MilliSeconds == added.Length.MilliSeconds);
                if (existing != null)
                {
                    throw new TrackAlreadyExistsException("Ex_TrackAlreadyExists", existing, added.Title);
                }
            }
            if (transTotalSize > _iPod.DeviceInfo.TotalDataAvailable)
            {
                throw new OutOfDiskSpaceException("Ex_OutOfDiskSpace");
            }
            if (string.IsNullOrEmpty(added.FileType))
            {
                added.FileType = extension.TrimStart('.').ToUpperInvariant();
            }
            added._iPod = _iPod;
            added.UniqueId = _tracks.Count == 0 ? 1 : _tracks.Max(t => t.UniqueId) + 1;
            added.FilePath = _iPod.IdGenerator.GetNewFilePath(extension);
            added.IsDirty = true;
            added.FileIsExist = true;
            _tracks.Add(added);
            Playlist master = _iPod.ITunesDB.PlaylistsList.FirstOrDefault(p => p.IsMaster);
            if (master != null)
            {
                master.AddTrack(added);
            }
            _iPod.ITunesDB.IsDirty = true;
            return added;
        }

        /// <summary>
        /// Takes the track out of the library and out of every playlist.
        /// </summary>
        public bool Remove(Track track)
        {
            if (!_tracks.Contains(track))
            {
                return false;
            }
            foreach (Playlist playlist in _iPod.ITunesDB.PlaylistsList)
            {
                playlist.RemoveTrack(track);
            }
            _tracks.AllowRemove = true;
            _tracks.Remove(track);
            _tracks.AllowRemove = false;
            _iPod.ITunesDB.IsDirty = true;
            // Without AirSync nothing else removes the track's file from the device.
            string file = track.FilePath == null ? null : Path.Combine(_iPod.FileSystem.DriveLetter, track.FilePath);
            if (!_iPod.DeviceInfo.IsAirSync && file != null && _iPod.FileSystem.FileExists(file))
            {
                _iPod.FileSystem.DeleteFile(file);
            }
            return true;
        }

        public Track FindByDBId(long dbId)
        {
            return _tracks.FirstOrDefault(t => t.DBId == dbId);
        }

        internal Track FindByUniqueId(int id)
        {
            return _tracks.FirstOrDefault(t => t.UniqueId == id);
        }

        public Track Find(Predicate<Track> match)
        {
            return _tracks.Find(match);
        }

        public List<Track> FindAll(Predicate<Track> match)
        {
            return _tracks.FindAll(match);
        }

        public int GetTrackIndex(Track track)
        {
            return _tracks.IndexOf(track);
        }

        public IEnumerator<Track> GetEnumerator()
        {
            return _tracks.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
