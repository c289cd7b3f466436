using System.IO;

namespace LormeMex.Parsers.iTunesDB
{
	/// <summary>
	/// string elements are:
	/// 1) Playlist/Podcast/File title
	/// 2) url link
	/// </summary>
	internal abstract class StringMHOD : LormeMex.Parsers.iTunesDB.BaseMHODElement
	{
		/// <summary>
		/// Each concrete element decides how its string value is stored.
		/// </summary>
		public abstract string Data { get; set; }

		protected StringMHOD( ) : base( )
		{ 
		} 
	}
}
