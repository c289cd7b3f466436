using System;
using System.IO;

namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// The position of an item in its playlist (type 100): the position, then bytes kept as they
    /// are.
    /// </summary>
    internal class PlaylistPositionMHOD : BaseMHODElement
    {
        private byte[] _body;

        public PlaylistPositionMHOD()
        {
        }

        public PlaylistPositionMHOD(int position)
        {
            NewHeader(100);
            _body = new byte[20];
            Position = position;
        }

        public int Position
        {
            get { return BitConverter.ToInt32(_body, 0); }
            set { BitConverter.GetBytes(value).CopyTo(_body, 0); }
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            _body = reader.ReadBytes(_sectionSize - _headerSize);
        }

        internal override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(_body);
        }

        internal override int GetSectionSize()
        {
            return _headerSize + _body.Length;
        }
    }
}
