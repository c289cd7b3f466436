/*
 * Keeps three Wi-Fi switch flags in step with a binary plist stored on the device under its
 * control path. The constructor builds matching device and local temp paths, creates both folders
 * if needed, and loads the flags from the device copy through ParseConfigFile. CreateConfigFile
 * goes the other way: it writes the plist locally, replaces the device file, and then deletes the
 * local copy. With a null pod the paths stay empty and nothing is read.
 */
using System;
using System.Collections.Generic;
using VelraLixTools.Plist;
using System.IO;
using VelraLixTools.SysLog;


namespace LormeMex.ConfigerPlists
{
    public class WifiConfigPlist
    {
        /// <summary>
        /// Backing fields for the three flags. They start false and stay false when the device file
        /// is missing, empty or unreadable.
        /// </summary>
        bool _enableSwitchUSBToWifi;
        bool _enableSwitchWifiToUSB;
        bool _enableWifi;
        IPod ipod;

        /// <summary>
        /// Holds the folder path first and is turned into the full file path once that folder is
        /// known to exist.
        /// </summary>
        string configDevicePath = "";
        string configLocalPath = "";
        /// <summary>
        /// The same folder and file names are used both on the device and under the local temp
        /// path.
        /// </summary>
        readonly string ConfigName = "calriVioWifiConfig.plist";
        readonly string DeviceConfigPath = @"calriVioConfig";
        public WifiConfigPlist(IPod pod)
        {
            ipod = pod;
            if (ipod != null)
            {
                // The device file ends up at
                // IPodControlPath/calriVioConfig/calriVioWifiConfig.plist, and the local copy uses
                // the same two names under the session temp path.
                configDevicePath = Path.Combine(ipod.FileSystem.IPodControlPath, DeviceConfigPath);
                // The folder must exist before CopyFileToDevice can place the file inside it.
                if (!ipod.FileSystem.DirectoryExists(configDevicePath))
                {
                    ipod.FileSystem.CreateDirectory(configDevicePath);
                }
                configDevicePath = Path.Combine(configDevicePath, ConfigName);
                configLocalPath = Path.Combine(ipod.Session.TempFilesPath, DeviceConfigPath);
                // The local folder is needed by both CopyFileFromDevice and writeBinary.
                if (!Directory.Exists(configLocalPath))
                {
                    Directory.CreateDirectory(configLocalPath);
                }
                configLocalPath = Path.Combine(configLocalPath, ConfigName);
                // Parsing runs only here, inside the null check, because ParseConfigFile uses ipod
                // without checking it.
                ParseConfigFile();
            }
        }

        /// <summary>
        /// Writes the three flags under the key calriVioWifiConfig and replaces the device copy. The
        /// flag properties on this object are not changed here.
        /// </summary>
        public void CreateConfigFile(bool enableWifi,bool switchUSBToWifi,bool switchWifiToUSB)
        {
            // The flags are nested one level down, under the calriVioWifiConfig key, which is the
            // layout ParseConfigFile expects.
            Dictionary<string, object> plistcontent = new Dictionary<string, object>();
            Dictionary<string, object> subPlistcontent = new Dictionary<string, object>();
            subPlistcontent.Add("EnableWifi",enableWifi);
            subPlistcontent.Add("SwitchUSBToWifi", switchUSBToWifi);
            subPlistcontent.Add("SwitchWifiToUSB", switchWifiToUSB);
            plistcontent.Add("calriVioWifiConfig", subPlistcontent);
            PListReadWrite.writeBinary(plistcontent, configLocalPath);
            
            if (this.ipod != null)
            {
                FileInfo fi = new FileInfo(configLocalPath);
                // A missing or zero-length local file means the write did not work, so the device
                // copy is left alone.
                if (fi.Exists && (fi.Length > 0))
                {
                    // The old device file is deleted first so the copy starts clean instead of
                    // running into an existing file.
                    if (ipod.FileSystem.FileExists(configDevicePath))
                    {
                        ipod.FileSystem.DeleteFile(configDevicePath);
                    }
                    this.ipod.FileSystem.CopyFileToDevice(configLocalPath, configDevicePath);
                    try
                    {
                        // A failed local delete is ignored, because the next write replaces the
                        // file anyway.
                        File.Delete(configLocalPath);
                    }catch{ }

                }
            }
            GC.Collect();
        }

       

        /// <summary>
        /// Pulls the device file into the local path and sets each flag from it. A missing key or a
        /// value that cannot be converted gives false. If the device file is absent, the plist is
        /// empty, or the sub-dictionary is missing, the flags keep their current values. Any
        /// exception thrown while reading is swallowed. The local copy is not deleted afterwards.
        /// </summary>
        private void ParseConfigFile()
        {
            if(ipod.FileSystem.FileExists(configDevicePath))
            {
                ipod.FileSystem.CopyFileFromDevice(configDevicePath, configLocalPath);
                try
                {
                    Dictionary<string, object> plistContent = PListReadWrite.readPlist(configLocalPath) as Dictionary<string, object>;
                    if ((plistContent != null) && (plistContent.Count > 0))
                    {

                        Dictionary<string, object> subPlistContent = null;
                        if (plistContent.ContainsKey("calriVioWifiConfig"))
                        {
                            subPlistContent = plistContent["calriVioWifiConfig"] as Dictionary<string, object>;
                        }
                        if ((subPlistContent != null) && (subPlistContent.Count > 0))
                        {
                            if (subPlistContent.ContainsKey("EnableWifi"))
                            {
                                try
                                {
                                    // Convert.ToBoolean turns a stored true into true and the
                                    // number 1 into true. A string such as "yes" throws, and the
                                    // catch below then sets false.
                                    this.EnableWifi = Convert.ToBoolean(subPlistContent["EnableWifi"]);
                                }
                                catch
                                {
                                    this.EnableWifi = false;
                                }
                            }
                            else
                            {
                                this.EnableWifi = false;
                            }
                            if (subPlistContent.ContainsKey("SwitchUSBToWifi"))
                            {
                                try
                                {
                                    this.EnableSwitchUSBToWifi = Convert.ToBoolean(subPlistContent["SwitchUSBToWifi"]);
                                }
                                catch
                                {
                                    this.EnableSwitchUSBToWifi = false;
                                }
                            }
                            else
                            {
                                this.EnableSwitchUSBToWifi = false;
                            }
                            if (subPlistContent.ContainsKey("SwitchWifiToUSB"))
                            {
                                try
                                {
                                    this.EnableSwitchWifiToUSB = Convert.ToBoolean(subPlistContent["SwitchWifiToUSB"]);
                                }
                                catch
                                {
                                    this.EnableSwitchWifiToUSB = false;
                                }
                            }
                            else
                            {
                                this.EnableSwitchWifiToUSB = false;
                            }
                        }
                    }
                }
                catch { }
            }
        }



        #region 

        /// <summary>
        /// These properties only hold values in memory. Setting them does not write the file;
        /// CreateConfigFile must be called with the values.
        /// </summary>
        public bool EnableSwitchUSBToWifi
        {
            get { return _enableSwitchUSBToWifi; }
            set { _enableSwitchUSBToWifi = value; }
        }


        public bool EnableSwitchWifiToUSB
        {
            get { return _enableSwitchWifiToUSB; }
            set { _enableSwitchWifiToUSB = value; }
        }


        public bool EnableWifi
        {
            get { return _enableWifi; }
            set { _enableWifi = value; }
        }

        #endregion
    }
}
