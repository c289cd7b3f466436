namespace LormeMex.Parsers.Information
{
    /// <summary>
    /// One file of a message attachment: its local copy and what it is.
    /// </summary>
    public class AttachDetailModel
    {
        public string FileName { get; set; }
        public bool IsImageFile { get; set; }
        public bool IsPerviewImage { get; set; }
        public long FileSize { get; set; }
        public uint Duration { get; set; }
        public string AttachFilePath { get; set; }
        public string BackFileName { get; set; }
    }
}
