using System;

namespace LormeMex.Parsers.PlayCounts
{
    /// <summary>
    /// The play count, rating and last play of one track, keyed by its persistent id.
    /// </summary>
    public class Entry
    {
        public string PersistentID { get; set; }
        public DateTime DateLastPlayed { get; set; }
        public int PlayCount { get; set; }
        public int Rating { get; set; }
    }
}
