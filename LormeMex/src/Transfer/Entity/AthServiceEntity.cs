using System;

namespace LormeMex.Transfer.Entity
{
    /// <summary>
    /// The state of an open host-sync (ATH) session: the host's version and library id, the
    /// connection handle (ThreadValue, above 0 while open) and the CoreFoundation constants it uses.
    /// </summary>
    public class AthServiceEntity
    {
        public string iTunesVer { get; set; }
        public string iTunesLibID { get; set; }
        public string ComputerName { get; set; }
        public int ThreadValue { get; set; }
        public IntPtr CFBoolean { get; set; }
        public IntPtr kCFTypeDictionaryKeyCallBacks { get; set; }
        public IntPtr kCFTypeDictionaryValueCallBacks { get; set; }
    }
}
