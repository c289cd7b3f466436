/*
 * Plain holder that pairs a photo UUID with an album name, an integer album kind and a Zkey. It
 * has no logic; strings start as null and the integers as zero until set, and no ranges are
 * enforced.
 */
namespace LormeMex.Parsers.iTunesCDB.Sync
{
    public class PhotoAlbumInfo
    {
        private int _albumKIND;
        private string _albumName;
        private string _photoUUID;
        private int _zkey;

        public int AlbumKIND
        {
            get
            {
                return this._albumKIND;
            }
            set
            {
                this._albumKIND = value;
            }
        }

        public string AlbumName
        {
            get
            {
                return this._albumName;
            }
            set
            {
                this._albumName = value;
            }
        }

        public string PhotoUUID
        {
            get
            {
                return this._photoUUID;
            }
            set
            {
                this._photoUUID = value;
            }
        }

        public int Zkey
        {
            get
            {
                return this._zkey;
            }
            set
            {
                this._zkey = value;
            }
        }
    }
}
