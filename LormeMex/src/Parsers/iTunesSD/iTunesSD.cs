using System.IO;

namespace LormeMex.Parsers.iTunesSD
{
    /// <summary>
    /// Writes the player's iTunesSD playlist file through Header.
    /// </summary>
    class ITunesSD
    {
        private IPod _iPod;
        private Header _header;

        /// <summary>
        /// Initializes a new instance of the <see cref="ITunesSD"/> class.
        /// </summary>
        /// <param name="iPod">The IPod object.</param>
        public ITunesSD(IPod iPod)
        {
            _iPod = iPod;
            _header = new Header(iPod);
        }

        /// <summary>
        /// 备份数据
        /// </summary>
        public void Backup()
        {
            var path = _iPod.FileSystem.ITunesSDPath;
            if (_iPod.FileSystem.FileExists(path))
            {
                // Overwrites any earlier ".spbackup" copy. Nothing is copied when no file exists
                // yet.
                File.Copy(path, path + ".spbackup", true);
            }
        }

        /// <summary>
        /// 生成数据
        /// </summary>
        public void Generate()
        {
            // FileMode.Create truncates an existing file, so Backup must run before this to keep
            // the previous contents.
            var fs = new FileStream(_iPod.FileSystem.ITunesSDPath, FileMode.Create, FileAccess.Write);
            var bw = new BinaryWriter(fs);
            _header.Write(bw);
            bw.Flush();
            // Closing the writer also closes the underlying FileStream.
            bw.Close();
        }
    }
}
