using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LormeMex.Parsers.Artwork
{
    /// <summary>
    /// The image list (mhli) of an ArtworkDB: one mhii item per image, each with one mhni
    /// thumbnail reference per format. Items are kept as their bytes, so fields not understood are
    /// written back unchanged.
    /// </summary>
    internal class ImageList : BaseDatabaseElement
    {
        internal const int ItemHeaderSize = 0x98, ThumbnailSize = 0x4C;

        private byte[] _header = NewHeader("mhli", 0x5C);
        private readonly List<byte[]> _items = new List<byte[]>();

        /// <summary>
        /// The image id and the track (song) id of each item.
        /// </summary>
        public IEnumerable<KeyValuePair<int, long>> Images
        {
            get { return _items.Select(i => new KeyValuePair<int, long>(GetInt(i, 16), BitConverter.ToInt64(i, 20))); }
        }

        /// <summary>
        /// The thumbnails of an image: format id, offset in its .ithmb file, byte size, width, height.
        /// </summary>
        public IEnumerable<int[]> Thumbnails(int imageId)
        {
            byte[] item = _items.First(i => GetInt(i, 16) == imageId);
            for (int at = GetInt(item, 4); at < item.Length; at += GetInt(item, at + 8))
            {
                int thumb = at + GetInt(item, at + 4);
                yield return new[] { GetInt(item, thumb + 16), GetInt(item, thumb + 20), GetInt(item, thumb + 24), GetInt(item, thumb + 32), GetInt(item, thumb + 28) };
            }
        }

        /// <summary>
        /// Adds an image of a track with its thumbnails (format id, offset, size, width, height).
        /// </summary>
        public void Add(int imageId, long songId, IEnumerable<int[]> thumbnails)
        {
            List<byte> item = new List<byte>();
            foreach (int[] thumbnail in thumbnails)
            {
                byte[] mhod = NewHeader("mhod", 0x18);
                SetInt(mhod, 8, mhod.Length + ThumbnailSize);
                SetInt(mhod, 12, 2);
                byte[] mhni = NewHeader("mhni", ThumbnailSize);
                SetInt(mhni, 8, ThumbnailSize);
                SetInt(mhni, 16, thumbnail[0]);
                SetInt(mhni, 20, thumbnail[1]);
                SetInt(mhni, 24, thumbnail[2]);
                SetInt(mhni, 32, thumbnail[3]);
                SetInt(mhni, 28, thumbnail[4]);
                item.AddRange(mhod);
                item.AddRange(mhni);
            }
            byte[] header = NewHeader("mhii", ItemHeaderSize);
            SetInt(header, 8, header.Length + item.Count);
            SetInt(header, 12, item.Count / (0x18 + ThumbnailSize));
            SetInt(header, 16, imageId);
            BitConverter.GetBytes(songId).CopyTo(header, 20);
            _items.Add(header.Concat(item).ToArray());
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            base.Read(iPod, reader);
            _header = ReadHeader(reader, "mhli");
            for (int i = GetInt(_header, 8); i > 0; i--)
            {
                byte[] header = ReadHeader(reader, "mhii");
                _items.Add(header.Concat(reader.ReadBytes(GetInt(header, 8) - header.Length)).ToArray());
            }
        }

        internal override void Write(BinaryWriter writer)
        {
            SetInt(_header, 8, _items.Count);
            writer.Write(_header);
            foreach (byte[] item in _items)
            {
                writer.Write(item);
            }
        }

        internal override int GetSectionSize()
        {
            return _header.Length + _items.Sum(i => i.Length);
        }
    }
}
