/*
 * Stores per-device conversion settings (video format, auto size, audio format, quality) in a
 * binary plist kept in a calriVioConfig folder under the device's iPod control path. The
 * constructor builds the device path and a local temp path, creating either folder if missing,
 * then copies the device file down and parses it into the properties. Without a device it keeps
 * the defaults. CreateConfigFile goes the other way: it writes the given values to the local path,
 * replaces the device copy with that file and deletes the local file. Both directions use one
 * nested dictionary under the key calriVioConvertConfig.
 */
using LormeMex.Converter.MediaEntity;
using VelraLixTools.Plist;
using VelraLixTools.SysLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LormeMex.Converter.DeviceConfig
{
    public class ConfigPlist
    {
        /// <summary>
        /// These defaults stay in effect when no device is given, when the device has no config
        /// file, or when a key is absent or unreadable.
        /// </summary>
        private MediaFormatEnum _audioFormat = MediaFormatEnum.AAC;
        private bool _audioNoConvert = false;
        private bool _autoSize = true;
        private MediaFormatEnum _mediaFormat = MediaFormatEnum.MPEG4;
        private bool _mediaNoConvert = false;
        private QualityTypeEnum _quality = QualityTypeEnum.HighQuality;
        /// <summary>
        /// Both paths start empty and are filled by the constructor only when a device is passed.
        /// </summary>
        private string configDevicePath = "";
        private string configLocalPath = "";
        private readonly string ConfigName = "calriVioConvertConfig.plist";
        private readonly string DeviceConfigPath = "calriVioConfig";
        private IPod ipod;

        public ConfigPlist(IPod pod)
        {
            this.ipod = pod;
            if (this.ipod != null)
            {
                // The folder name is combined first so the directory can be created, then the file
                // name is appended; the same two steps build the local path under the session temp
                // folder.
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
                // Parsing happens at construction, so the properties reflect the device file as it
                // was when the object was built.
                this.ParseConfigFile();
            }
        }

        public void CreateConfigFile(MediaFormatEnum ConvertFormat, bool AutoSize, MediaFormatEnum AudioFormat, QualityTypeEnum Quality)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
            // Enums are stored by name via ToString, and ParseConfigFile later matches that name
            // by lowercase substring; for example, H264 is written as "H264" and read back through
            // "h264".
            dictionary2.Add("MediaFormat", ConvertFormat.ToString());
            dictionary2.Add("AutoSize", AutoSize);
            dictionary2.Add("AudioFormat", AudioFormat.ToString());
            dictionary2.Add("Quality", Quality.ToString());
            dictionary.Add("calriVioConvertConfig", dictionary2);
            // writeBinary produces the binary plist form, nested under calriVioConvertConfig as
            // ParseConfigFile expects.
            PListReadWrite.writeBinary(dictionary, this.configLocalPath);
            if (this.ipod != null)
            {
                FileInfo info = new FileInfo(this.configLocalPath);
                // The device copy is only replaced when the local write produced a non-empty file;
                // an existing device file is deleted first, then the new file is copied up.
                if (info.Exists && (info.Length > 0L))
                {
                    if (this.ipod.FileSystem.FileExists(this.configDevicePath))
                    {
                        this.ipod.FileSystem.DeleteFile(this.configDevicePath);
                    }
                    this.ipod.FileSystem.CopyFileToDevice(this.configLocalPath, this.configDevicePath);
                    try
                    {
                        // The local file is removed after upload, and a failed delete is ignored.
                        System.IO.File.Delete(this.configLocalPath);
                    }
                    catch
                    {
                    }
                }
            }

            GC.Collect();
        }

        /// <summary>
        /// Reads the device config into the properties; it dereferences ipod directly, so it is
        /// only called from the constructor after the null check and after both paths are set.
        /// </summary>
        private void ParseConfigFile()
        {
            bool a = false;
            a = ipod.FileSystem.FileExists(this.configDevicePath);
            LogMessager.WriteDebug(string.Format("convert file path is {0}, file exsit {1}", this.configDevicePath, a));
         
            if (a)
            {
                // The device file is copied to the local path, and the plist is read from that
                // copy.
                ipod.FileSystem.CopyFileFromDevice(this.configDevicePath, this.configLocalPath);
                if (File.Exists(this.configLocalPath))
                {
                    try
                    {
                        // A root that is not a dictionary, or a missing or non-dictionary
                        // calriVioConvertConfig entry, leaves every property at its current value.
                        // Any exception while reading is swallowed, keeping whatever was assigned
                        // before it.
                        Dictionary<string, object> dictionary = PListReadWrite.readPlist(this.configLocalPath) as Dictionary<string, object>;
                        Dictionary<string, object> dictionary2 = null;
                        if ((dictionary != null) && (dictionary.Count > 0))
                        {
                            if (dictionary.ContainsKey("calriVioConvertConfig"))
                            {
                                dictionary2 = dictionary["calriVioConvertConfig"] as Dictionary<string, object>;
                            }
                            if ((dictionary2 != null) && (dictionary2.Count > 0))
                            {
                                string str = "";
                                if (dictionary2.ContainsKey("MediaFormat"))
                                {
                                    str = dictionary2["MediaFormat"].ToString().ToLower();
                                     LogMessager.WriteDebug(string.Format("Config'MediaFormat is {0}",str));
                                    // Matching uses substring tests in this order, and any
                                    // unrecognised text falls back to MPEG4.
                                    if (str.Contains("mpeg4"))
                                    {
                                        this.MediaFormat = MediaFormatEnum.MPEG4;
                                    }
                                    else if (str.Contains("h264"))
                                    {
                                        this.MediaFormat = MediaFormatEnum.H264;
                                    }
                                    else if (str.Contains("nomediaconvert"))
                                    {
                                        this.MediaFormat = MediaFormatEnum.noMediaConvert;
                                    }
                                    else
                                    {
                                        this.MediaFormat = MediaFormatEnum.MPEG4;
                                    }
                                }
                                if (dictionary2.ContainsKey("AutoSize"))
                                {
                                    try
                                    {
                                        // A value Convert.ToBoolean cannot handle leaves AutoSize
                                        // unchanged, while a missing key forces it to true.
                                        this.AutoSize = Convert.ToBoolean(dictionary2["AutoSize"]);
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    this.AutoSize = true;
                                }
                                if (dictionary2.ContainsKey("AudioFormat"))
                                {
                                    str = dictionary2["AudioFormat"].ToString().ToLower();
                                     LogMessager.WriteDebug(string.Format("Config'AudioFormat is {0}",str));
                                    // Order matters because each check is a substring test: "aac"
                                    // is checked first, and any other value containing "mp" maps
                                    // to MP. For example, "mpeg4" contains "mp" and becomes MP.
                                    // Unrecognised text falls back to AAC.
                                    if (str.Contains("aac"))
                                    {
                                        this.AudioFormat = MediaFormatEnum.AAC;
                                    }
                                    else if (str.Contains("mp"))
                                    {
                                        this.AudioFormat = MediaFormatEnum.MP;
                                    }
                                    else if (str.Contains("noaudiaconvert"))
                                    {
                                        this.AudioFormat = MediaFormatEnum.noAudiaConvert;
                                    }
                                    else
                                    {
                                        this.AudioFormat = MediaFormatEnum.AAC;
                                    }
                                }
                                if (dictionary2.ContainsKey("Quality"))
                                {
                                    str = dictionary2["Quality"].ToString().ToLower();
                                    LogMessager.WriteDebug(string.Format("Config'Quality is {0}", str));
                                    // Anything other than highquality or lowquality text defaults
                                    // to HighQuality.
                                    if (str.Contains("highquality"))
                                    {
                                        this.Quality = QualityTypeEnum.HighQuality;
                                    }
                                    else if (str.Contains("lowquality"))
                                    {
                                        this.Quality = QualityTypeEnum.LowQuality;
                                    }
                                    else
                                    {
                                        this.Quality = QualityTypeEnum.HighQuality;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                else
                    LogMessager.WriteDebug(string.Format("local catch file {0} exsit state is {1}", this.configLocalPath, false));
            }
        }

        public MediaFormatEnum AudioFormat
        {
            get
            {
                MediaFormatEnum enum2 = this._audioFormat;
                return enum2;
            }
            set
            {
                this._audioFormat = value;
            }
        }

        public bool AudioNoConvert
        {
            get
            {
                bool flag = this._audioNoConvert;
                return flag;
            }
            set
            {
                this._audioNoConvert = value;
            }
        }

        public bool AutoSize
        {
            get
            {
                bool flag = this._autoSize;
                return flag;
            }
            set
            {
                this._autoSize = value;
            }
        }

        public MediaFormatEnum MediaFormat
        {
            get
            {
                MediaFormatEnum enum2 = this._mediaFormat;
                return enum2;
            }
            set
            {
                this._mediaFormat = value;
            }
        }

        public bool MediaNoConvert
        {
            get
            {
                bool flag = this._mediaNoConvert;
                return flag;
            }
            set
            {
                this._mediaNoConvert = value;
            }
        }

        /// <summary>
        /// Only HighQuality and LowQuality are ever read back from the plist into this property.
        /// </summary>
        public QualityTypeEnum Quality
        {
            get
            {
                QualityTypeEnum enum2 = this._quality;
                return enum2;
            }
            set
            {
                this._quality = value;
            }
        }
    }
}
