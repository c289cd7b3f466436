using System.IO;

namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// A data object (mhod) of a track or playlist. This class reads and writes the common header
    /// (tag, header size, section size, type and two unknown fields); each kind of object reads its
    /// own body after it.
    /// </summary>
    internal class BaseMHODElement : BaseDatabaseElement
    {
        protected int _headerSize;
        protected int _sectionSize;
        private byte[] _header;

        public int Type
        {
            get { return GetInt(_header, 12); }
        }

        protected void NewHeader(int type)
        {
            _header = NewHeader("mhod", 0x18);
            _headerSize = 0x18;
            SetInt(_header, 12, type);
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            base.Read(iPod, reader);
            _header = ReadHeader(reader, "mhod");
            _headerSize = _header.Length;
            _sectionSize = GetInt(_header, 8);
        }

        public void SetHeader(BaseMHODElement header)
        {
            _iPod = header._iPod;
            _header = header._header;
            _headerSize = header._headerSize;
            _sectionSize = header._sectionSize;
        }

        internal override void Write(BinaryWriter writer)
        {
            _sectionSize = GetSectionSize();
            SetInt(_header, 8, _sectionSize);
            writer.Write(_header);
        }

        internal override int GetSectionSize()
        {
            return _headerSize;
        }
    }
}
