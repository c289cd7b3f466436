/*
 * Holds one item's location data for internal use: its item and base-location ids, kind id, file
 * size, purchase flag, and location and path strings, all as plain get/set properties.
 */
using System;
using LormeMex.DataTypes;

namespace LormeMex.ParsesSqlite
{
    internal class LocationsItem
    {
        private long _baseLocationID;
        /// <summary>
        /// FileSize keeps the default value of IPodTrackSize until it is set.
        /// </summary>
        private IPodTrackSize _fileSize;
        private long _itemPid;
        private long _kindID;
        private bool isPurchased;
        /// <summary>
        /// Location and Path start empty rather than null; the numeric ids start at 0 and
        /// IsPurchased at false.
        /// </summary>
        private string _location = "";
        private string _path = "";

        public Int64 BaseLocationID
        {
            get { return this._baseLocationID; }
            set { this._baseLocationID = value; }
        }

        public IPodTrackSize FileSize
        {
            get { return this._fileSize; }
            set { this._fileSize = value; }
        }

        public bool IsPurchased
        {
            get { return this.isPurchased; }
            set { this.isPurchased = value; }
        }

        public Int64 ItemPid
        {
            get { return this._itemPid; }
            set { this._itemPid = value; }
        }

        public Int64 KindID
        {
            get { return this._kindID; }
            set { this._kindID = value; }
        }

        public string Location
        {
            get { return this._location; }
            set { this._location = value; }
        }

        public string Path
        {
            get { return this._path; }
            set { this._path = value; }
        }
    }
}
