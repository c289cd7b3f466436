using LormeMex.Parsers.iTunesDB;

namespace VelralixParsing.Entity
{
    /// <summary>
    /// A track of the desktop music library, as handed in for import and export. It is built into
    /// LormeMex rather than the tools library because its MediaType is the device library's.
    /// </summary>
    public class Track
    {
        public string Location { get; set; }
        public string Name { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string Genre { get; set; }
        public long Size { get; set; }
        public MediaType MediaType { get; set; }
        public int Bitrate { get; set; }
        public int Year { get; set; }
        public int Samplerate { get; set; }
        public int Playcount { get; set; }
        public int Rating { get; set; }
        public long Lastplaydate { get; set; }
        public bool IsVideo { get; set; }
    }
}
