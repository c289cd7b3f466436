/*
 * Holds the descriptive fields of one installed application as plain settable properties, with no
 * checks or logic of its own.
 */
using System.Collections.Generic;

namespace LormeMex.Applications
{
    public class ApplicationEntry
    {
        private List<object> _uiDeviceFamily = new List<object>();

        public byte[] AppIcon { get; set; }
        public string AppKey { get; set; }
        public string AppName { get; set; }
        public long AppSize { get; set; }
        public string AppStoreID { get; set; }
        public string Copyright { get; set; }
        public long DocumentSize { get; set; }
        public string DTPlatformName { get; set; }
        public string MinimumOSVersion { get; set; }
        public string PurchaseDate { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null, but the setter accepts any replacement, null
        /// included.
        /// </summary>
        public List<object> UIDeviceFamily
        {
            get { return _uiDeviceFamily; }
            set { _uiDeviceFamily = value; }
        }
        public string Version { get; set; }
    }
}
