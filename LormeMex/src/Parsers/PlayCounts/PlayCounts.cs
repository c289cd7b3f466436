using System;
using System.Collections.Generic;
using LormeMex.DataTypes;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Parsers.PlayCounts.Sqlite;

namespace LormeMex.Parsers.PlayCounts
{
    /// <summary>
    /// Brings the play counts and ratings made on the device into the music database: from
    /// Dynamic.itdb before iOS 5, from MediaLibrary.sqlitedb after.
    /// </summary>
    internal class PlayCounts
    {
        private readonly MusicDatabase _musicDatabase;

        public PlayCounts(MusicDatabase musicDatabase)
        {
            _musicDatabase = musicDatabase;
        }

        public void MergeChanges()
        {
            IPod iPod = _musicDatabase.IPod;
            if (!iPod.DeviceInfo.IsIosDevice)
            {
                return;
            }
            SqliteTables tables = iPod.DeviceInfo.IsAirSync ? (SqliteTables)new IOS5Sqlite(iPod) : new IOSSqlite(iPod);
            foreach (Entry entry in tables.GetPlayCoutsAndRating())
            {
                Track track = _musicDatabase.TracksList.FindByDBId(long.Parse(entry.PersistentID));
                if (track == null || (track.PlayCount == entry.PlayCount && track.Rating != null && track.Rating.Ratingnum == entry.Rating))
                {
                    continue;
                }
                track.PlayCount = entry.PlayCount;
                track.Rating = new TrackRating { Ratingnum = entry.Rating };
                if (entry.DateLastPlayed != default(DateTime))
                {
                    track.DateLastPlayed = new IPodDateTime(entry.DateLastPlayed);
                }
                track.IsDirty = true;
                _musicDatabase.IsDirty = true;
            }
        }
    }
}
