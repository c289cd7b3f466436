namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// A file about to be added to the device's library, with the tags read from it.
    /// </summary>
    public class NewTrack
    {
        public string FilePath { get; set; }
        public string FileName { get { return FilePath == null ? null : System.IO.Path.GetFileName(FilePath); } }
        public string Title { get; set; }
        public string Album { get; set; }
        public string Artist { get; set; }
        public string AlbumArtist { get; set; }
        public string Genre { get; set; }
        public string Composer { get; set; }
        public string Comments { get; set; }
        public string ArtworkFile { get; set; }
        public uint Bitrate { get; set; }
        public uint Length { get; set; }
        public uint TrackNumber { get; set; }
        public uint Year { get; set; }
        public uint DiscNumber { get; set; }
        public uint TotalDiscCount { get; set; }
        public uint AlbumTrackCount { get; set; }
        public uint LastPlayedInt { get; set; }
        public bool? IsVideo { get; set; }
        public int SampleRate { get; set; }
        public int AudioChannels { get; set; }
        public int PlayCount { get; set; }
        public int Rating { get; set; }
        public MediaType DBMediaType { get; set; }
    }
}
