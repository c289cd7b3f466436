/*
 * Holds descriptive values for one book entry as settable properties: mostly strings, plus two
 * booleans for artwork and protection. Nothing is validated or derived, so every value stays null
 * or false until a caller assigns it.
 */
namespace LormeMex.Transfer.MediaTrans
{
    public class BookPlistModel
    {
        public string Album { get; set; }

        public string Artist { get; set; }

        public string Extension { get; set; }

        public string Genre { get; set; }

        public bool HasArtwork { get; set; }

        public bool IsProtected { get; set; }

        public string Kind { get; set; }

        public string MIMEType { get; set; }

        public string Name { get; set; }

        public string PackageHash { get; set; }

        public string Path { get; set; }

        public string PersistentID { get; set; }

        public string PublisherUniqueID { get; set; }
    }
}
