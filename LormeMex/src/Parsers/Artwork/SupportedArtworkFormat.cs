using System.Drawing.Imaging;

namespace LormeMex.Parsers.Artwork
{
    /// <summary>
    /// One artwork or photo thumbnail format a device takes: its format id, pixel format and image
    /// size in bytes (0 when not given).
    /// </summary>
    public class SupportedArtworkFormat
    {
        private readonly int formatId;
        private readonly PixelFormat pixelFormat;
        private readonly int imageSize;

        public SupportedArtworkFormat(int formatId, PixelFormat format)
            : this(formatId, format, 0)
        {
        }

        public SupportedArtworkFormat(int formatId, PixelFormat format, int imageSize)
        {
            this.formatId = formatId;
            this.pixelFormat = format;
            this.imageSize = imageSize;
        }

        public int FormatId
        {
            get { return formatId; }
        }

        public int ImageSize
        {
            get { return imageSize; }
        }

        public bool VideoOnly { get; set; }
    }
}
