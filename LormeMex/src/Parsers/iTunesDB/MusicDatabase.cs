using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using LormeMex.Exceptions;

namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// The device's music database: iTunesDB on a disk-mode iPod, iTunesCDB on an iOS device,
    /// where everything after the root header is zlib-compressed. It is read from a local copy and
    /// saved back to the device.
    /// </summary>
    internal class MusicDatabase
    {
        private readonly IPod _iPod;
        private DatabaseRootElement _root;

        public MusicDatabase(IPod iPod)
        {
            _iPod = iPod;
            Compatibility = CompatibilityType.Compatible;
        }

        string DevicePath
        {
            get { return _iPod.FileSystem.ITunesFolderPath + (_iPod.DeviceInfo.IsIosDevice ? "/iTunesCDB" : "/iTunesDB"); }
        }

        string LocalPath
        {
            get { return Path.Combine(_iPod.Session.TempFilesPath, _iPod.DeviceInfo.IsIosDevice ? "iTunesCDB" : "iTunesDB"); }
        }

        /// <summary>
        /// Reads the device's database; a device without one is not a usable drive.
        /// </summary>
        public void Parse()
        {
            if (!_iPod.FileSystem.FileExists(DevicePath))
            {
                throw new InvalidIPodDriveException("Ex_InvalidIPodDrive_NoDatabase", new[] { _iPod.FileSystem.DriveLetter });
            }
            _iPod.FileSystem.CopyFileFromDevice(DevicePath, LocalPath);
            try
            {
                using (BinaryReader reader = new BinaryReader(new MemoryStream(File.ReadAllBytes(LocalPath))))
                {
                    DatabaseRootElement root = new DatabaseRootElement();
                    root.Read(_iPod, reader);
                    _root = root;
                }
            }
            catch (IOException)
            {
                DataBaseDamage = true;
                throw;
            }
            IsDirty = false;
        }

        public void Save()
        {
            AssertIsWritable();
            using (FileStream file = File.Create(LocalPath))
            using (BinaryWriter writer = new BinaryWriter(file))
            {
                _root.Write(writer, _iPod.DeviceInfo.IsIosDevice);
            }
            if (_iPod.FileSystem.FileExists(DevicePath))
            {
                _iPod.FileSystem.DeleteFile(DevicePath);
            }
            _iPod.FileSystem.CopyFileToDevice(LocalPath, DevicePath);
            if (!_iPod.DeviceInfo.IsAirSync && iTunesCDB.SqliteTables.IsOnDevice(_iPod))
            {
                SideDatabases().Save(this);
            }
            foreach (Track track in TracksList)
            {
                track.IsDirty = false;
            }
            IsDirty = false;
        }

        /// <summary>
        /// The writer of the side databases for this device: nano 6G/7G, iOS 4, or iOS 3.
        /// </summary>
        private iTunesCDB.SqliteTables SideDatabases()
        {
            IPodFamily family = _iPod.DeviceInfo.Family;
            if (family == IPodFamily.iPod_Nano_Gen6 || family == IPodFamily.iPod_Nano_Gen7)
            {
                return new iTunesCDB.SqliteTables_Nano6G(_iPod);
            }
            if (new Version(_iPod.DeviceInfo.Version) >= new Version("4.0"))
            {
                return new iTunesCDB.SqliteTables_4(_iPod);
            }
            return new iTunesCDB.SqliteTables_Above3(_iPod);
        }

        public void AssertIsWritable()
        {
            if (Compatibility == CompatibilityType.NotWritable)
            {
                throw new OperationNotAllowedException("Ex_Op_NotAllowed_DatabaseNotWritable");
            }
        }

        public bool IsDirty { get; internal set; }

        internal IPod IPod
        {
            get { return _iPod; }
        }

        public bool DataBaseDamage { get; private set; }

        public CompatibilityType Compatibility { get; set; }

        public PlaylistList PlaylistsList
        {
            get { return _root == null ? null : _root.Playlists; }
        }

        public TrackList TracksList
        {
            get { return _root == null ? null : _root.Tracks; }
        }

        public DatabaseRootElement DatabaseRoot
        {
            get { return _root; }
        }
    }

    /// <summary>
    /// The root (mhbd) of the music database and its list sections: tracks (type 1), playlists
    /// (type 2), podcast playlists (type 3); other sections are kept as their bytes.
    /// </summary>
    internal class DatabaseRootElement : BaseDatabaseElement
    {
        const int VersionAt = 0x10, ChildCountAt = 0x14, CompressedAt = 0xA8;

        private byte[] _header;
        private readonly List<KeyValuePair<ListContainerHeader, BaseDatabaseElement>> _sections =
            new List<KeyValuePair<ListContainerHeader, BaseDatabaseElement>>();

        public int VersionNumber
        {
            get { return GetInt(_header, VersionAt); }
        }

        internal TrackList Tracks
        {
            get
            {
                TrackListContainer container = _sections.Select(s => s.Value).OfType<TrackListContainer>().FirstOrDefault();
                return container == null ? null : container.GetTrackList();
            }
        }

        internal PlaylistList Playlists
        {
            get { return PlaylistSection(2); }
        }

        PlaylistList PlaylistSection(int type)
        {
            KeyValuePair<ListContainerHeader, BaseDatabaseElement> section = _sections.FirstOrDefault(s => s.Key.Type == type);
            PlaylistListContainer container = section.Value as PlaylistListContainer;
            return container == null ? null : container.GetPlaylistList();
        }

        /// <summary>
        /// The podcast playlists (the list of type 3), or null when the database has none.
        /// </summary>
        public IEnumerable<Playlist> GetPlaylistListV2()
        {
            return PlaylistSection(3);
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            base.Read(iPod, reader);
            _header = ReadHeader(reader, "mhbd");
            int childCount = GetInt(_header, ChildCountAt);
            byte[] rest = reader.ReadBytes((int)(reader.BaseStream.Length - reader.BaseStream.Position));
            if (rest.Length >= 4 && !(rest[0] == 'm' && rest[1] == 'h' && rest[2] == 's' && rest[3] == 'd'))
            {
                using (InflaterInputStream inflater = new InflaterInputStream(new MemoryStream(rest)))
                using (MemoryStream inflated = new MemoryStream())
                {
                    inflater.CopyTo(inflated);
                    rest = inflated.ToArray();
                }
            }
            BinaryReader body = new BinaryReader(new MemoryStream(rest));
            for (int i = 0; i < childCount; i++)
            {
                ListContainerHeader header = new ListContainerHeader();
                header.Read(iPod, body);
                BaseDatabaseElement container;
                switch (header.Type)
                {
                    case 1:
                        container = new TrackListContainer(header);
                        break;
                    case 2:
                    case 3:
                        container = new PlaylistListContainer(header);
                        break;
                    default:
                        container = new UnknownListContainer(header);
                        break;
                }
                container.Read(iPod, body);
                _sections.Add(new KeyValuePair<ListContainerHeader, BaseDatabaseElement>(header, container));
            }
        }

        /// <summary>
        /// Writes the database, compressing what follows the root header when asked.
        /// </summary>
        internal void Write(BinaryWriter writer, bool compressed)
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter bodyWriter = new BinaryWriter(body);
            foreach (KeyValuePair<ListContainerHeader, BaseDatabaseElement> section in _sections)
            {
                section.Key.Write(bodyWriter, section.Value.GetSectionSize());
                section.Value.Write(bodyWriter);
            }
            bodyWriter.Flush();
            byte[] bytes = body.ToArray();
            if (compressed)
            {
                MemoryStream packed = new MemoryStream();
                using (DeflaterOutputStream deflater = new DeflaterOutputStream(packed) { IsStreamOwner = false })
                {
                    deflater.Write(bytes, 0, bytes.Length);
                }
                bytes = packed.ToArray();
            }
            if (_header.Length >= CompressedAt + 2)
            {
                BitConverter.GetBytes((short)(compressed ? 1 : 0)).CopyTo(_header, CompressedAt);
            }
            SetInt(_header, ChildCountAt, _sections.Count);
            SetInt(_header, 8, _header.Length + bytes.Length);
            writer.Write(_header);
            writer.Write(bytes);
        }
    }
}
