
/*
 * A plain data holder for one imported file: an id, the file name, a status, the device serial
 * number and the file path, plus a time and a destination name and path. The parameterless
 * constructor leaves every string field null and the id at 0. The five-argument constructor sets
 * the first five values from its arguments and sets the time and both destination fields to empty
 * strings. Callers reading those three fields must therefore allow for null when an object was
 * built the first way.
 */
namespace LormeMex
{
    public class ImportFileModel
    {
        public ImportFileModel()
        {
        }
        public ImportFileModel(int Id,string Name,string Status,string SerialNumber,string FilePath)
        {
            this.ImporterId = Id;
            this.ImporterFileName = Name;
            this.ImporterFileStatus = Status;
            this.DeviceSerialNumber = SerialNumber;
            this.ImporterFilePath = FilePath;
            // Time and destination are not supplied here, so they start as empty strings instead
            // of null.
            this.ImporterFileTime = "";
            this.DestinationName = "";
            this.DestinationPath = "";
        }

        #region public property
        /// <summary>
        /// Get and set DestinationName
        /// </summary>
        private string destinationName;
        public string DestinationName
        {
            get { return destinationName; }
            set { destinationName = value; }
        }

        /// <summary>
        /// Get and set DestinationPath
        /// </summary>
        private string destinationPath;
        public string DestinationPath
        {
            get { return destinationPath; }
            set { destinationPath = value; }
        }

        /// <summary>
        /// Get and set DeviceSerialNumber
        /// </summary>
        private string deviceSerialNumber;
        public string DeviceSerialNumber
        {
            get { return deviceSerialNumber; }
            set { deviceSerialNumber = value; }
        }

        /// <summary>
        /// Get and set ImporterFileName
        /// </summary>
        private string importerFileName;
        public string ImporterFileName
        {
            get { return importerFileName; }
            set { importerFileName = value; }
        }

        /// <summary>
        /// Get and set ImporterFilePath
        /// </summary>
        private string importerFilePath;
        public string ImporterFilePath
        {
            get { return importerFilePath; }
            set { importerFilePath = value; }
        }

        /// <summary>
        /// Get and set ImporterFileStatus
        /// </summary>
        private string importerFileStatus;
        /// <summary>
        /// Status is stored as any string; nothing in this class checks it against a fixed set of
        /// values.
        /// </summary>
        public string ImporterFileStatus
        {
            get { return importerFileStatus; }
            set { importerFileStatus = value; }
        }

        /// <summary>
        /// Get and set ImporterFileTime
        /// </summary>
        private string importerFileTime;
        public string ImporterFileTime
        {
            get { return importerFileTime; }
            set { importerFileTime = value; }
        }

        /// <summary>
        /// Get and set ImporterId
        /// </summary>
        private int importerId;
        /// <summary>
        /// Holds the value passed as Id in the five-argument constructor, or 0 after the
        /// parameterless one.
        /// </summary>
        public int ImporterId
        {
            get { return importerId; }
            set { importerId = value; }
        }
        #endregion
    }
}
