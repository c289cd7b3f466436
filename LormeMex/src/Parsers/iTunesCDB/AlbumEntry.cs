/*
 * Adds an artist id and a RepresentativePid to the Entry fields of an album record.
 */
using System;

namespace LormeMex.Parsers.iTunesCDB
{
    class AlbumEntry : Entry
    {
        private Int64 artistId;

        public Int64 ArtistId
        {
            get { return artistId; }
            set { artistId = value; }
        }

        public long RepresentativePid { get; set; }
    }
}
