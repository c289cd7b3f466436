using System.Collections.Generic;

namespace LormeMex.ParsesSqlite
{
    /// <summary>
    /// A playlist as the MediaLibrary database holds it: its id, name and the ids of its tracks.
    /// </summary>
    public class PlaylistFromSqlite
    {
        public PlaylistFromSqlite()
        {
            TrackItems = new List<long>();
        }

        public long DBID { get; set; }

        public string Name { get; set; }

        public List<long> TrackItems { get; private set; }
    }
}
