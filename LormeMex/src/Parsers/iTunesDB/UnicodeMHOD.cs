using System.IO;
using System.Text;

namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// A text data object: its body is an encoding flag (2 for UTF-8, otherwise UTF-16), the text's
    /// length in bytes, two unknown fields and the text.
    /// </summary>
    internal class UnicodeMHOD : StringMHOD
    {
        private int _encoding = 1;
        private int _unknown1;
        private int _unknown2;
        private string _data = "";

        public UnicodeMHOD()
        {
        }

        public UnicodeMHOD(int type, string data)
        {
            NewHeader(type);
            _data = data;
        }

        public override string Data
        {
            get { return _data; }
            set { _data = value ?? ""; }
        }

        Encoding TextEncoding
        {
            get { return _encoding == 2 ? Encoding.UTF8 : Encoding.Unicode; }
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            _encoding = reader.ReadInt32();
            int length = reader.ReadInt32();
            _unknown1 = reader.ReadInt32();
            _unknown2 = reader.ReadInt32();
            _data = TextEncoding.GetString(reader.ReadBytes(length));
            int rest = _sectionSize - _headerSize - 16 - length;
            if (rest > 0)
            {
                reader.ReadBytes(rest);
            }
        }

        internal override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            byte[] text = TextEncoding.GetBytes(_data);
            writer.Write(_encoding);
            writer.Write(text.Length);
            writer.Write(_unknown1);
            writer.Write(_unknown2);
            writer.Write(text);
        }

        internal override int GetSectionSize()
        {
            return _headerSize + 16 + TextEncoding.GetByteCount(_data);
        }
    }
}
