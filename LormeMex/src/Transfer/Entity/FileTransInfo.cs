/*
 * Carries the description of one transfer item: file or folder name, source and target paths,
 * size, media type, an optional app key and an archive type. It only stores values and copies
 * nothing itself.
 */
using LormeMex.Parsers.iTunesDB;
using IPhoneConnector;

namespace LormeMex.Transfer.Entity
{
    /// <summary>
    /// 文件传输数据模型
    /// </summary>
    public class FileTransInfo
    {
        /// <summary>
        /// The path and name strings have no initializer, so they are null until assigned. Set them
        /// before combining them into paths.
        /// </summary>
        string _fileName;
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        bool _isDirectory = false;
        /// <summary>
        /// 判断文件是否是目录文件夹
        /// </summary>
        public bool IsDirectory
        {
            get { return _isDirectory; }
            set { _isDirectory = value; }
        }

        string _sourcePath;
        /// <summary>
        /// 源地址
        /// </summary>
        public string SourcePath
        {
            get { return _sourcePath; }
            set { _sourcePath = value; }
        }

        /// <summary>
        /// Null until assigned. Nothing here checks that it differs from SourcePath.
        /// </summary>
        string _targetPath;
        public string TargetPath
        {
            get { return _targetPath; }
            set { _targetPath = value; }
        }

        /// <summary>
        /// 0 by default. Nothing ties it to the actual file or to IsDirectory.
        /// </summary>
        long _fileSize = 0;
        public long FileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; }
        }
        /// <summary>
        /// Left unset, it holds MediaType's zero value, whatever member that is.
        /// </summary>
        MediaType _fileType;
        public MediaType FileType
        {
            get { return _fileType; }
            set { _fileType = value; }
        }

        string _appKey;
        /// <summary>
        /// APP Key，如果不是APP类型文件可以不设置
        /// </summary>
        public string AppKey
        {
            get { return _appKey; }
            set { _appKey = value; }
        }

        /// <summary>
        /// Like FileType, an unset archive type reads as the enum's zero value.
        /// </summary>
        ArchiveTypeEnum _archiveType;
        /// <summary>
        /// 归档类型
        /// </summary>
        public ArchiveTypeEnum archiveType
        {
            get { return _archiveType; }
            set { _archiveType = value; }
        }
    }
}
