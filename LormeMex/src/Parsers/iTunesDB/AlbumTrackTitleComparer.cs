using System;
using System.Collections.Generic;

namespace LormeMex.Parsers.iTunesDB
{
	internal class AlbumTrackTitleComparer : IComparer<Track>
	{

	
		#region IComparer[Track] implementation
		public int Compare (Track x, Track y)
		{
			// A null album counts as empty on either side;
			// titles behave the same.
			int cp = (x.Album ?? string.Empty).CompareTo(y.Album ?? string.Empty);
			if (cp != 0)
			{
				return cp;
			}

			cp = x.TrackNumber.CompareTo(y.TrackNumber);
			if (cp != 0)
			{
				return cp;
			}

			return (x.Title ?? string.Empty).CompareTo(y.Title ?? string.Empty);
		}
		#endregion

	}
}
