using System;
using System.Collections.Generic;

namespace LormeMex.Parsers.Photo
{
    /// <summary>
    /// The photo database of a disk-mode device.
    /// </summary>
    public class PhotoDB
    {
        public ImageAlbumList PhotoAlbumList
        {
            get { throw new NotImplementedException("[PHOTO]"); }
        }
    }

    /// <summary>
    /// The photo albums of a disk-mode device.
    /// </summary>
    public class ImageAlbumList : List<PhotoAlbum>
    {
    }
}
