/*
 * Keeps three ringtone conversion settings (start second, clip size, skip flag) and stores them as
 * a binary plist in a folder under the device's control path. The constructor builds the device
 * and local file paths, creating both folders, then copies any existing device file to the local
 * path and reads it into the properties. CreateConfigFile writes new values locally and, when a
 * device is present, replaces the device file with that copy and deletes the local one.
 */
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
				return this._allSkip;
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
				return this._convertSize;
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
				return this._startSecond;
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
				// The path first names only the folder so it can be checked and created; the file
				// name is appended afterwards.
				this.configDevicePath = Path.Combine(this.ipod.FileSystem.IPodControlPath, this.DeviceConfigPath);
				if (!this.ipod.FileSystem.DirectoryExists(this.configDevicePath))
				{
					this.ipod.FileSystem.CreateDirectory(this.configDevicePath);
				}
				this.configDevicePath = Path.Combine(this.configDevicePath, this.ConfigName);
				this.configLocalPath = Path.Combine(this.ipod.Session.TempFilesPath, this.DeviceConfigPath);
				if (!Directory.Exists(this.configLocalPath))
				{
					Directory.CreateDirectory(this.configLocalPath);
				}
				this.configLocalPath = Path.Combine(this.configLocalPath, this.ConfigName);
				// Parsing runs only once both paths are complete, because it copies from the
				// device path to the local path.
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
		/// The arguments are written as given and the properties are not updated, so they keep the
		/// values parsed at construction.
		/// </summary>
		public void CreateConfigFile(double StartSec, RingtoneSizeEnum Size, bool KeepSkip)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
			dictionary2.Add("StartTime", StartSec);
			// The size is stored by its enum name, such as "Sec25", which the parser matches
			// without regard to case.
			dictionary2.Add("RingtoneSize", Size.ToString());
			dictionary2.Add("AllSkip", KeepSkip);
			dictionary.Add("RingtoneConvertConfig", dictionary2);
			PListReadWrite.writeBinary(dictionary, this.configLocalPath);
			if (this.ipod != null)
			{
				FileInfo fileInfo = new FileInfo(this.configLocalPath);
				// The device file is replaced only if the write left a non-empty local file;
				// otherwise the old device file stays.
				if (fileInfo.Exists && fileInfo.Length > 0L)
				{
					if (this.ipod.FileSystem.FileExists(this.configDevicePath))
					{
						this.ipod.FileSystem.DeleteFile(this.configDevicePath);
					}
					this.ipod.FileSystem.CopyFileToDevice(this.configLocalPath, this.configDevicePath);
					try
					{
						// A failed delete is ignored because the device copy has already been
						// made.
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
			// If the device has no file, every property keeps its default.
			if (this.ipod.FileSystem.FileExists(this.configDevicePath))
			{
				this.ipod.FileSystem.CopyFileFromDevice(this.configDevicePath, this.configLocalPath);
				try
				{
					// A failed read or cast ends parsing silently, and values set before the
					// failure remain.
					Dictionary<string, object> dictionary = (Dictionary<string, object>)PListReadWrite.readPlist(this.configLocalPath);
					Dictionary<string, object> dictionary2 = null;
					if (dictionary != null && dictionary.Count > 0)
					{
						if (dictionary.ContainsKey("RingtoneConvertConfig"))
						{
							dictionary2 = (Dictionary<string, object>)dictionary["RingtoneConvertConfig"];
						}
						if (dictionary2 != null && dictionary2.Count > 0)
						{
							string text = "";
							if (dictionary2.ContainsKey("StartTime"))
							{
								try
								{
									this.StartSecond = Convert.ToDouble(dictionary2["StartTime"]);
								}
								catch
								{
								}
							}
							if (dictionary2.ContainsKey("RingtoneSize"))
							{
								// The lowercase text is matched by substring, so "SECREST" becomes
								// "secrest" and gives SecRest, while unrecognised text falls back
								// to Sec40.
								text = dictionary2["RingtoneSize"].ToString().ToLower();
								if (text.Contains("sec40"))
								{
									this.ConvertSize = RingtoneSizeEnum.Sec40;
								}
								else
								{
									if (text.Contains("sec25"))
									{
										this.ConvertSize = RingtoneSizeEnum.Sec25;
									}
									else
									{
										if (text.Contains("secrest"))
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
								// A missing size key resets to Sec40, while a missing StartTime
								// keeps the current value.
								this.ConvertSize = RingtoneSizeEnum.Sec40;
							}
							if (dictionary2.ContainsKey("AllSkip"))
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
								// A missing AllSkip key resets to false, but a value that cannot
								// be converted keeps the current one.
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
