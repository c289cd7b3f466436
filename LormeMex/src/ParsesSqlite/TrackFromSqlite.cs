/*
 * Property bag for one music or video track. Each public property reads and writes its own private
 * field with no checks, so any range or consistency rules on these values rest with the code that
 * fills the object. String fields start as empty strings, and numeric and flag fields start at
 * zero and false. The IPodDateTime, IPodTrackSize and IPodTrackLength fields hold their type's
 * default until assigned. No property derives its value from another, so related values must be
 * set together by the caller.
 */
using LormeMex.Parsers.iTunesDB;
using System.Data.SQLite;
using LormeMex.CommonEnum;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.IO;
using System.Drawing.Imaging;
using System.Windows;
using LormeMex.Converter;
using System.IO.Compression;
using LormeMex.DataTypes;

namespace LormeMex.ParsesSqlite
{
    public class TrackFromSqlite
    { 
        /// <summary>
        /// String fields are initialized to empty strings, so their getters return null only if a
        /// caller explicitly assigned null.
        /// </summary>
        private string _album = "";
        private string _albumArtist = "";
        /// <summary>
        /// Pid and id fields are plain longs defaulting to 0. Nothing in this class resolves them
        /// to other records or checks that they exist.
        /// </summary>
        private long _albumArtistPid;
        private long _albumPid;
        private string _artist = "";
        private long _artworkCacheID;
        private short _artworkStatus;
        /// <summary>
        /// Unsigned fields such as this cannot hold negative values. A signed source value cast
        /// without a check wraps around, for example -1 becomes 4294967295, so range-check before
        /// assigning.
        /// </summary>
        private uint _audioFormat;
        private long _baseLocationID;
        private uint _bitrate;
        private uint _bookmarkTime;
        /// <summary>
        /// Kept separately from the uint _bookmarkTime. Setting one never updates the other.
        /// </summary>
        private LormeMex.DataTypes.IPodDateTime _bookmarkTimeMS;
        private short _bpm;
        private string _comment = "";
        private string _composer = "";
        private long _composerPid;
        private LormeMex.DataTypes.IPodDateTime _dateCreated;
        private LormeMex.DataTypes.IPodDateTime _dateModified;
        private LormeMex.DataTypes.IPodDateTime _dateSkipped;
        private long _dbid;
        private uint _discCount;
        private uint _discNumber;
        /// <summary>
        /// A signed long kept apart from _trackLength. The class keeps no relation between the two,
        /// so a reader must know which one was filled.
        /// </summary>
        private long _duration;
        private bool _excludeFromShuffle;
        /// <summary>
        /// Reflects only what a caller set. Nothing here touches the file system, so it can
        /// disagree with the actual presence of the file.
        /// </summary>
        private bool _fileExsit;
        /// <summary>
        /// _filePath, _location and _path are three independent strings. No property derives or
        /// normalizes one from another.
        /// </summary>
        private string _filePath = "";
        private LormeMex.DataTypes.IPodTrackSize _fileSize;
        private string _genre = "";
        private long _genreID;
        private bool _hasBeenPlayed;
        private bool _isAudiobook;
        private bool _isDirty;
        private bool _isiTunesU;
        private bool _isPodcast;
        private bool _isPurchased;
        private bool _isVideo;
        private long _itemArtistPid;
        private string _kind = "";
        private string _location = "";
        private long _locationKindID;
        /// <summary>
        /// Raw int kept beside the typed _mediakind. The two are never synchronized, so code that
        /// reads both must set both.
        /// </summary>
        private int _media_Type;
        private LormeMex.Parsers.iTunesDB.MediaType _mediakind;
        private string _path = "";
        /// <summary>
        /// Play and skip counts are signed ints with no lower bound enforced, defaulting to 0.
        /// </summary>
        private int _playCountRecent;
        private int _playCountUser; 
        private uint _sampleRate;
        private int _skipCountUser;
        private long _syncdbid;
        private string _title = "";
        private uint _trackCount;
        private LormeMex.DataTypes.IPodTrackLength _trackLength;
        private uint _trackNumber;
        private int _userId;
        /// <summary>
        /// No range is enforced on the rating. Any int is stored as given.
        /// </summary>
        private int _userRating;
        private uint _year;

        /// <summary>
        /// Backs DatePlayed like the other fields back their properties, despite the missing
        /// leading underscore.
        /// </summary>
        private LormeMex.DataTypes.IPodDateTime datePlayed;

        public string Album
        {
            // Each getter copies the field into a local and returns it, which behaves exactly like
            // returning the field directly.
            get
            {
                string _a = this._album;
                return _a;
            }
            set
            {
                 this._album = value; 
            }
        }

        public string AlbumArtist
        {
            get
            {
                string _a = this._albumArtist;
                return _a;
            }
            set
            {
                 this._albumArtist = value;
            }
        }

        public long AlbumArtistPid
        {
            get
            {
                long _a = this._albumArtistPid;
                return _a;
            }
            set {
                this._albumArtistPid = value;
            }
        }

        public long AlbumPid
        {
            get
            {
                long _a = this._albumPid;
                return _a;
            }
            set {
                this._albumPid = value;
            }
        }

        public string Artist
        {
            get
            {
                string _a = this._artist;
                return _a;
            }
            set
            {
                this._artist = value;
            }
        }

        public long ArtworkCacheID
        {
            get
            {
                long _a = this._artworkCacheID;
                return _a;
            }
            set
            {
                this._artworkCacheID = value;
            }
        }

        public short ArtworkStatus
        {
            get
            {
                short _a = this._artworkStatus;
                return _a;
            }

            set
            {
                this._artworkStatus = value;
            }
        }

        public uint AudioFormat
        {
            get
            {
                uint _a = this._audioFormat;
                return _a;
            }
            set
            {
                this._audioFormat = value;
            }
        }

        public long BaseLocationID
        {
            get
            {
                long _a = this._baseLocationID;
                return _a;
            }
            set
            {
                this._baseLocationID = value;
            }
        }

        public uint Bitrate
        {
            get
            {
                uint _a = this._bitrate;
                return _a;
            }
            set
            {
                this._bitrate = value;
            }
        }

        public uint BookmarkTime
        {
            get
            {
                uint _a = this._bookmarkTime;
                return _a;
            }
            set
            {
                this._bookmarkTime = value;
            }
        }

        /// <summary>
        /// Independent of BookmarkTime. Assigning either property leaves the other unchanged.
        /// </summary>
        public LormeMex.DataTypes.IPodDateTime BookmarkTimeMS
        {
            get
            {
                LormeMex.DataTypes.IPodDateTime _a = this._bookmarkTimeMS;
                return _a;
            }
            set
            {
                this._bookmarkTimeMS = value;
            }
        }

        public short Bpm
        {
            get
            {
                short _a = this._bpm;
                return _a;
            }
            set
            {
                this._bpm = value;
            }
        }

        public string Comment
        {
            get
            {
                string _a = this._comment;
                return _a;
            }
            set
            {
                this._comment = value;
            }
        }

        public string Composer
        {
            get
            {
                string _a = this._composer;
                return _a;
            }
            set
            {
                this._composer = value;
            }

        }

        public long ComposerPid
        {
            get
            {
                long _a = this._composerPid;
                return _a;
            }
            set
            {
                this._composerPid = value;
            }
        }

        /// <summary>
        /// The three date properties below return whatever IPodDateTime was last assigned, or the
        /// type's default if none was.
        /// </summary>
        public LormeMex.DataTypes.IPodDateTime DateCreated
        {
            get
            {
                LormeMex.DataTypes.IPodDateTime _a = this._dateCreated;
                return _a;
            }
            set
            {
                this._dateCreated = value;
            }
        }

        public LormeMex.DataTypes.IPodDateTime DateModified
        {
            get
            {
                LormeMex.DataTypes.IPodDateTime _a = this._dateModified;
                return _a;
            }
            set
            { 
               this._dateModified = value;
            }
        }

         /// <summary>
         /// Reads and writes datePlayed. Setting it does not set HasBeenPlayed or change
         /// PlayCountUser.
         /// </summary>
         public LormeMex.DataTypes.IPodDateTime DatePlayed
        {
            get
            {
                LormeMex.DataTypes.IPodDateTime _a = this.datePlayed;
                return _a;
            }
            set
            {
              this.datePlayed = value; 
            }
        }

        public LormeMex.DataTypes.IPodDateTime DateSkipped
        {
            get
            {
                LormeMex.DataTypes.IPodDateTime _a = this._dateSkipped;
                return _a;
            }
            set
            {
                this._dateSkipped = value;
            }
        }

        /// <summary>
        /// Separate from Syncdbid. Both default to 0, and neither is derived from the other.
        /// </summary>
        public long DBID
        {
            get
            {
                long _a = this._dbid;
                return _a;
            }
            set
            {
                this._dbid = value;
            }
        }

        /// <summary>
        /// No check keeps DiscNumber at or below DiscCount. A track can report disc 3 of 2 if a
        /// caller sets it so.
        /// </summary>
        public uint DiscCount
        {
            get
            {
                uint _a = this._discCount;
                return _a;
            }
            set
            {
                this._discCount = value;
            }
        }

        public uint DiscNumber
        {
            get
            {
                uint _a = this._discNumber;
                return _a;
            }
            set
            {
                this._discNumber = value;
            }
        }

        public long Duration
        {
            get
            {
                long _a = this._duration;
                return _a;
            }
            set
            {
                this._duration = value;
            }
        }

        public bool ExcludeFromShuffle
        {
            get
            {
                bool _a = this._excludeFromShuffle;
                return _a;
            }
            set
            {
                this._excludeFromShuffle = value;
            }
        }

        /// <summary>
        /// Plain flag with no file check behind it, defaulting to false.
        /// </summary>
        public bool FileExsit
        {
            get
            {
                bool _a = this._fileExsit;
                return _a;
            }
            set
            {
                this._fileExsit = value;
            }
        }

        public string FilePath
        {
            get
            {
                string _a = this._filePath;
                return _a;
            }

            set
            {
                this._filePath = value;
            }
        }

        /// <summary>
        /// Returns the stored IPodTrackSize unchanged. No link is kept to any file named by
        /// FilePath or Path.
        /// </summary>
        public LormeMex.DataTypes.IPodTrackSize FileSize
        {
            get
            {
                LormeMex.DataTypes.IPodTrackSize _a = this._fileSize;
                return _a;
            }
            set
            {
                this._fileSize = value;
            }
        }

        public string Genre
        {
            get
            {
                string _a = this._genre;
                return _a;
            }
            set {
                this._genre = value;
            }
        }

        public long GenreID
        {
            get
            {
                long _a = this._genreID;
                return _a;
            }
            set
            {
                this._genreID = value;
            }
        }

        /// <summary>
        /// Independent of PlayCountUser and DatePlayed. Setting a count does not raise this flag.
        /// </summary>
        public bool HasBeenPlayed
        {
            get
            {
                bool _a = this._hasBeenPlayed;
                return _a;
            }
            set
            {
                this._hasBeenPlayed = value;
            }
        }

        public bool IsAudiobook
        {
            get
            {
                bool _a = this._isAudiobook;
                return _a;
            }
            set
            {
                this._isAudiobook = value;
            }
        }

        /// <summary>
        /// Only a flag. None of the setters in this class set it, so a caller must mark changes
        /// explicitly.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                bool _a = this._isDirty;
                return _a;
            }
            set
            {
                this._isDirty = value;
            }
        }

        public bool IsiTunesU
        {
            get
            {
                bool _a = this._isiTunesU;
                return _a;
            }
            set
            {
                this._isiTunesU = value;
            }
        }

        /// <summary>
        /// IsAudiobook, IsiTunesU, IsPodcast and IsVideo are separate flags. Several can be true at
        /// once, and none is checked against Mediakind.
        /// </summary>
        public bool IsPodcast
        {
            get
            {
                bool _a = this._isPodcast;
                return _a;
            }
            set
            {
                this._isPodcast = value;
            }
        }

        public bool IsPurchased
        {
            get
            {
                bool _a = this._isPurchased;
                return _a;
            }
            set
            {
                this._isPurchased = value;
            }
        }

        public bool IsVideo
        {
            get
            {
                bool _a = this._isVideo;
                return _a;
            }
            set
            {
                this._isVideo = value;
            }
        }

        public long ItemArtistPid
        {
            get
            {
                long _a = this._itemArtistPid;
                return _a;
            }
            set
            {
                this._itemArtistPid = value;
            }
        }

        public string Kind
        {
            get
            {
                string _a = this._kind;
                return _a;
            }
            set
            {
                this._kind = value;
            }
        }

        public string Location
        {
            get
            {
                string _a = this._location;
                return _a;
            }
            set
            {
                this._location = value;
            }
        }

        public long LocationKindID
        {
            get
            {
                long _a = this._locationKindID;
                return _a;
            }
            set
            {
                this._locationKindID = value;
            }
        }

        /// <summary>
        /// Raw int form of the media type, never synchronized with Mediakind.
        /// </summary>
        public int Media_Type
        {
            get
            {
                int _a = this._media_Type;
                return _a;
            }
            set
            {
                this._media_Type = value;
            }
        }

        /// <summary>
        /// Left unset, it holds the enum's zero value, whatever member that is.
        /// </summary>
        public LormeMex.Parsers.iTunesDB.MediaType Mediakind
        {
            get
            {
                LormeMex.Parsers.iTunesDB.MediaType _a = this._mediakind;
                return _a;
            }
            set
            {
                this._mediakind = value;
            }
        }

        /// <summary>
        /// Independent of FilePath and Location. Assigning one does not update the others.
        /// </summary>
        public string Path
        {
            get
            {
                string _a = this._path;
                return _a;
            }
            set
            {
                this._path = value;
            }
        }

        public int PlayCountRecent
        {
            get
            {
                int _a = this._playCountRecent;
                return _a;
            }
            set
            {
                this._playCountRecent = value;
            }
        }

        public int PlayCountUser
        {
            get
            {
                int _a = this._playCountUser;
                return _a;
            }
            set
            {
                this._playCountUser = value;
            }
        }

        public uint SampleRate
        {
            get
            {
                uint _a = this._sampleRate;
                return _a;
            }
            set
            {
                this._sampleRate = value;
            }
        }

        public int SkipCountUser
        {
            get
            {
                int _a = this._skipCountUser;
                return _a;
            }
            set
            {
                this._skipCountUser = value;
            }
        }

        /// <summary>
        /// Defaults to 0 and is not checked against DBID.
        /// </summary>
        public long Syncdbid
        {
            get
            {
                long _a = this._syncdbid;
                return _a;
            }
            set
            {
                this._syncdbid = value;
            }
        }

        public string Title
        {
            get
            {
                string _a = this._title;
                return _a;
            }
            set
            {
                this._title = value;
            }
        }

        public uint TrackCount
        {
            get
            {
                uint _a = this._trackCount;
                return _a;
            }
            set
            {
                this._trackCount = value;
            }
        }

        /// <summary>
        /// Returns the stored IPodTrackLength as given. It is not computed from Duration.
        /// </summary>
        public LormeMex.DataTypes.IPodTrackLength TrackLength
        {
            get
            {
                LormeMex.DataTypes.IPodTrackLength _a = this._trackLength;
                return _a;
            }
            set
            {
                this._trackLength = value;
            }
        }

        /// <summary>
        /// No check keeps TrackNumber at or below TrackCount.
        /// </summary>
        public uint TrackNumber
        {
            get
            {
                uint _a = this._trackNumber;
                return _a;
            }
            set
            {
                this._trackNumber = value;
            }
        }

        public int UserId
        {
            get
            {
                int _a = this._userId;
                return _a;
            }
            set
            {
                this._userId = value;
            }
        }

        public int UserRating
        {
            get
            {
                int _a = this._userRating;
                return _a;
            }
            set
            {
                this._userRating = value;
            }
        }

        /// <summary>
        /// Stored as given with no calendar check. A value of 0 is the default for a track whose
        /// year was never set.
        /// </summary>
        public uint Year
        {
            get
            {
                uint _a = this._year;
                return _a;
            }
            set
            {
                this._year = value;
            }
        }
    }
}
