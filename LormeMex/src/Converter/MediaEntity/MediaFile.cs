/*
 * Holds the details of one media file on disk. The constructor stores the path and then checks
 * that it names an existing file. Every other member is a read-write property with no validation
 * or side effects. Values other than Path stay at their starting values until a caller assigns
 * them: empty strings, zero numbers, or the enum value 0.
 */
using System;
using System.IO;

namespace LormeMex.Converter.MediaEntity
{
    public class MediaFile
    {
        private double _audioBitRate;
        private MediaFormatEnum _audioFormat;
        private double _bitRate;
        private double _convertLength;
        private double _convertStart;
        /// <summary>
        /// String fields like this one start as empty strings, not null, so they can be read before
        /// anything is assigned; they become null only if a setter is given null.
        /// </summary>
        private string _dar = "";
        private TimeSpan _duration;
        private double _frameRate;
        private int _height;
        private string _imagePath = "";
        /// <summary>
        /// Initialize clears this, and otherwise it changes only through the InfoGathered setter;
        /// nothing in this class sets it to true.
        /// </summary>
        private bool _infoGathered;
        private MediaTypeEnum _mediaType;
        /// <summary>
        /// The constructor sets this before validation; later assignments through Path bypass the
        /// checks in Initialize.
        /// </summary>
        private string _path;
        private string _rawAudioFormat = "";
        private string _rawInfo = "";
        private string _rawVideoFormat = "";
        private long _samplingRate;
        private string _sar = "";
        private long _totalFrames;
        private double _videoBitRate;
        private MediaFormatEnum _videoFormat;
        private int _width;

        /// <summary>
        /// The path is stored first because Initialize reads it back through the Path property.
        /// Construction throws for a null, empty or missing file, so every instance starts from a
        /// file that existed at that moment.
        /// </summary>
        public MediaFile(string path)
        {
            this._path = path;
            this.Initialize();
        }

        private void Initialize()
        {
            this._infoGathered = false;
            // Null or empty is checked before File.Exists, so an unset path gets its own message
            // instead of the missing-file one.
            if (string.IsNullOrEmpty(this.Path))
            {
                throw new Exception("Media file Path not set or empty.");
            }
            // File.Exists also returns false for a directory or a path the process cannot check,
            // so those cases throw here too.
            if (!File.Exists(this.Path))
            {
                throw new Exception("The Media file " + this.Path + " does not exist.");
            }
        }

        public double AudioBitRate
        {
            get
            {
                return this._audioBitRate;
            }
            set
            {
                this._audioBitRate = value;
            }
        }

        public MediaFormatEnum AudioFormat
        {
            get
            {
                return this._audioFormat;
            }
            set
            {
                this._audioFormat = value;
            }
        }

        public double BitRate
        {
            get
            {
                return this._bitRate;
            }
            set
            {
                this._bitRate = value;
            }
        }

        /// <summary>
        /// ConvertStart and ConvertLength have no range checks, and nothing here relates them to
        /// Duration.
        /// </summary>
        public double ConvertLength
        {
            get
            {
                return this._convertLength;
            }
            set
            {
                this._convertLength = value;
            }
        }

        public double ConvertStart
        {
            get
            {
                return this._convertStart;
            }
            set
            {
                this._convertStart = value;
            }
        }

        public string DAR
        {
            get
            {
                return this._dar;
            }
            set
            {
                this._dar = value;
            }
        }

        /// <summary>
        /// Duration, FrameRate and TotalFrames are stored independently; setting one does not
        /// update the others.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                return this._duration;
            }
            set
            {
                this._duration = value;
            }
        }

        public double FrameRate
        {
            get
            {
                return this._frameRate;
            }
            set
            {
                this._frameRate = value;
            }
        }

        public int Height
        {
            get
            {
                return this._height;
            }
            set
            {
                this._height = value;
            }
        }

        public string ImagePath
        {
            get
            {
                return this._imagePath;
            }
            set
            {
                this._imagePath = value;
            }
        }

        /// <summary>
        /// Setting this only records the flag; it does not gather anything.
        /// </summary>
        public bool InfoGathered
        {
            get
            {
                return this._infoGathered;
            }
            set
            {
                this._infoGathered = value;
            }
        }

        public MediaTypeEnum MediaType
        {
            get
            {
                return this._mediaType;
            }
            set
            {
                this._mediaType = value;
            }
        }

        /// <summary>
        /// Assigning a new path here does not rerun Initialize, so the new file is not checked for
        /// existence.
        /// </summary>
        public string Path
        {
            get
            {
                return this._path;
            }
            set
            {
                this._path = value;
            }
        }

        public string RawAudioFormat
        {
            get
            {
                return this._rawAudioFormat;
            }
            set
            {
                this._rawAudioFormat = value;
            }
        }

        public string RawInfo
        {
            get
            {
                return this._rawInfo;
            }
            set
            {
                this._rawInfo = value;
            }
        }

        public string RawVideoFormat
        {
            get
            {
                return this._rawVideoFormat;
            }
            set
            {
                this._rawVideoFormat = value;
            }
        }

        public long SamplingRate
        {
            get
            {
                return this._samplingRate;
            }
            set
            {
                this._samplingRate = value;
            }
        }

        public string SAR
        {
            get
            {
                return this._sar;
            }
            set
            {
                this._sar = value;
            }
        }

        public long TotalFrames
        {
            get
            {
                return this._totalFrames;
            }
            set
            {
                this._totalFrames = value;
            }
        }

        public double VideoBitRate
        {
            get
            {
                return this._videoBitRate;
            }
            set
            {
                this._videoBitRate = value;
            }
        }

        public MediaFormatEnum VideoFormat
        {
            get
            {
                return this._videoFormat;
            }
            set
            {
                this._videoFormat = value;
            }
        }

        public int Width
        {
            get
            {
                return this._width;
            }
            set
            {
                this._width = value;
            }
        }
    }
}
