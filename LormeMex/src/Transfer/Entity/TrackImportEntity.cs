/*
 * Plain data holder for one file being imported onto the device. It carries the source path, two
 * flags, a media type code and the Track record, all as get/set properties with no checks.
 */
using VelralixParsing.Entity;

namespace LormeMex.Transfer.Entity
{
    /// <summary>
    /// 倒入文件信息
    /// </summary>
    public class TrackImportEntity
    {
        string _filePath;//导入文件路径
        bool _IsContainMediaType;//判断是否更新了iTunesU媒体分类
        /// <summary>
        /// Backs IsVideo. The underscore name is spelled differently from the property.
        /// </summary>
        bool _IsVedio;
        /// <summary>
        /// Numeric media type code, stored as given with no range check.
        /// </summary>
        int _mediaTypeInt;
        /// <summary>
        /// Null until a caller assigns it.
        /// </summary>
        Track _track;//Track信息

        #region get set 方法
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }
        
        /// <summary>
        /// 判断是否更新了iTunesU媒体分类
        /// </summary>
        public bool IsContainMediaType
        {
            get { return _IsContainMediaType; }
            set { _IsContainMediaType = value; }
        }

        /// <summary>
        /// 判断是否为视频
        /// </summary>
        public bool IsVideo
        {
            get { return _IsVedio; }
            set { _IsVedio = value; }
        }

        /// <summary>
        /// 媒体类型
        /// </summary>
        public int MediaTypeInt
        {
            get { return _mediaTypeInt; }
            set { _mediaTypeInt = value; }
        }
        

        /// <summary>
        /// track
        /// </summary>
        public Track Track
        {
            get { return _track; }
            set { _track = value; }
        }
        #endregion
    }
}
