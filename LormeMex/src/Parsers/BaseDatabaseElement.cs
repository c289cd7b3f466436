using System;
using System.IO;
using System.Text;

namespace LormeMex.Parsers
{
    /// <summary>
    /// One section of a device database file. A section keeps the device it was read from; the
    /// sections that hold data read and write their own bytes.
    /// </summary>
    public class BaseDatabaseElement
    {
        internal IPod _iPod;

        internal virtual void Read(IPod iPod, BinaryReader reader)
        {
            _iPod = iPod;
        }

        internal virtual void Write(BinaryWriter writer)
        {
        }

        internal virtual int GetSectionSize()
        {
            return 0;
        }

        /// <summary>
        /// Reads a four-letter section tag; any other tag means the file is not what it claims.
        /// </summary>
        internal static void ReadTag(BinaryReader reader, string tag)
        {
            string found = Encoding.ASCII.GetString(reader.ReadBytes(4));
            if (found != tag)
            {
                throw new InvalidDataException(string.Format("Expected {0} but found {1}", tag, found));
            }
        }

        /// <summary>
        /// Reads a section header whose tag and header size come first: the whole header, kept as
        /// it is so that fields not understood are written back unchanged.
        /// </summary>
        internal static byte[] ReadHeader(BinaryReader reader, string tag)
        {
            ReadTag(reader, tag);
            int headerSize = reader.ReadInt32();
            byte[] header = new byte[headerSize];
            Encoding.ASCII.GetBytes(tag).CopyTo(header, 0);
            BitConverter.GetBytes(headerSize).CopyTo(header, 4);
            reader.ReadBytes(headerSize - 8).CopyTo(header, 8);
            return header;
        }

        /// <summary>
        /// A new header of the given size holding only its tag and size.
        /// </summary>
        internal static byte[] NewHeader(string tag, int headerSize)
        {
            byte[] header = new byte[headerSize];
            Encoding.ASCII.GetBytes(tag).CopyTo(header, 0);
            BitConverter.GetBytes(headerSize).CopyTo(header, 4);
            return header;
        }

        internal static void SetInt(byte[] header, int offset, int value)
        {
            if (header.Length >= offset + 4)
            {
                BitConverter.GetBytes(value).CopyTo(header, offset);
            }
        }

        internal static int GetInt(byte[] header, int offset)
        {
            return header.Length >= offset + 4 ? BitConverter.ToInt32(header, offset) : 0;
        }
    }
}
