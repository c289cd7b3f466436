using System.Collections.Generic;

namespace LormeMex.Parsers.Photo
{
    /// <summary>
    /// An album of the device's photo library, with its photos.
    /// </summary>
    public class PhotoAlbum
    {
        private readonly List<Photo> photos = new List<Photo>();

        public int Key { get; set; }

        public string Title { get; set; }

        public PhotoAlbumType Type { get; set; }

        public void AddPhoto(Photo photo)
        {
            photos.Add(photo);
        }
    }

    /// <summary>
    /// One photo or video of an album.
    /// </summary>
    public class Photo
    {
        private int kind;
        private int orientation;

        public string Title { get; set; }
        public double CaptureTime { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int ThumbnailIndex { get; set; }
        public string Directory { get; set; }
        public string Filename { get; set; }
        public double Duration { get; set; }
        public double RecordModDate { get; set; }
        public long FileSize { get; set; }
        public bool IsZDB { get; set; }

        public void setType(int kind)
        {
            this.kind = kind;
        }

        public void setOrientation(int orientation)
        {
            this.orientation = orientation;
        }
    }
}
