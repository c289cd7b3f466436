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
