using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LormeMex.DataTypes;
using LormeMex.Entity;

namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// One track of the device's music library: an mhit record with its data objects. The fields
    /// of the record that are not understood, and its other data objects, are written back as
    /// they were read.
    /// </summary>
    public class Track : BaseDatabaseElement
    {
        internal IPodTrackSize _fileSize;
        internal IPodTrackLength _trackLength;
        private byte[] _header = NewHeader("mhit", 0x184);
        private List<BaseMHODElement> _mhods = new List<BaseMHODElement>();

        public Track()
        {
            PlaylistPids = new List<long>();
            ArtworkList = new List<ArtworkEntity>();
            IsShow = true;
            _fileSize = new IPodTrackSize(0);
            _trackLength = new IPodTrackLength(0);
            DateAdded = DateTime.Now;
        }

        /// <summary>
        /// The record's id, which playlist items refer to.
        /// </summary>
        internal int UniqueId { get; set; }

        internal DateTime DateAdded { get; set; }

        public string Title { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string AlbumArtist { get; set; }
        public string Genre { get; set; }
        public string Composer { get; set; }
        public string Comment { get; set; }
        public string SortArtist { get; set; }
        public uint Year { get; set; }
        public uint TrackNumber { get; set; }
        public uint DiscNumber { get; set; }
        public uint TotalDiscCount { get; set; }
        public uint AlbumTrackCount { get; set; }
        public uint Bitrate { get; set; }
        public uint SampleRate { get; set; }
        public int AudioChannels { get; set; }
        public int PlayCount { get; set; }
        public TrackRating Rating { get; set; }
        public IPodDateTime DateLastPlayed { get; set; }
        public MediaType MediaType { get; set; }
        public string MediaTypeName
        {
            get { return MediaType.ToString(); }
        }
        public string FileType { get; set; }
        public string FilePath { get; set; }
        public string SrcFilePath { get; set; }
        public long DBId { get; set; }
        public long sqlID { get; set; }
        public string PersistentID { get; set; }
        public string PluginassetID { get; set; }
        public long Item_artist_pid { get; set; }
        public long Album_artist_pid { get; set; }
        public long Album_pid { get; set; }
        public long Artworkcacheid { get; set; }
        public List<long> PlaylistPids { get; private set; }
        public bool IsDirty { get; set; }
        public bool IsShow { get; set; }
        public bool FileIsExist { get; set; }
        public bool IsPurchaseFile { get; set; }
        public bool IsVideo { get; set; }
        public string PurchasesArtworkPath { get; set; }
        public string ArtworkPath { get; set; }
        public string DeviceArtworkPath { get; set; }
        public List<ArtworkEntity> ArtworkList { get; private set; }
        public byte[] ArtworkByteData { get; set; }
        public long BookSize { get; set; }
        public int CollectionKey { get; set; }
        public int StartTime { get; set; }
        public int VolumeAdjustment { get; set; }
        public int BookmarkTime { get; set; }
        public bool RememberPlaybackPosition { get; set; }

        public IPodTrackSize FileSize
        {
            get { return _fileSize; }
        }

        public IPodTrackLength Length
        {
            get { return _trackLength; }
        }

        // Offsets in the mhit record.
        const int UniqueIdAt = 0x10, VisibleAt = 0x14, FileTypeAt = 0x18, RatingAt = 0x1F, SizeAt = 0x24, LengthAt = 0x28,
            TrackNumberAt = 0x2C, TrackCountAt = 0x30, YearAt = 0x34, BitrateAt = 0x38, SampleRateAt = 0x3C, VolumeAt = 0x40,
            StartTimeAt = 0x44, PlayCountAt = 0x50, LastPlayedAt = 0x58, DiscNumberAt = 0x5C, DiscCountAt = 0x60,
            DateAddedAt = 0x68, BookmarkAt = 0x6C, DBIdAt = 0x70, RememberPositionAt = 0xA6, MediaTypeAt = 0xD0;

        static readonly Dictionary<int, string> textTypes = new Dictionary<int, string>
        {
            { 1, "Title" }, { 2, "Location" }, { 3, "Album" }, { 4, "Artist" }, { 5, "Genre" }, { 8, "Comment" },
            { 12, "Composer" }, { 22, "AlbumArtist" }, { 23, "SortArtist" }
        };

        string GetText(int type)
        {
            switch (type)
            {
                case 1: return Title;
                case 2: return FilePath == null ? null : ":" + FilePath.Replace('\\', '/').Trim('/').Replace('/', ':');
                case 3: return Album;
                case 4: return Artist;
                case 5: return Genre;
                case 8: return Comment;
                case 12: return Composer;
                case 22: return AlbumArtist;
                default: return SortArtist;
            }
        }

        void SetText(int type, string value)
        {
            switch (type)
            {
                case 1: Title = value; break;
                case 2: FilePath = value.Trim(':').Replace(':', '\\'); break;
                case 3: Album = value; break;
                case 4: Artist = value; break;
                case 5: Genre = value; break;
                case 8: Comment = value; break;
                case 12: Composer = value; break;
                case 22: AlbumArtist = value; break;
                case 23: SortArtist = value; break;
            }
        }

        static uint Timestamp(DateTime? date)
        {
            return date.HasValue && date.Value.Year > 1904 ? Helpers.GetTimeStampFromDate(date.Value) : 0;
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            base.Read(iPod, reader);
            _header = ReadHeader(reader, "mhit");
            int mhodCount = GetInt(_header, 12);
            _mhods = new List<BaseMHODElement>();
            foreach (int type in textTypes.Keys.Where(t => t != 2))
            {
                SetText(type, "");
            }
            for (int i = 0; i < mhodCount; i++)
            {
                BaseMHODElement mhod = MHODFactory.ReadMHOD(iPod, reader);
                _mhods.Add(mhod);
                if (mhod is UnicodeMHOD && textTypes.ContainsKey(mhod.Type))
                {
                    SetText(mhod.Type, ((UnicodeMHOD)mhod).Data);
                }
            }
            UniqueId = GetInt(_header, UniqueIdAt);
            byte[] code = _header.Skip(FileTypeAt).Take(4).Reverse().ToArray();
            FileType = Encoding.ASCII.GetString(code).Trim('\0', ' ');
            Rating = new TrackRating { Ratingnum = _header[RatingAt] };
            _fileSize = new IPodTrackSize((uint)GetInt(_header, SizeAt));
            _trackLength = new IPodTrackLength((uint)GetInt(_header, LengthAt));
            TrackNumber = (uint)GetInt(_header, TrackNumberAt);
            AlbumTrackCount = (uint)GetInt(_header, TrackCountAt);
            Year = (uint)GetInt(_header, YearAt);
            Bitrate = (uint)GetInt(_header, BitrateAt);
            SampleRate = (uint)GetInt(_header, SampleRateAt) >> 16;
            VolumeAdjustment = GetInt(_header, VolumeAt);
            StartTime = GetInt(_header, StartTimeAt);
            PlayCount = GetInt(_header, PlayCountAt);
            DateLastPlayed = new IPodDateTime((uint)GetInt(_header, LastPlayedAt));
            DiscNumber = (uint)GetInt(_header, DiscNumberAt);
            TotalDiscCount = (uint)GetInt(_header, DiscCountAt);
            uint added = (uint)GetInt(_header, DateAddedAt);
            DateAdded = added == 0 ? DateTime.Now : Helpers.GetDateTimeFromTimeStamp(added);
            BookmarkTime = GetInt(_header, BookmarkAt);
            DBId = _header.Length >= DBIdAt + 8 ? BitConverter.ToInt64(_header, DBIdAt) : 0;
            // The device's SQLite libraries key the track by the same id.
            sqlID = DBId;
            RememberPlaybackPosition = _header.Length > RememberPositionAt && _header[RememberPositionAt] != 0;
            MediaType = (MediaType)GetInt(_header, MediaTypeAt);
            IsVideo = ((int)MediaType & (int)MediaType.Video) != 0;
        }

        /// <summary>
        /// Puts the properties into the record and its text objects.
        /// </summary>
        void Store()
        {
            SetInt(_header, UniqueIdAt, UniqueId);
            SetInt(_header, VisibleAt, 1);
            byte[] code = Encoding.ASCII.GetBytes(((FileType ?? "") + "    ").Substring(0, 4).ToUpperInvariant());
            Array.Reverse(code);
            code.CopyTo(_header, FileTypeAt);
            _header[RatingAt] = (byte)(Rating == null ? 0 : Rating.Ratingnum);
            SetInt(_header, SizeAt, (int)(_fileSize == null ? 0 : _fileSize.ByteCount));
            SetInt(_header, LengthAt, (int)(_trackLength == null ? 0 : _trackLength.MilliSeconds));
            SetInt(_header, TrackNumberAt, (int)TrackNumber);
            SetInt(_header, TrackCountAt, (int)AlbumTrackCount);
            SetInt(_header, YearAt, (int)Year);
            SetInt(_header, BitrateAt, (int)Bitrate);
            SetInt(_header, SampleRateAt, (int)(SampleRate << 16));
            SetInt(_header, VolumeAt, VolumeAdjustment);
            SetInt(_header, StartTimeAt, StartTime);
            SetInt(_header, PlayCountAt, PlayCount);
            SetInt(_header, LastPlayedAt, (int)(DateLastPlayed == null ? 0 : DateLastPlayed.TimeStamp));
            SetInt(_header, DiscNumberAt, (int)DiscNumber);
            SetInt(_header, DiscCountAt, (int)TotalDiscCount);
            SetInt(_header, DateAddedAt, (int)Timestamp(DateAdded));
            SetInt(_header, BookmarkAt, BookmarkTime);
            if (_header.Length >= DBIdAt + 8)
            {
                BitConverter.GetBytes(DBId).CopyTo(_header, DBIdAt);
            }
            if (_header.Length > RememberPositionAt)
            {
                _header[RememberPositionAt] = (byte)(RememberPlaybackPosition ? 1 : 0);
            }
            SetInt(_header, MediaTypeAt, (int)MediaType);
            foreach (int type in textTypes.Keys)
            {
                string text = GetText(type);
                UnicodeMHOD mhod = _mhods.OfType<UnicodeMHOD>().FirstOrDefault(m => m.Type == type);
                if (string.IsNullOrEmpty(text))
                {
                    _mhods.Remove(mhod);
                }
                else if (mhod == null)
                {
                    _mhods.Add(new UnicodeMHOD(type, text));
                }
                else
                {
                    mhod.Data = text;
                }
            }
            SetInt(_header, 12, _mhods.Count);
        }

        internal override void Write(BinaryWriter writer)
        {
            Store();
            SetInt(_header, 8, GetSectionSize());
            writer.Write(_header);
            foreach (BaseMHODElement mhod in _mhods)
            {
                mhod.Write(writer);
            }
        }

        internal override int GetSectionSize()
        {
            Store();
            return _header.Length + _mhods.Sum(m => m.GetSectionSize());
        }

        /// <summary>
        /// Where the track's artwork is: its file on the device when it has one there, else the
        /// local file it was given.
        /// </summary>
        public string GetTrackArtworkPath()
        {
            return string.IsNullOrEmpty(DeviceArtworkPath) ? ArtworkPath : DeviceArtworkPath;
        }

        /// <summary>
        /// Gives the track a local image file as its artwork.
        /// </summary>
        public void SetArtwork(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("No artwork file", path);
            }
            ArtworkPath = path;
            if (_iPod != null && _iPod.ArtworkDB != null)
            {
                _iPod.ArtworkDB.SetArtwork(this, path);
            }
            IsDirty = true;
        }
    }

    /// <summary>
    /// A track's rating.
    /// </summary>
    public class TrackRating
    {
        public int Ratingnum { get; set; }
    }
}
