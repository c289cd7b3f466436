/*
 * Holds the data for one parsed entry: a numeric id, a string value, four content-kind flags, an
 * unknown marker, two artwork ids and a dirty flag. Every property is a plain get/set with no
 * validation or side effects, so the code that fills or reads an Entry decides what the values
 * mean.
 */
using LormeMex.Exceptions;

namespace LormeMex.Parsers.iTunesCDB
{
    internal class Entry
    {
        private bool hasMovies;
        private bool hasMusic;
        private bool hasMusicVideos;
        private bool hasSongs;
        /// <summary>
        /// Backs Id; it is 0 until set, as are ArtworkCacheId and ArtworkPid.
        /// </summary>
        private long id;
        private bool isUnknown;
        /// <summary>
        /// Backs Value; as an unassigned string field it starts as null, not "".
        /// </summary>
        private string entryValue;

        public bool HasMovies
        {
            get
            {
                return this.hasMovies;
            }
            set
            {
                this.hasMovies = value;
            }
        }

        public bool HasMusic
        {
            get
            {
                return this.hasMusic;
            }
            set
            {
                this.hasMusic = value;
            }
        }

        public bool HasMusicVideos
        {
            get
            {
                return this.hasMusicVideos;
            }
            set
            {
                this.hasMusicVideos = value;
            }
        }

        public bool HasSongs
        {
            get
            {
                return this.hasSongs;
            }
            set
            {
                this.hasSongs = value;
            }
        }

        public long Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public bool IsUnknown
        {
            get
            {
                return this.isUnknown;
            }
            set
            {
                this.isUnknown = value;
            }
        }

        public string Value
        {
            get
            {
                return this.entryValue;
            }
            set
            {
                this.entryValue = value;
            }
        }

        /// <summary>
        /// An auto-property defaulting to false; nothing here sets it when other properties change,
        /// so callers must set it themselves.
        /// </summary>
        public bool IsDirty { get; set; }

        public long ArtworkCacheId { get; set; }

        public long ArtworkPid { get; set; }
    }
}
