/*
 * Holds one recording record as plain get/set properties over private fields, on top of
 * BaseDatabaseElement. Nothing is validated or derived, so each value reads back exactly as it was
 * last set, and the string fields stay null until assigned.
 */
using System.IO;
using LormeMex.Parsers;


namespace LormeMex.Parsers.Recordings 
{	
	public class RecordingEntry : BaseDatabaseElement
	{
	
		public string ExportPath
		{
			get
			{
				return _exportPath;
			}
			set
			{
				_exportPath = value;				
			}
		}
		
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				_Name = value;				
			}
		}
		
		public string Path
		{
			get
			{
				return _Path;
			}
			set
			{
				_Path = value;				
			}
		}
		
		public long Pid
		{
			get
			{
				return _pid;
			}
			set
			{
				_pid = value;				
			}
		}
		
		public decimal Recorded
		{
			get
			{
				return _Recorded;
			}
			set
			{
				_Recorded = value;				
			}
		}
		
		public string Recordingkey
		{
			get
			{
				return _recordingkey;
			}
			set
			{
				_recordingkey = value;				
			}
		}
		
		/// <summary>
		/// Size is stored as text, separate from the numeric Sizelength, and setting one never
		/// updates the other.
		/// </summary>
		public string Size
		{
			get
			{
				return _Size;
			}
			set
			{
				_Size = value;				
			}
		}
		
		public long Sizelength
		{
			get
			{
				return _sizelength;
			}
			set
			{
				_sizelength = value;				
			}
		}
		
		/// <summary>
		/// Time is likewise text kept apart from the numeric Timelength, with no link between them.
		/// </summary>
		public string Time
		{
			get
			{
				return _Time;
			}
			set
			{
				_Time = value;				
			}
		}
		
		public double Timelength
		{
			get
			{
				return _timelength;
			}
			set
			{
				_timelength = value;				
			}
		}
		
		/// <summary>
		/// Z_PK reads 0 until it is set.
		/// </summary>
		public int Z_PK
		{
			get
			{
				return _z_PK;
			}
			set
			{
				_z_PK = value;				
			}
		}
	
		private string _exportPath;
		private string _Name;
		private string _Path;
		private long _pid;
		private decimal _Recorded;
		private string _recordingkey;
		private string _Size;
		private long _sizelength;
		private string _Time;
		private double _timelength;
		private int _z_PK;
	}	
}
