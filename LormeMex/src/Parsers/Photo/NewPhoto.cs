/*
 * Holds one photo or video record from a photo library database, with plain fields for album,
 * file, size, dimensions, keys and thumbnail bytes. Two setters also derive the album
 * classification: a file name ending in .mov marks the record as video, and a KindSubtype of 1
 * marks it as a panorama. These derived values are written through the AlbumType setter, so the
 * order in which properties are assigned decides the final AlbumType.
 */
using System;

namespace LormeMex.Parsers.Photo
{
    public class NewPhoto
    {
        #region 数据库相应字段属性

        private int _albumKey;
        private string _albumTitle;
        private AlbumTypeEnum _albumType;
        /// <summary>
        /// CreateTime starts as an empty string, while every other reference field starts as null.
        /// </summary>
        private string _createTime = "";
        private decimal _createDate;
        private string _directory;
        private string _fileName;
        private string _filePath;
        private long _fileSize;
        private byte[] _imageBytes;
        private bool _isVideo;
        private int _key;
        private int _kindSubtype;
        private long _originalHeigth;
        private long _originalWidth;
        private PhotoTypeEnum _photoType;
        private string _thumbnailImageDirectory;
        private Guid _uuid;
        private string _zavalancheUuid;

        #endregion

        #region 数据库相应字段
        /// <summary>
        /// 相册键值
        /// </summary>
        public int AlbumKey
        {
            get { return _albumKey; }
            set { _albumKey = value; }
        }

        /// <summary>
        /// 相册标题
        /// </summary>
        public string AlbumTitle
        {
            get { return _albumTitle; }
            set { _albumTitle = value; }
        }

        /// <summary>
        /// 相册类型
        /// </summary>
        public AlbumTypeEnum AlbumType
        {
            get { return _albumType; }
            set { _albumType = value; }
        }

        /// <summary>
        /// 创建日期（主键）
        /// </summary>
        public decimal CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }

        public string CreateTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }

        /// <summary>
        /// 图片目录
        /// </summary>
        public string Directory
        {
            get { return _directory; }
            set { _directory = value; }
        }

        /// <summary>
        /// 图片文件名
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                // The name is stored first and then checked in lowercase, so "IMG_0001.MOV" and
                // "clip.mov" both count as video, while "clip.mp4" does not.
                _fileName = value;
                //此处判断是否包含视频格式
                if (!string.IsNullOrEmpty(_fileName) && _fileName.ToLower().EndsWith(".mov"))
                {
                    AlbumType = AlbumTypeEnum.Video;
                    IsVideo = true;
                }
            }
        }

        /// <summary>
        /// 图片文件路径
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// 文件大小
        /// </summary>
        public long FileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; }
        }

        /// <summary>
        /// 图片缩略Byte
        /// </summary>
        public byte[] ImageBytes
        {
            // Returns and stores the array reference as given, so a change made through either
            // side is seen by both.
            get { return _imageBytes; }
            set { _imageBytes = value; }
        }

        /// <summary>
        /// 是否为视频格式
        /// </summary>
        public bool IsVideo
        {
            get { return _isVideo; }
            set { _isVideo = value; }
        }

        /// <summary>
        /// 图片键（主键）
        /// </summary>
        public int Key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// 视频类型
        /// </summary>
        public int KindSubtype
        {
            get { return _kindSubtype; }
            set
            {
                // Only the value 1 changes AlbumType, to Panoramas; any other value leaves it as
                // it was. If FileName is set to a .mov name after this, AlbumType ends as Video,
                // and the reverse order ends as Panoramas.
                _kindSubtype = value;
                //此处判断是否全景图片
                if (_kindSubtype == 1)
                {
                    AlbumType = AlbumTypeEnum.Panoramas;
                }
            }
        }

        /// <summary>
        /// 原始图片高度
        /// </summary>
        public long OriginalHeigth
        {
            get { return _originalHeigth; }
            set { _originalHeigth = value; }
        }

        /// <summary>
        /// 原始图片宽度
        /// </summary>
        public long OriginalWidth
        {
            get { return _originalWidth; }
            set { _originalWidth = value; }
        }

        /// <summary>
        /// 图片类型
        /// </summary>
        public PhotoTypeEnum PhotoType
        {
            get { return _photoType; }
            set { _photoType = value; }
        }

        /// <summary>
        /// 缩略图路径
        /// </summary>
        public string ThumbnailImageDirectory
        {
            get { return _thumbnailImageDirectory; }
            set { _thumbnailImageDirectory = value; }
        }

        /// <summary>
        /// UUID(主键)
        /// </summary>
        public Guid Uuid
        {
            // Holds Guid.Empty until a value is assigned.
            get { return _uuid; }
            set { _uuid = value; }
        }

        /// <summary>
        /// ZAVALANCHEUUID
        /// </summary>
        public string ZAVALANCHEUUID
        {
            set { _zavalancheUuid = value; }
            get { return _zavalancheUuid; }
        }


        #endregion

    }
}
