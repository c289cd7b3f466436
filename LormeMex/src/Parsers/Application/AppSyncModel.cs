namespace LormeMex.Parsers.Application
{
    /// <summary>
    /// An app to put on the device's home screen by a sync: its bundle id, name, version and the
    /// local folder of its cached files.
    /// </summary>
    public class AppSyncModel
    {
        public string Identifier { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string AppCachePath { get; set; }
    }
}
