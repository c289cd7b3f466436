using LormeMex.Parsers.iTunesDB;

namespace LormeMex.Parsers
{
    /// <summary>
    /// A book: its persistent id, name, kind, size and the local file it is in.
    /// </summary>
    public class IBookEntity
    {
        public string persistenId { get; set; }
        public string FullPath { get; set; }
        public string Name { get; set; }
        public long BookSize { get; set; }
        public MediaType IBookType { get; set; }
    }
}
