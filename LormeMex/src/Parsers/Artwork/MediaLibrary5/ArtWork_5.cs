/*
 * Holds one artwork record's values (ids, size, origin, file offset and extra length) in private
 * fields. Each field is exposed through a get/set property that reads or writes only its own
 * field. Nothing is validated or derived, so any int or long, negative values included, is stored
 * exactly as given.
 */
namespace LormeMex.Parsers.Artwork.MediaLibrary5
{

    /// <summary>
    /// No constructor is declared, so every field starts at 0 until a property setter assigns it.
    /// </summary>
    public class ArtWork_5
    {

        private long cacheId;

        private int extraLength;

        private int fileOffset;

        private long formatId;

        private int heigth;

        private long length;

        private int originX;

        private int originY;

        private long pid;

        private int width;

        public long CacheId
        {
            get
            {
                return this.cacheId;
            }
            set
            {
                this.cacheId = value;
            }
        }

        /// <summary>
        /// Extra_length, Origin_x and Origin_y are property names with underscores, backed by the
        /// fields extraLength, originX and originY.
        /// </summary>
        public int Extra_length
        {
            get
            {
                return this.extraLength;
            }
            set
            {
                this.extraLength = value;
            }
        }

        public int FileOffset
        {
            get
            {
                return this.fileOffset;
            }
            set
            {
                this.fileOffset = value;
            }
        }

        public long FormatId
        {
            get
            {
                return this.formatId;
            }
            set
            {
                this.formatId = value;
            }
        }

        public int Heigth
        {
            get
            {
                return this.heigth;
            }
            set
            {
                this.heigth = value;
            }
        }

        /// <summary>
        /// Length is stored as a long, while FileOffset is an int, so an offset above int.MaxValue
        /// cannot be held here even though a length of that size can.
        /// </summary>
        public long Length
        {
            get
            {
                return this.length;
            }
            set
            {
                this.length = value;
            }
        }

        public int Origin_x
        {
            get
            {
                return this.originX;
            }
            set
            {
                this.originX = value;
            }
        }

        public int Origin_y
        {
            get
            {
                return this.originY;
            }
            set
            {
                this.originY = value;
            }
        }

        public long Pid
        {
            get
            {
                return this.pid;
            }
            set
            {
                this.pid = value;
            }
        }

        public int Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }
    }
}
