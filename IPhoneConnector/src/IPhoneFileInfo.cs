/*
 * Mutable description of one file or app entry: name, path, type, sizes, timestamps, icon bytes
 * and app identifiers. Each value is kept in a private field and exposed through a plain get/set
 * property.
 */
using System;

namespace IPhoneConnector
{
    public class IPhoneFileInfo
    {
        private string appKey;
        private string appleID;
        /// <summary>
        /// BirthTime and LastEdited are plain 64-bit numbers, and no unit or epoch is applied here.
        /// </summary>
        private Int64 birthTime;
        private string bundleVersionValue;
        /// <summary>
        /// The fileSize string is kept apart from the numeric size, so setting one does not update
        /// the other.
        /// </summary>
        private string fileSize;
        private byte[] icon;
        private Int64 lastEdited;
        private string name;
        private string path;
        private Int64 size;
        private FileType type;

        public string AppKey
        {
            get { return appKey; }
            set { appKey = value; }
        }

        public string AppleID
        {
            get { return appleID; }
            set { appleID = value; }
        }
        

        public Int64 BirthTime
        {
            get { return birthTime; }
            set { birthTime = value; }
        }
        

        /// <summary>
        /// This lower-case property is the only one here whose backing field name differs from the
        /// property name.
        /// </summary>
        public string bundleVersion
        {
            get { return this.bundleVersionValue; }
            set { this.bundleVersionValue = value; }
        }
        

        public string FileSize
        {
            get { return fileSize; }
            set { fileSize = value; }
        }
        

        /// <summary>
        /// The stored array itself is returned, so a caller's changes to its contents are seen by
        /// this object.
        /// </summary>
        public byte[] Icon
        {
            get { return icon; }
            set { icon = value; }
        }
        

        public Int64 LastEdited
        {
            get { return lastEdited; }
            set { lastEdited = value; }
        }
        

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        

        public string Path
        {
            get { return path; }
            set { path = value; }
        }
        

        public Int64 Size
        {
            get { return size; }
            set { size = value; }
        }
        

        public FileType Type
        {
            get { return type; }
            set { type = value; }
        }        
    }
}
