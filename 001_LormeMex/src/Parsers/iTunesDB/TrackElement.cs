using System;
using System.Collections.Generic;
using LormeMex.DataTypes;
using LormeMex.Entity;

namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// One track of the device's music library (an mhit record with its MHOD children).
    /// </summary>
    public class Track
    {
        internal IPodTrackSize _fileSize;
        internal IPodTrackLength _trackLength;

        public Track()
        {
            PlaylistPids = new List<long>();
            ArtworkList = new List<ArtworkEntity>();
        }

        public string Title { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string AlbumArtist { get; set; }
        public string Genre { get; set; }
        public string Composer { get; set; }
        public string Comment { get; set; }
        public string SortArtist { get; set; }
        public uint Year { get; set; }
        public uint TrackNumber { get; set; }
        public uint DiscNumber { get; set; }
        public uint TotalDiscCount { get; set; }
        public uint AlbumTrackCount { get; set; }
        public uint Bitrate { get; set; }
        public uint SampleRate { get; set; }
        public int AudioChannels { get; set; }
        public int PlayCount { get; set; }
        public TrackRating Rating { get; set; }
        public IPodDateTime DateLastPlayed { get; set; }
        public MediaType MediaType { get; set; }
        public string MediaTypeName { get; set; }
        public string FileType { get; set; }
        public string FilePath { get; set; }
        public string SrcFilePath { get; set; }
        public long DBId { get; set; }
        public long sqlID { get; set; }
        public string PersistentID { get; set; }
        public string PluginassetID { get; set; }
        public long Item_artist_pid { get; set; }
        public long Album_artist_pid { get; set; }
        public long Album_pid { get; set; }
        public long Artworkcacheid { get; set; }
        public List<long> PlaylistPids { get; private set; }
        public bool IsDirty { get; set; }
        public bool IsShow { get; set; }
        public bool FileIsExist { get; set; }
        public bool IsPurchaseFile { get; set; }
        public bool IsVideo { get; set; }
        public string PurchasesArtworkPath { get; set; }
        public string ArtworkPath { get; set; }
        public string DeviceArtworkPath { get; set; }
        public List<ArtworkEntity> ArtworkList { get; private set; }
        public byte[] ArtworkByteData { get; set; }
        public long BookSize { get; set; }
        public int CollectionKey { get; set; }
        public int StartTime { get; set; }
        public int VolumeAdjustment { get; set; }
        public int BookmarkTime { get; set; }
        public bool RememberPlaybackPosition { get; set; }

        public IPodTrackSize FileSize
        {
            get { return _fileSize; }
        }

        public IPodTrackLength Length
        {
            get { return _trackLength; }
        }

        public string GetTrackArtworkPath()
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public void SetArtwork(string path)
        {
            throw new NotImplementedException("[MUSIC]");
        }
    }

    /// <summary>
    /// A track's rating.
    /// </summary>
    public class TrackRating
    {
        public int Ratingnum { get; set; }
    }
}
