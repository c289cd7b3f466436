/*
 * Converts big-endian byte sequences to .NET integers. ReverseBytes copies a slice in reverse into
 * a fresh array. Each ToXxx method reverses its slice only on a little-endian host before passing
 * it to BitConverter, so the result follows big-endian order on either kind of host.
 */
using System;

namespace IPhoneConnector
{
    /// <summary>
    /// 字符串转换功能增强工具
    /// </summary>
    public static class BigEndianBitConverter
    {
        #region 地址反转

        /// <summary>
        /// Copies count bytes from offset into a new array of length count, in reverse, without
        /// modifying inArray. Example: {9,1,2,3,4} with offset 1 and count 4 gives {4,3,2,1}. If
        /// offset + count runs past inArray's end, IndexOutOfRangeException is thrown.
        /// </summary>
        public static byte[] ReverseBytes(byte[] inArray, int offset, int count)
        {
            int highCtr = count;
            var temp = new byte[count];
            for (int ctr = offset; ctr < offset + count; ctr++)
            {
                temp[--highCtr] = inArray[ctr];
            }
            return temp;
        }

        #endregion

        #region 基础类型转换

        public static short ToInt16(byte[] value, int startIndex)
        {
            return BitConverter.IsLittleEndian
                ? BitConverter.ToInt16(ReverseBytes(value, startIndex, 2), 0)
                : BitConverter.ToInt16(value, startIndex);
        }

        /// <summary>
        /// Example: bytes 00 00 01 2C at startIndex read as 300 on either kind of host.
        /// </summary>
        public static int ToInt32(byte[] value, int startIndex)
        {
            return BitConverter.IsLittleEndian
                ? BitConverter.ToInt32(ReverseBytes(value, startIndex, 4), 0)
                : BitConverter.ToInt32(value, startIndex);
        }

        public static long ToInt64(byte[] value, int startIndex)
        {
            return BitConverter.IsLittleEndian
                ? BitConverter.ToInt64(ReverseBytes(value, startIndex, 8), 0)
                : BitConverter.ToInt64(value, startIndex);
        }

        public static ushort ToUInt16(byte[] value, int startIndex)
        {
            return BitConverter.IsLittleEndian
                ? BitConverter.ToUInt16(ReverseBytes(value, startIndex, 2), 0)
                : BitConverter.ToUInt16(value, startIndex);
        }

        public static uint ToUInt32(byte[] value, int startIndex)
        {
            return BitConverter.IsLittleEndian
                ? BitConverter.ToUInt32(ReverseBytes(value, startIndex, 4), 0)
                : BitConverter.ToUInt32(value, startIndex);
        }

        #endregion
    }
}
