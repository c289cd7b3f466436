/*
 * Groups an album's key and name with the photos it contains.
 */
using System.Collections.Generic;

namespace LormeMex.Parsers.Photo
{
    public class PhotoSyncModel
    {
        // Fields
        private int _albumKey;
        private string _albumName = "";
        /// <summary>
        /// Starts as an empty list so PhotoLists can be appended to at once; the setter replaces
        /// the whole list instead of copying it.
        /// </summary>
        private List<LormeMex.Parsers.iTunesCDB.Sync.PhotoModel> _photoLists = new List<LormeMex.Parsers.iTunesCDB.Sync.PhotoModel>();

        // Properties
        public int AlbumKey
        {
            get { return  _albumKey; }
            set { _albumKey = value; }
        }

        public string AlbumName
        {
            get { return  _albumName; }
            set { _albumName = value; }
        }

        public List<LormeMex.Parsers.iTunesCDB.Sync.PhotoModel> PhotoLists
        {
            get { return  _photoLists; }
            set { _photoLists = value; }
        }
    }
}
