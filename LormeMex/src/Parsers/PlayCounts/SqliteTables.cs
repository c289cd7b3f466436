using System.Collections.Generic;
using System.Data.SQLite;

namespace LormeMex.Parsers.PlayCounts
{
    /// <summary>
    /// A device database holding the play counts and ratings made on the device.
    /// </summary>
    public abstract class SqliteTables
    {
        protected IPod _iPod;
        protected SQLiteConnection _dynamicConnection;
        protected SQLiteConnection _mediaLibraryConnection;

        protected SqliteTables(IPod pod)
        {
            _iPod = pod;
        }

        public abstract List<Entry> GetPlayCoutsAndRating();
    }
}
