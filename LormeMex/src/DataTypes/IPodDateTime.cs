/*
 * Holds one point in time as both a DateTime and a uint timestamp, deriving whichever one was not
 * given through Helpers at construction, so the pair never changes afterward; instances order by
 * timestamp.
 */
using System;
using LormeMex.Parsers;

namespace LormeMex.DataTypes
{
	public class IPodDateTime : IComparable
	{
		private DateTime _dateTime;
		private uint _timeStamp;

		public IPodDateTime (DateTime date)
		{
			_dateTime = date;
			_timeStamp = LormeMex.Parsers.Helpers.GetTimeStampFromDate (_dateTime);
		}

		public IPodDateTime (uint timestamp)
		{
			_dateTime = LormeMex.Parsers.Helpers.GetDateTimeFromTimeStamp (timestamp);
			_timeStamp = timestamp;
		}
		
		public int CompareTo (object obj)
		{
			// The argument is cast straight to IPodDateTime, so CompareTo expects only
			// IPodDateTime values.
			return this._timeStamp.CompareTo (((IPodDateTime)obj).TimeStamp);
		}
		
		public override string ToString ()
		{
			// A zero timestamp prints as an empty string instead of its converted date.
			if (_timeStamp == 0) {
				return string.Empty;
			} 

			return _dateTime.ToString ();
		}
		public DateTime DateTime {
			get { return _dateTime; }
		}
		
		public uint TimeStamp {
			get { return _timeStamp; }
		}

	}
}
