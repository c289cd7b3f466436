using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LormeMex.Parsers.iTunesDB;

namespace LormeMex
{
    /// <summary>
    /// Hands out database ids and music file names that the device's library does not use yet.
    /// </summary>
    internal class IdGenerator
    {
        private readonly IPod _iPod;
        private readonly HashSet<long> _ids = new HashSet<long>();
        private readonly HashSet<string> _newFileNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Random _random = new Random();

        public IdGenerator(IPod iPod)
        {
            _iPod = iPod;
            if (iPod.ITunesDB != null && iPod.ITunesDB.TracksList != null)
            {
                foreach (Track track in iPod.ITunesDB.TracksList)
                {
                    _ids.Add(track.DBId);
                }
                foreach (Playlist playlist in iPod.ITunesDB.PlaylistsList)
                {
                    _ids.Add(playlist.Id);
                }
            }
        }

        public long GetNewDBId()
        {
            byte[] bytes = new byte[8];
            long id;
            do
            {
                _random.NextBytes(bytes);
                id = BitConverter.ToInt64(bytes, 0) & long.MaxValue;
            }
            while (id == 0 || !_ids.Add(id));
            return id;
        }

        /// <summary>
        /// Forgets the file names handed out, once their files are on the device.
        /// </summary>
        public void CleanNewFileNames()
        {
            _newFileNames.Clear();
        }

        /// <summary>
        /// A free path for a new music file, "&lt;control folder&gt;\Music\Fnn\XXXX.ext" relative to the
        /// device root, separated by backslashes as the track paths are; its folder is made when missing.
        /// </summary>
        internal string GetNewFilePath(string extension)
        {
            string control = Path.GetFileName(_iPod.FileSystem.IPodControlPath.TrimEnd('/', '\\'));
            while (true)
            {
                string folder = control + "/Music/F" + _random.Next(50).ToString("00");
                StringBuilder name = new StringBuilder();
                for (int i = 0; i < 4; i++)
                {
                    name.Append((char)('A' + _random.Next(26)));
                }
                string path = folder.Replace('/', '\\') + "\\" + name + (extension ?? "").ToLowerInvariant();
                bool used = _newFileNames.Contains(path) || _iPod.FileSystem.FileExists(path)
                    || (_iPod.ITunesDB.TracksList != null && _iPod.ITunesDB.TracksList.Any(t => string.Equals(t.FilePath, path, StringComparison.OrdinalIgnoreCase)));
                if (used)
                {
                    continue;
                }
                _newFileNames.Add(path);
                if (!_iPod.FileSystem.DirectoryExists(control + "/Music"))
                {
                    _iPod.FileSystem.CreateDirectory(control + "/Music");
                }
                if (!_iPod.FileSystem.DirectoryExists(folder))
                {
                    _iPod.FileSystem.CreateDirectory(folder);
                }
                return path;
            }
        }
    }
}
