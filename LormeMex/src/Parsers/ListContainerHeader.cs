using System.IO;

namespace LormeMex.Parsers
{
    /// <summary>
    /// The header of a list section (mhsd): its size, the whole section's size and the kind of list
    /// that follows.
    /// </summary>
    internal class ListContainerHeader : BaseDatabaseElement
    {
        private byte[] _header;
        private int _sectionSize;

        internal ListContainerHeader()
        {
        }

        internal ListContainerHeader(int type)
        {
            _header = NewHeader("mhsd", 0x60);
            SetInt(_header, 12, type);
        }

        public int HeaderSize
        {
            get { return _header.Length; }
        }

        public int SectionSize
        {
            get { return _sectionSize; }
        }

        public int Type
        {
            get { return GetInt(_header, 12); }
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            base.Read(iPod, reader);
            _header = ReadHeader(reader, "mhsd");
            _sectionSize = GetInt(_header, 8);
        }

        /// <summary>
        /// Writes the header for a section of the given whole size.
        /// </summary>
        internal void Write(BinaryWriter writer, int sectionSize)
        {
            _sectionSize = sectionSize;
            SetInt(_header, 8, sectionSize);
            writer.Write(_header);
        }
    }
}
