using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Transfer.Util.Photo;

namespace LormeMex.Parsers.Artwork
{
    /// <summary>
    /// The device's track artwork: the ArtworkDB file (mhfd root; mhsd sections of images,
    /// albums and files) and its .ithmb images, one file per format. Sections other than the
    /// images are kept as their bytes. A device without the file starts from an empty one.
    /// </summary>
    internal class ArtworkDB
    {
        const int ChildCountAt = 0x14, NextIdAt = 0x18;

        private readonly IPod _iPod;
        private readonly string _devicePath;
        private byte[] _header;
        private ImageListContainer _images;
        private readonly List<KeyValuePair<ListContainerHeader, byte[]>> _sections = new List<KeyValuePair<ListContainerHeader, byte[]>>();

        public ArtworkDB(IPod iPod)
            : this(iPod, iPod.FileSystem.IPodControlPath + "/Artwork/ArtworkDB")
        {
        }

        internal ArtworkDB(IPod iPod, string devicePath)
        {
            _iPod = iPod;
            _devicePath = devicePath;
        }

        public bool IsDirty { get; private set; }

        internal ImageList Images
        {
            get { return _images.ImageList; }
        }

        /// <summary>
        /// The bytes after the header of a kept section (2 albums, 3 files); null when absent.
        /// </summary>
        internal byte[] Section(int type)
        {
            return _sections.Where(s => s.Key.Type == type).Select(s => s.Value).FirstOrDefault();
        }

        private string LocalPath
        {
            get { return Path.Combine(_iPod.Session.TempFilesPath, Path.GetFileName(_devicePath)); }
        }

        private string Folder
        {
            get { return _devicePath.Substring(0, _devicePath.LastIndexOf('/')); }
        }

        public void Parse()
        {
            byte[] data;
            if (_iPod.FileSystem.FileExists(_devicePath))
            {
                _iPod.FileSystem.CopyFileFromDevice(_devicePath, LocalPath);
                data = File.ReadAllBytes(LocalPath);
            }
            else
            {
                data = Empty();
            }
            _sections.Clear();
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
            {
                _header = BaseDatabaseElement.ReadHeader(reader, "mhfd");
                for (int i = BaseDatabaseElement.GetInt(_header, ChildCountAt); i > 0; i--)
                {
                    ListContainerHeader section = new ListContainerHeader();
                    section.Read(_iPod, reader);
                    if (section.Type == (int)MHSDSectionType.Images && _images == null)
                    {
                        _images = new ImageListContainer(section);
                        _images.Read(_iPod, reader);
                    }
                    else
                    {
                        _sections.Add(new KeyValuePair<ListContainerHeader, byte[]>(section, reader.ReadBytes(section.SectionSize - section.HeaderSize)));
                    }
                }
            }
            IsDirty = false;
        }

        /// <summary>
        /// An ArtworkDB with no images, albums or files.
        /// </summary>
        private static byte[] Empty()
        {
            MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                byte[] header = BaseDatabaseElement.NewHeader("mhfd", 0x84);
                BaseDatabaseElement.SetInt(header, ChildCountAt, 3);
                BaseDatabaseElement.SetInt(header, NextIdAt, 100);
                writer.Write(header);
                int type = 1;
                foreach (string list in new[] { "mhli", "mhla", "mhlf" })
                {
                    new ListContainerHeader(type++).Write(writer, 0x60 + 0x5C);
                    writer.Write(BaseDatabaseElement.NewHeader(list, 0x5C));
                }
            }
            return stream.ToArray();
        }

        public void Save()
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(LocalPath)))
            {
                BaseDatabaseElement.SetInt(_header, ChildCountAt, _sections.Count + 1);
                BaseDatabaseElement.SetInt(_header, 8, _header.Length + _images.GetSectionSize() + _sections.Sum(s => s.Key.HeaderSize + s.Value.Length));
                writer.Write(_header);
                ListContainerHeader images = new ListContainerHeader((int)MHSDSectionType.Images);
                images.Write(writer, _images.GetSectionSize());
                _images.Write(writer);
                foreach (KeyValuePair<ListContainerHeader, byte[]> section in _sections)
                {
                    section.Key.Write(writer, section.Key.HeaderSize + section.Value.Length);
                    writer.Write(section.Value);
                }
            }
            if (!_iPod.FileSystem.DirectoryExists(Folder))
            {
                _iPod.FileSystem.CreateDirectory(Folder);
            }
            _iPod.FileSystem.CopyFileToDevice(LocalPath, _devicePath);
            IsDirty = false;
        }

        /// <summary>
        /// Gives a track an image: a thumbnail for every artwork format whose byte size is known
        /// (square, RGB555) is appended to that format's .ithmb file, and an image item records
        /// where. The track keeps the image id.
        /// </summary>
        internal void SetArtwork(Track track, string imagePath)
        {
            int imageId = BaseDatabaseElement.GetInt(_header, NextIdAt);
            BaseDatabaseElement.SetInt(_header, NextIdAt, imageId + 1);
            List<int[]> thumbnails = new List<int[]>();
            foreach (SupportedArtworkFormat format in _iPod.DeviceInfo.SupportedArtworkFormats.Where(f => !f.VideoOnly && f.ImageSize > 0))
            {
                int side = (int)Math.Sqrt(format.ImageSize / 2);
                byte[] pixels;
                using (Image source = Image.FromFile(imagePath))
                using (Bitmap thumbnail = new Bitmap(source, side, side))
                {
                    pixels = AbstractPhotoThmb.PackRgb555(thumbnail);
                }
                string ithmb = Folder + "/F" + format.FormatId + "_1.ithmb";
                string local = Path.Combine(_iPod.Session.TempFilesPath, Path.GetFileName(ithmb));
                if (_iPod.FileSystem.FileExists(ithmb))
                {
                    _iPod.FileSystem.CopyFileFromDevice(ithmb, local);
                }
                else
                {
                    File.WriteAllBytes(local, new byte[0]);
                }
                int offset = (int)new FileInfo(local).Length;
                using (FileStream file = new FileStream(local, FileMode.Append))
                {
                    file.Write(pixels, 0, pixels.Length);
                }
                if (!_iPod.FileSystem.DirectoryExists(Folder))
                {
                    _iPod.FileSystem.CreateDirectory(Folder);
                }
                _iPod.FileSystem.CopyFileToDevice(local, ithmb);
                thumbnails.Add(new[] { format.FormatId, offset, pixels.Length, side, side });
            }
            Images.Add(imageId, track.DBId, thumbnails);
            track.Artworkcacheid = imageId;
            IsDirty = true;
        }
    }
}
