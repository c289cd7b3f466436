/*
 * Reads the track list that follows a list-container header, after the base element's own read,
 * and reports the section size as header plus list.
 */
using System.IO;

namespace LormeMex.Parsers.iTunesDB
{
	internal class TrackListContainer : BaseDatabaseElement
	{
		ListContainerHeader _header;
		/// <summary>
		/// Null until Read runs; Write, GetSectionSize and GetTrackList all dereference it.
		/// </summary>
		TrackList _childSection;

		
		public TrackListContainer(ListContainerHeader parent)
		{
			_header = parent;
		}

		internal override void Write(BinaryWriter writer)
		{
			_childSection.Write(writer);
		}

		internal override void Read(IPod iPod, BinaryReader reader)
		{
			base.Read (iPod, reader);

			_childSection = new TrackList();
			_childSection.Read(iPod, reader);
		} 
		
		internal override int GetSectionSize()
		{
			// For example, a 12-byte header plus a 100-byte list gives 112.
			return _header.HeaderSize + _childSection.GetSectionSize();	
		}
		
		internal TrackList GetTrackList()
		{
			return _childSection;	
		}
	}
}
