using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LormeMex.Parsers.Artwork;

namespace LormeMex.Parsers.Photo
{
    /// <summary>
    /// The photo database of a disk-mode device, Photos/Photo Database: the ArtworkDB format, whose
    /// album section (mhla) lists each album (mhba) with its name (mhod type 1) and image ids
    /// (mhia). The first album is the photo library. A device without the file has no albums.
    /// </summary>
    public class PhotoDB
    {
        private readonly ImageAlbumList _albums = new ImageAlbumList();

        internal PhotoDB(IPod iPod)
        {
            ArtworkDB database = new ArtworkDB(iPod, "/Photos/Photo Database");
            database.Parse();
            byte[] section = database.Section(2);
            if (section == null || section.Length == 0)
            {
                return;
            }
            using (BinaryReader reader = new BinaryReader(new MemoryStream(section)))
            {
                byte[] list = BaseDatabaseElement.ReadHeader(reader, "mhla");
                for (int i = BaseDatabaseElement.GetInt(list, 8); i > 0; i--)
                {
                    _albums.Add(ReadAlbum(reader));
                }
            }
        }

        private static PhotoAlbum ReadAlbum(BinaryReader reader)
        {
            byte[] header = BaseDatabaseElement.ReadHeader(reader, "mhba");
            PhotoAlbum album = new PhotoAlbum
            {
                Key = BaseDatabaseElement.GetInt(header, 20),
                Type = header[0x1E] == 1 ? PhotoAlbumType.PhotoLibrary : PhotoAlbumType.Others
            };
            for (int i = BaseDatabaseElement.GetInt(header, 12); i > 0; i--)
            {
                byte[] mhod = BaseDatabaseElement.ReadHeader(reader, "mhod");
                byte[] body = reader.ReadBytes(BaseDatabaseElement.GetInt(mhod, 8) - mhod.Length);
                if (BaseDatabaseElement.GetInt(mhod, 12) == 1)
                {
                    int length = BitConverter.ToInt32(body, 0);
                    album.Title = BitConverter.ToInt32(body, 4) == 2 ? Encoding.Unicode.GetString(body, 12, length) : Encoding.UTF8.GetString(body, 12, length);
                }
            }
            for (int i = BaseDatabaseElement.GetInt(header, 16), index = 0; i > 0; i--, index++)
            {
                byte[] item = BaseDatabaseElement.ReadHeader(reader, "mhia");
                reader.ReadBytes(BaseDatabaseElement.GetInt(item, 8) - item.Length);
                album.AddPhoto(new Photo { ThumbnailIndex = index });
            }
            return album;
        }

        public ImageAlbumList PhotoAlbumList
        {
            get { return _albums; }
        }
    }

    /// <summary>
    /// The photo albums of a disk-mode device.
    /// </summary>
    public class ImageAlbumList : List<PhotoAlbum>
    {
    }
}
