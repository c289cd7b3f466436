/*
 * Holds an artwork item's file path and format type, both defaulting to empty strings rather than
 * null.
 */
namespace LormeMex.Entity
{
    public class ArtworkEntity
    {
        // Fields
        private string _filePath = "";
        private string _formatType = "";

        // Properties
        public string FilePath
        {
            get { return  _filePath; }
            set { _filePath = value; }
        }

        public string FormatType
        {
            get { return  _formatType; }
            set { _formatType = value; }
        }
    }
}
