/*
 * A property bag for one application entry: key, name, version, item name and location path as
 * strings, and the file length as a long. The setters do no checks. The string fields start as
 * null and FileLength starts as 0 until they are assigned.
 */
namespace LormeMex.Parsers.Application
{
    public class AppModel
    {
        private string _appKey;
        private string _appName;
        private string _appVersion;
        /// <summary>
        /// This code sets no unit for the length.
        /// </summary>
        private long _fileLength;
        private string _itemName;
        private string _locationPath;

        public string AppKey
        {
            get
            {
                return this._appKey;
            }
            set
            {
                this._appKey = value;
            }
        }

        public string AppName
        {
            get
            {
                return this._appName;
            }
            set
            {
                this._appName = value;
            }
        }

        public string AppVersion
        {
            get
            {
                return this._appVersion;
            }
            set
            {
                this._appVersion = value;
            }
        }

        public long FileLength
        {
            get
            {
                return this._fileLength;
            }
            set
            {
                this._fileLength = value;
            }
        }

        public string ItemName
        {
            get
            {
                return this._itemName;
            }
            set
            {
                this._itemName = value;
            }
        }

        public string LocationPath
        {
            get
            {
                return this._locationPath;
            }
            set
            {
                this._locationPath = value;
            }
        }
    }
}
