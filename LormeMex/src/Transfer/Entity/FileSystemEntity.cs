/*
 * Carries an imported file's name, path, size and FileType as plain get/set properties with no
 * checks, so any value, including null or negative, is stored as given.
 */
using System;
using IPhoneConnector;

namespace LormeMex.Transfer.Entity
{
    //文件实体数据
    public class FileSystemEntity
    {
        //导入对象文件名
        private string _importObjName;
        //导入对象文件路径
        private string _importObjPath;
        //导入对象文件大小
        private long _importObjSize;
        //导入对象文件类型
        private FileType _type;
        public string ImportObjName
        {
            get { return _importObjName; }
            set { _importObjName = value; }
        }
        public string ImportObjPath
        {
            get { return _importObjPath; }
            set { _importObjPath = value; }
        }
        /// <summary>
        /// The size is kept as a long, so sizes beyond the int range fit.
        /// </summary>
        public long ImportObjSize
        {
            get { return _importObjSize; }
            set { _importObjSize = value; }
        }
        /// <summary>
        /// FileType comes from the IPhoneConnector namespace.
        /// </summary>
        public FileType Type
        {
            get { return _type; }
            set { _type = value; }
        }
    }
}
