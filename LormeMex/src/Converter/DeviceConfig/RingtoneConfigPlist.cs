using System;
using System.Collections.Generic;
using System.IO;
using LormeMex.Converter.DeviceConfig;
using VelraLixTools.Plist;
namespace LormeMex.Converter.DeviceConfig
{
	public class RingtoneConfigPlist
	{
		private bool _allSkip = false;

		private RingtoneSizeEnum _convertSize = RingtoneSizeEnum.Sec40;

		private double _startSecond = 0.0;

		private IPod ipod;

		private string configDevicePath = "";

		private string configLocalPath = "";

		private readonly string ConfigName = "RingtoneConvertConfig.plist";

		private readonly string DeviceConfigPath = "calriVioConfig";

		public bool AllSkip
		{
			get
			{
				bool allSkip = this._allSkip;
				return allSkip;
			}
			set
			{
				this._allSkip = value;
			}
		}

		public RingtoneSizeEnum ConvertSize
		{
			get
			{
				RingtoneSizeEnum convertSize = this._convertSize;
				return convertSize;
			}
			set
			{
				this._convertSize = value;
			}
		}

		public double StartSecond
		{
			get
			{
				double startSecond = this._startSecond;
				return startSecond;
			}
			set
			{
				this._startSecond = value;
			}
		}

		public RingtoneConfigPlist(IPod pod)
		{
			this.ipod = pod;
			// With no device, the device path stays empty, the local path uses the temp folder and nothing is read.
			if (this.ipod != null)
			{
				this.configDevicePath = Path.Combine(this.ipod.FileSystem.IPodControlPath, this.DeviceConfigPath);
				bool flag = !this.ipod.FileSystem.DirectoryExists(this.configDevicePath);
				if (flag)
				{
					this.ipod.FileSystem.CreateDirectory(this.configDevicePath);
				}
				this.configDevicePath = Path.Combine(this.configDevicePath, this.ConfigName);
				this.configLocalPath = Path.Combine(this.ipod.Session.TempFilesPath, this.DeviceConfigPath);
				bool flag2 = !Directory.Exists(this.configLocalPath);
				if (flag2)
				{
					Directory.CreateDirectory(this.configLocalPath);
				}
				this.configLocalPath = Path.Combine(this.configLocalPath, this.ConfigName);
				// Directories must exist first so the device file can be copied to the local path.
				this.ParseConfigFile();
			}
			else
			{
				this.configLocalPath = Path.Combine(Path.GetTempPath(), this.DeviceConfigPath);
				Directory.CreateDirectory(this.configLocalPath);
				this.configLocalPath = Path.Combine(this.configLocalPath, this.ConfigName);
			}
		}

		/// <summary>
		/// Writes the given values, not the AllSkip, ConvertSize and StartSecond properties;
		/// callers must pass the values to persist. Without a device the file is only written
		/// locally.
		/// </summary>
		public void CreateConfigFile(double StartSec, RingtoneSizeEnum Size, bool KeepSkip)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
			dictionary2.Add("StartTime", StartSec);
			// Stored as the enum name text, which ParseConfigFile matches case-insensitively by
			// substring.
			dictionary2.Add("RingtoneSize", Size.ToString());
			dictionary2.Add("AllSkip", KeepSkip);
			dictionary.Add("RingtoneConvertConfig", dictionary2);
			PListReadWrite.writeBinary(dictionary, this.configLocalPath);
			bool flag = this.ipod != null;
			if (flag)
			{
				FileInfo fileInfo = new FileInfo(this.configLocalPath);
				// The device copy is replaced only when the local write produced a non-empty file,
				// so a failed write never deletes the existing device settings.
				bool flag2 = fileInfo.Exists && fileInfo.Length > 0L;
				if (flag2)
				{
					bool flag3 = this.ipod.FileSystem.FileExists(this.configDevicePath);
					if (flag3)
					{
						// The old device file is deleted before copying, so the copy never has to
						// overwrite it.
						this.ipod.FileSystem.DeleteFile(this.configDevicePath);
					}
					this.ipod.FileSystem.CopyFileToDevice(this.configLocalPath, this.configDevicePath);
					try
					{
						// The local copy is only a staging file; failing to remove it must not
						// fail the save.
						File.Delete(this.configLocalPath);
					}
					catch
					{
					}
				}
			}
			GC.Collect();
		}

		private void ParseConfigFile()
		{
			// A missing device file leaves the field defaults: start 0.0, Sec40, no skip.
			bool flag = !this.ipod.FileSystem.FileExists(this.configDevicePath);
			if (!flag)
			{
				this.ipod.FileSystem.CopyFileFromDevice(this.configDevicePath, this.configLocalPath);
				try
				{
					// Any malformed or wrongly typed plist is swallowed here, leaving whatever
					// values were already read.
					Dictionary<string, object> dictionary = (Dictionary<string, object>)PListReadWrite.readPlist(this.configLocalPath);
					Dictionary<string, object> dictionary2 = null;
					bool flag2 = dictionary != null && dictionary.Count > 0;
					if (flag2)
					{
						flag2 = dictionary.ContainsKey("RingtoneConvertConfig");
						if (flag2)
						{
							dictionary2 = (Dictionary<string, object>)dictionary["RingtoneConvertConfig"];
						}
						flag2 = (dictionary2 != null && dictionary2.Count > 0);
						if (flag2)
						{
							string text = "";
							flag2 = dictionary2.ContainsKey("StartTime");
							if (flag2)
							{
								try
								{
									// An unconvertible start time keeps the previous value instead
									// of failing the whole read.
									this.StartSecond = Convert.ToDouble(dictionary2["StartTime"]);
								}
								catch
								{
								}
							}
							flag2 = dictionary2.ContainsKey("RingtoneSize");
							if (flag2)
							{
								// Matched by substring on the lowercased text, so any value
								// containing "sec40", "sec25" or "secrest" is accepted; anything
								// else falls back to Sec40.
								text = dictionary2["RingtoneSize"].ToString().ToLower();
								flag2 = text.Contains("sec40");
								if (flag2)
								{
									this.ConvertSize = RingtoneSizeEnum.Sec40;
								}
								else
								{
									flag2 = text.Contains("sec25");
									if (flag2)
									{
										this.ConvertSize = RingtoneSizeEnum.Sec25;
									}
									else
									{
										flag2 = text.Contains("secrest");
										if (flag2)
										{
											this.ConvertSize = RingtoneSizeEnum.SecRest;
										}
										else
										{
											this.ConvertSize = RingtoneSizeEnum.Sec40;
										}
									}
								}
							}
							else
							{
								this.ConvertSize = RingtoneSizeEnum.Sec40;
							}
							flag2 = dictionary2.ContainsKey("AllSkip");
							if (flag2)
							{
								try
								{
									this.AllSkip = Convert.ToBoolean(dictionary2["AllSkip"]);
								}
								catch
								{
								}
							}
							else
							{
								this.AllSkip = false;
							}
						}
					}
				}
				catch
				{
				}
			}
		}
	}
}
