using System;
using System.Collections.Generic;

namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// The device's music database (iTunesDB or iTunesCDB), parsed and saved.
    /// </summary>
    internal class MusicDatabase
    {
        public MusicDatabase(IPod iPod)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public void Parse()
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public void Save()
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public void AssertIsWritable()
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public bool IsDirty
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public bool DataBaseDamage
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public CompatibilityType Compatibility
        {
            get { throw new NotImplementedException("[MUSIC]"); }
            set { throw new NotImplementedException("[MUSIC]"); }
        }

        public PlaylistList PlaylistsList
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public TrackList TracksList
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public DatabaseRootElement DatabaseRoot
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }
    }

    /// <summary>
    /// The root (mhbd) section of the music database.
    /// </summary>
    internal class DatabaseRootElement
    {
        public int VersionNumber
        {
            get { throw new NotImplementedException("[MUSIC]"); }
        }

        public IEnumerable<Playlist> GetPlaylistListV2()
        {
            throw new NotImplementedException("[MUSIC]");
        }
    }
}
