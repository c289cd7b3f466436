/*
 * Volume device class: it creates Volume devices and, on construction, builds a sorted map from
 * each drive's volume name to its drive letter.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace UsbEject.Library
{
    class VolumeDeviceClass : DeviceClass
    {
        #region Properties

        internal SortedDictionary<String, String> _logicalDrives;

        /// <summary>
        /// Each device this class enumerates is created as a Volume with the same arguments.
        /// </summary>
        internal override Device CreateDevice(DeviceClass deviceClass, Native.SP_DEVINFO_DATA deviceInfoData, string path, int index)
        {
            Device device = new Volume(deviceClass, deviceInfoData, path, index);

            return device;
        }



        #endregion



        #region Methods

        public VolumeDeviceClass()
            : base(new Guid("53f5630d-b6bf-11d0-94f2-00a0c91efb8b"))
        {
            _logicalDrives = new SortedDictionary<string, string>();
            string[] drives = Environment.GetLogicalDrives();
            foreach (string drive in drives)
            {
                StringBuilder vname = new StringBuilder(1024);


                // Drives whose volume-name lookup fails are left out. For drive C:\ the stored
                // value is C: with the backslash removed, and a repeated volume name keeps the
                // last drive seen.
                if (Native.GetVolumeNameForVolumeMountPoint(drive, vname, vname.Capacity))
                {
                    _logicalDrives[vname.ToString()] = drive.Replace(@"\", "");
                            
                }
            }
        }

        #endregion
    }
}
