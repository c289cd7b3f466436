/*
 * Stores the metadata of one iCloud backup together with its file and keybag lists, as plain
 * settable properties with no logic of their own. String fields start empty and both lists start
 * as empty lists, so a new instance returns no nulls until a setter assigns one. HasFiles and
 * HasKeybag are separate flags that nothing here links to the list contents, so code that fills
 * the lists has to set them as well.
 */
using System.Collections.Generic;
using LormeMex.Parsers.iCloud.Decryption;

namespace LormeMex.Parsers.iCloud
{
	public class iCloudBackup
	{
		#region __Fields__
		/// <summary>
		/// Size, modification time and snapshot ID stay zero until assigned.
		/// </summary>
		private long _backupSize;
		private string _build = "";
		private string _deviceColor = "";
		private string _deviceName = "";
		private string _deviceType = "";
		private List <FileEx> _fileList = new List<FileEx> ();
		private bool _hasFiles;
		private bool _hasKeybag;
		private string _icloudAccount = "";
		private string _iOSVersion = "";
		private List <Keybag> _keybagList = new List<Keybag> ();
		private long _lastModified;
		private string _model = "";
		private string _productType = "";
		private string _serialNumber = "";
		private string _shortProductType = "";
		private int _snapshotID;
		private string _uuid = "";
		#endregion
			

		#region __Properties__
		public long BackupSize {
			get { return _backupSize; }
			set { _backupSize = value; }
		}

		public string Build {
			get { return _build; }
			set { _build = value; }
		}

		public string DeviceColor {
			get { return _deviceColor; }
			set { _deviceColor = value; }
		}

		public string DeviceName {
			get { return _deviceName; }
			set { _deviceName = value; }
		}

		public string DeviceType {
			get { return _deviceType; }
			set { _deviceType = value; }
		}

		public List<FileEx> FileList {
			get { return _fileList; }
			// Assigning replaces the list reference, so code still holding the earlier list will
			// not see items added to the new one.
			set { _fileList = value; }
		}
		
		public bool HasFiles {
			get { return _hasFiles; }
			set { _hasFiles = value; }
		}
		
		public bool HasKeybag {
			get { return _hasKeybag; }
			set { _hasKeybag = value; }
		}

		public string iCloudAccount {
			get{ return _icloudAccount; }
			set{ _icloudAccount = value; }
		}
		
		public string IOSVersion {
			get { return _iOSVersion; }
			set { _iOSVersion = value; }
		}
		
		public List<Keybag> KeybagList {
			get { return _keybagList; }
			// Like FileList, this setter swaps the whole list rather than merging into it.
			set { _keybagList = value; }
		}
		
		public long LastModified {
			get { return _lastModified; }
			set { _lastModified = value; }
		}

		public string Model {
			get { return _model; }
			set { _model = value; }
		}

		public string ProductType {
			get { return _productType; }
			set { _productType = value; }
		}

		public string SerialNumber {
			get { return _serialNumber; }
			set { _serialNumber = value; }
		}

		public string ShortProductType {
			get { return _shortProductType; }
			set { _shortProductType = value; }
		}
		
		public int SnapshotID {
			get { return _snapshotID; }
			set { _snapshotID = value; }
		}

		
		public string Uuid {
			get { return _uuid; }
			set { _uuid = value; }
		}
		#endregion

	}
}
