/*
 * Holds a file's name, path, size and last-edited time, all as text. Each field starts as an empty
 * string, so a getter returns null only if null was assigned.
 */
namespace LormeMex.Entity
{
    public class FileInfoEntity
    {
        /// <summary>
        /// Backing field for LastEditedTime.
        /// </summary>
        private string _astEditedTime = "";
        private string _fileName = "";
        private string _filePath = "";
        /// <summary>
        /// Size is kept as text, and this class sets no unit or format for it.
        /// </summary>
        private string _fileSize = "";

        public string FileName
        {
            get
            {
                return this._fileName;
            }
            set
            {
                this._fileName = value;
            }
        }

        public string FilePath
        {
            get
            {
                return this._filePath;
            }
            set
            {
                this._filePath = value;
            }
        }

        public string FileSize
        {
            get
            {
                return this._fileSize;
            }
            set
            {
                this._fileSize = value;
            }
        }

        public string LastEditedTime
        {
            get
            {
                return this._astEditedTime;
            }
            set
            {
                this._astEditedTime = value;
            }
        }
    }
}
