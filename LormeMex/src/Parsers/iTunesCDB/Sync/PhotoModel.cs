/*
 * Pairs a photo's asset identifier and file path with the title of the album it belongs to.
 * AlbumTitle defaults to an empty string, while AssetId and PhotoPath start as null.
 */
namespace LormeMex.Parsers.iTunesCDB.Sync
{
    public class PhotoModel
    {
        private string _albumTitle="";
        private string _assetId;
        private string _photoPath;
        /// <summary>
        /// 相册名称
        /// </summary>
        public string AlbumTitle
        {
            get { return _albumTitle; }
            set { _albumTitle = value; }
        }

        /// <summary>
        /// PhotoAssetId
        /// </summary>
        public string AssetId
        {
            get { return _assetId; }
            set { _assetId = value; }
        }

        /// <summary>
        /// 照片路径
        /// </summary>
        public string PhotoPath
        {
            get { return _photoPath; }
            set { _photoPath = value; }
        }

    }
}
