/*
 * Holds a single header name paired with one value string; the constructor sets both through the
 * matching properties.
 */
namespace LormeMex.Parsers.iCloud
{
    public class HeaderEntity
    {
        /// <summary>
        /// 网络协议中的头信息
        /// </summary>
        /// <param name="header">头决定了正报文中内容的意思</param>
        /// <param name="value">对应于头的值，有无数可能，这个只是个item</param>
        public HeaderEntity(string header, string value)
        {
            this.Header = header;
            this.Value = value;
        }
        private string _header = null;
        private string _value = null;
        /// <summary>
        /// 信息头，让服务器知道是那块内容
        /// </summary>
        public string Header
        {
            get { return _header; }
            set { _header = value; }
        }
        /// <summary>
        /// 对应于头的值，有无数可能，这个只是个item
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

    }
}
