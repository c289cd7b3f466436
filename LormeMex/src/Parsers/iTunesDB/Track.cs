/*
 * Orders Track objects for sorting by comparing fields in a fixed sequence and returning at the
 * first field that differs. There are two orders: one leads with Genre, the other leaves genre
 * out. After that, both compare SortArtist, Album, the numeric TrackNumber and finally Title.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace LormeMex.Parsers.iTunesDB
{
    internal class GenreArtistAlbumTrackTitleComparer : IComparer<Track>
    {
        #region IComparer<Track> Members

        /// <summary>
        /// Ties fall through to the next key. Tracks of one album therefore group together and sort
        /// by number, so track 2 comes before track 10 because TrackNumber is compared as a number,
        /// not as text. A null string on x is compared as an empty string.
        /// </summary>
        public int Compare(Track x, Track y)
        {        
            
            int compareVal =(x.Genre??string.Empty).CompareTo(y.Genre);
            if (compareVal != 0)
                return compareVal;

            compareVal = (x.SortArtist??string.Empty).CompareTo(y.SortArtist);
            if (compareVal != 0)
                return compareVal;

            compareVal = (x.Album??string.Empty).CompareTo(y.Album);
            if (compareVal != 0)
                return compareVal;

            compareVal = x.TrackNumber.CompareTo(y.TrackNumber);
            if (compareVal != 0)
                return compareVal;

            compareVal = (x.Title??string.Empty).CompareTo(y.Title);

            return compareVal;
        }

        #endregion
    }

    internal class ArtistAlbumTrackTitleComparer : IComparer<Track>
    {
        #region IComparer<Track> Members

        public int Compare(Track x, Track y)
        {
            int compareVal = (x.SortArtist ?? string.Empty).CompareTo(y.SortArtist);
            if (compareVal != 0)
                return compareVal;

            compareVal = (x.Album ?? string.Empty).CompareTo(y.Album);
            if (compareVal != 0)
                return compareVal;

            compareVal = x.TrackNumber.CompareTo(y.TrackNumber);
            if (compareVal != 0)
                return compareVal;

            compareVal = (x.Title ?? string.Empty).CompareTo(y.Title);

            return compareVal;
        }

        #endregion
    }          
}
