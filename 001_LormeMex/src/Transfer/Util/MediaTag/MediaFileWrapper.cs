using System;
using System.IO;

using System.Linq;
using VelraLixTools.SysLog;

namespace LormeMex.Transfer.Util.MediaTag
{
    /// <summary>
    /// 媒体文件封装类
    /// </summary>
    public class MediaFileWrapper
    {
        /// <summary>
        /// Reads a box header from the file.
        /// </summary>
        /// <param name="position">
        /// A <see cref="long"/> containing the seek position at which
        /// to read the box.
        /// </param>
        /// <returns>
        /// A <see cref="BoxHeader"/> object containing the read header
        /// value.
        /// </returns>
        /// <exception cref="System.IO.IOException">
        /// The expected data cannot be read from the current position.
        /// </exception>
        private static BoxHeader ReadFrameHeader(IPhoneConnector.IPhoneFile Ifile, long position)
        {
            BoxHeader box = new BoxHeader();
            ByteVector uuid = (ByteVector)"uuid";

            // Seek to the box header.
            Ifile.Seek(position, SeekOrigin.Begin);

            // Read in the data.
            byte[] data = new byte[32];
            Ifile.Read(data, 0, data.Length);
            ByteVector data1 = new ByteVector(data);
            int offset = 0;

            // Make sure there is enough data to read.
            if (data1.Count < 8 + offset)
            {
                throw new System.IO.IOException(
                    "Not enough data in box header.");
            }

            // Read the box head.
            box.headerSize = 8;
            box.frameSize = data1.Mid(offset, 4).ToUInt();
            box.frameType = data1.Mid(offset + 4, 4);

            // If the size is 1, then it's an extended box.
            if (box.frameSize == 1)
            {
                // Make sure there is enough data to read.
                if (data1.Count < 8 + offset)
                {
                    throw new System.IO.IOException(
                        "Not enough data in box header.");
                }

                // Read the extended size data.
                box.headerSize += 8;
                box.frameSize = data1.Mid(offset, 8).ToULong();
                offset += 8;
            }

            // If the header is a uuid box.
            if (box.frameType == uuid)
            {
                // Make sure there is enough data to read.
                if (data1.Count < 16 + offset)
                {
                    throw new System.IO.IOException(
                        "Not enough data in box header.");
                }

                // Read the extended type.
                box.frameSize += 16;
                box.extendedType = data1.Mid(offset, 16);
            }
            else
            {
                box.extendedType = null;
            }
            return box;
        }

        /// <summary>
        ///    Converts a data vector containing a 7 bit integer to a uint.
        /// </summary>
        /// <param name="data">
        ///    A <see cref="T:byte[]"/> containing data in big endian byte
        ///    order.
        /// </param>
        /// <returns>
        ///    A <see cref="uint" /> containing the converted value.
        /// </returns>
        /// <remarks>
        ///    This method gets a 32-bit integer from <paramref name="data" />
        ///    where the most significant bit of each byte is ignored.
        /// </remarks>
        public static uint ToUInt(byte[] data)
        {
            uint sum = 0;
            int length = data.Length > 4 ? 3 : data.Length - 1;
            for (int i = 0; i <= length; i++)
                sum |= (uint) ((data[i] & 0x7f) << ((length - i) * 7));
            return sum;
        }
    }
}
