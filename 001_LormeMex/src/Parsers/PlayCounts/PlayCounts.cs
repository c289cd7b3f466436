using System;
using LormeMex.Parsers.iTunesDB;

namespace LormeMex.Parsers.PlayCounts
{
    /// <summary>
    /// Brings the play counts and ratings made on the device into the music database.
    /// </summary>
    internal class PlayCounts
    {
        public PlayCounts(MusicDatabase musicDatabase)
        {
            throw new NotImplementedException("[SIDEDB]");
        }

        public void MergeChanges()
        {
            throw new NotImplementedException("[SIDEDB]");
        }
    }
}
