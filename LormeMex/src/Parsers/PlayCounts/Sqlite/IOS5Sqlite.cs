/*
 * Copies the device's media library database and its -shm and -wal companion files into the
 * session's temp folder, then reads per-track play statistics from that local copy. The
 * constructor checks free space on the temp drive, copies each file with up to three attempts, and
 * opens a SQLite connection on the copy in the inherited _mediaLibraryConnection.
 * GetPlayCoutsAndRating queries that connection, so it can only run after the constructor has
 * finished. The companion files are placed beside the main file under matching names so SQLite can
 * pick up write-ahead-log content when it opens the copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LormeMex;
using System.IO;
using System.Data;
using System.Data.SQLite;


namespace LormeMex.Parsers.PlayCounts.Sqlite
{

	//-----------------------------------------------------------------------
	///<summary>
	/// Access the song plays tables from iPhone 4S
	///</summary>
	//-----------------------------------------------------------------------
	public class IOS5Sqlite : SqliteTables
	{
		/// <summary>
		/// Local temp paths for the copied files, each built from the session's TempFilesPath.
		/// </summary>
		protected string _localArtWorkDatFile;
		protected string _localLibraryFile;
		protected string _localLibrarySHMFile;
		protected string _localLibraryWALFile;

		public IOS5Sqlite( IPod pod ) : base( pod )
		{
			//--while copying to a local temporary directory, re-copy 
			//--the files if the source file is being changed while copying

			System.IO.DriveInfo di = new System.IO.DriveInfo(new DirectoryInfo(this._iPod.Session.TempFilesPath).Root.ToString());
			//--获取当前电脑磁盘的可用空间，单位为字节
			long availableFreeSpace = di.AvailableFreeSpace;
			// Device file sizes, read before copying; a missing file counts as zero. The copy
			// loops compare against these sizes to judge whether a copy is complete.
			long copyFileDatas = 0;
			long libraryCopyLength = 0;
			long librarySHMFileCopyLength = 0;
			long libraryDashFileCopyLength = 0;

			if (_iPod.FileSystem.FileExists(_iPod.FileSystem.ITunesFolderPath + "\\MediaLibrary.sqlitedb")) {
				libraryCopyLength = _iPod.FileSystem.GetFileLength(_iPod.FileSystem.ITunesFolderPath + "\\MediaLibrary.sqlitedb");
			}
			if (_iPod.FileSystem.FileExists(_iPod.FileSystem.ITunesFolderPath + "\\MediaLibrary.sqlitedb-shm")) {
				librarySHMFileCopyLength = _iPod.FileSystem.GetFileLength(_iPod.FileSystem.ITunesFolderPath + "\\MediaLibrary.sqlitedb-shm");
			}

			if (_iPod.FileSystem.FileExists(_iPod.FileSystem.ITunesFolderPath + "\\MediaLibrary.sqlitedb-wal")) {
				libraryDashFileCopyLength = _iPod.FileSystem.GetFileLength(_iPod.FileSystem.ITunesFolderPath + "\\MediaLibrary.sqlitedb-wal");
			}

			copyFileDatas = libraryCopyLength + librarySHMFileCopyLength + libraryDashFileCopyLength;

			// Throws unless free space is strictly larger than the three files combined, e.g. 50
			// MB free against a 48 MB database, 32 KB shm and 2 MB wal (about 50.03 MB) throws.
			if (availableFreeSpace <= copyFileDatas)
			{
				throw new Exceptions.OutOfDiskSpaceException("MSG_COM_System_Out_Of_Space", new string[] { di.Name });
			}
			
			// copy the real library file locally
			_localLibraryFile = Path.Combine( _iPod.Session.TempFilesPath, "MediaLibrary.sqlitedb" );
			_localLibrarySHMFile = Path.Combine( _iPod.Session.TempFilesPath, "MediaLibrary.sqlitedb-shm" );
			_localLibraryWALFile = Path.Combine( _iPod.Session.TempFilesPath, "MediaLibrary.sqlitedb-wal" );

			// Deletes any earlier copy and recopies up to three times, stopping once the local
			// length equals the length read from the device. If no attempt matches, the third copy
			// is kept. The two loops below repeat this for the shm and wal files.
			for (int i = 3; i > 0; i--)
			{
				if (File.Exists(_localLibraryFile))
				{
					try
					{
						File.Delete(_localLibraryFile);
					}
					catch( Exception ex )
					{
						VelraLixTools.SysLog.LogMessager.Write( ex.StackTrace, VelraLixTools.SysLog.LogMessager.LogMessageType.Debug );
					}
				}
				
				_iPod.FileSystem.CopyFileFromDevice(_iPod.FileSystem.ITunesFolderPath + "\\MediaLibrary.sqlitedb", _localLibraryFile);
				if (File.Exists(_localLibraryFile) && new System.IO.FileInfo(_localLibraryFile).Length == libraryCopyLength)
				{
					break;
				}
			}
			for (int i = 3; i > 0; i--)
			{
				if (File.Exists(_localLibrarySHMFile))
				{
					try
					{
						File.Delete(_localLibrarySHMFile);
					}
					catch( Exception ex )
					{
						VelraLixTools.SysLog.LogMessager.Write( ex.StackTrace, VelraLixTools.SysLog.LogMessager.LogMessageType.Debug );
					}
				}
				_iPod.FileSystem.CopyFileFromDevice(_iPod.FileSystem.ITunesFolderPath + "\\MediaLibrary.sqlitedb-shm", _localLibrarySHMFile);
				if (File.Exists(_localLibrarySHMFile) && new System.IO.FileInfo(_localLibrarySHMFile).Length == librarySHMFileCopyLength)
				{
					break;
				}
			}
			for (int i = 3; i > 0; i--)
			{
				if (File.Exists(_localLibraryWALFile))
				{
					try
					{
						File.Delete(_localLibraryWALFile);
					}
					catch( Exception ex )
					{
						VelraLixTools.SysLog.LogMessager.Write( ex.StackTrace, VelraLixTools.SysLog.LogMessager.LogMessageType.Debug );
					}
				}
				_iPod.FileSystem.CopyFileFromDevice(_iPod.FileSystem.ITunesFolderPath + "\\MediaLibrary.sqlitedb-wal", _localLibraryWALFile);
				if (File.Exists(_localLibraryWALFile) && new System.IO.FileInfo(_localLibraryWALFile).Length == libraryDashFileCopyLength)
				{
					break;
				}
			}
			// The connection targets only the main file, and SQLite finds the -shm and -wal copies
			// by name in the same folder.
			_mediaLibraryConnection = new SQLiteConnection( "Data Source=" + _localLibraryFile + ";Version=3;" );			
			_mediaLibraryConnection.Open( );
		}

		public override List<Entry> GetPlayCoutsAndRating( )
		{
			List<Entry> alEntries = new List<Entry>();

			// The inner join keeps only stats rows whose item_pid also exists in item. Results
			// come back ordered by item_pid.
			using( SQLiteCommand cmd = new SQLiteCommand( "select a.item_pid, date_played, play_count_user, user_rating " +
												   "from item_stats as a inner join item as b on a.item_pid=b.item_pid order by a.item_pid", _mediaLibraryConnection ) )
			using( SQLiteDataReader reader = cmd.ExecuteReader( ) )
			{
				Entry e = null;

				while( reader.Read( ) )
				{
					// A failure in any field except the date is logged and the whole row is
					// skipped, so the list may hold fewer entries than the query returned.
					try {
					e = new Entry( );
					e.PersistentID = reader.GetInt64( 0 ).ToString( );

					// The date is rounded to a whole number before the UInt32 conversion. Any
					// failure here leaves DateLastPlayed at its default, and the row is still
					// kept.
					try {
						e.DateLastPlayed = Helpers.GetDateTimeFromTimeStamp2001( Convert.ToUInt32(Math.Round(reader.GetDecimal(1))) );
					}catch{}

					e.PlayCount = reader.GetInt32( 2 );
					e.Rating = reader.GetInt32( 3 );
					
					alEntries.Add(e);
					} catch( Exception ex ) {
						VelraLixTools.SysLog.LogMessager.Write( string.Format( "StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message ), VelraLixTools.SysLog.LogMessager.LogMessageType.Debug );
					}
				}
			}

			return alEntries;
		}
	}
}
