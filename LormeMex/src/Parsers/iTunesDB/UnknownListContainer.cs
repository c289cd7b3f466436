using System.Collections.Generic;
using System.IO;

namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// Unknown List Container.
    /// Contains a list of Unknown Blocks. Purpose unknown.
    /// </summary>
    class UnknownListContainer : BaseDatabaseElement
    {
        private ListContainerHeader _header;
        private byte[] _unk1;

        /// <summary>
        /// Unknown List Container.
        /// Contains a list of Unknown Blocks. Purpose unknown.
        /// </summary>
        public UnknownListContainer(ListContainerHeader parent)
            : base()
        {
            _header = parent;
        }

        internal override int GetSectionSize()
        {
            return _header.SectionSize;
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            base.Read(iPod, reader);

            // The body length is the section size minus the header size. For example, a 100-byte
            // section with a 12-byte header leaves 88 bytes.
            int _readerbuffersize = _header.SectionSize - _header.HeaderSize;

            _unk1 = reader.ReadBytes(_readerbuffersize);
        }

        internal override void Write(BinaryWriter writer)
        {
            // This writes back only the raw body bytes that Read captured, unchanged.
            writer.Write(_unk1);
        }
    }
}
