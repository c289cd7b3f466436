/*
 * Carries a photo's identity for sync: its file name, a decimal modification date, an integer key
 * and a UUID held as a string. FileName starts as an empty string rather than null; the other
 * fields start at their type defaults.
 */
namespace LormeMex.Parsers.iTunesCDB.Sync
{
    public class PhotoInfo
    {
        private string _fileName = "";
        private decimal _modificationDate;
        private int _photoKeys;
        
        private string _photoUUID;

        /// <summary>
        /// 图片名
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        public decimal ModificationDate
        {
            // Kept as a raw decimal; this class does no date conversion.
            get { return _modificationDate; }
            set { _modificationDate = value; }
        }

        /// <summary>
        /// 键值
        /// </summary>
        public int PhotoKeys
        {
            get { return _photoKeys; }
            set { _photoKeys = value; }
        }

        /// <summary>
        /// 图片唯一ID
        /// </summary>
        public string PhotoUUID
        {
            get { return _photoUUID; }
            set { _photoUUID = value; }
        }
    }
}
