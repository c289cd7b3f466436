/*
 * Holds one piece of book artwork as a raw byte array with its pixel width, its height and a key
 * string; it only stores these values and does no decoding or checking.
 */
namespace LormeMex.Parsers {
    public class BookArtworkModel {

        #region 字段

        private byte[] _artworkByte;
        private int _artworkHeight;
        /// <summary>
        /// The key starts as an empty string, so ArtworkKey is non-null from construction, while
        /// ArtworkByte stays null and both sizes stay zero until they are assigned.
        /// </summary>
        private string _artworkKey = "";
        private int _artworkWidth;

        #endregion 字段

        #region 构造器

        public BookArtworkModel() { }
        #endregion 构造器

        #region 属性

        public byte[] ArtworkByte {
            get { return _artworkByte; }
            set { _artworkByte = value; }
        }

        public int ArtworkHeight {
            get { return _artworkHeight; }
            set { _artworkHeight = value; }
        }

        public string ArtworkKey {
            get { return _artworkKey; }
            set { _artworkKey = value; }
        }

        public int ArtworkWidth {
            get { return _artworkWidth; }
            set { _artworkWidth = value; }
        }

        #endregion 属性
    }
}
