/*
 * Decodes integers stored little-endian in byte arrays independent of host byte order: on
 * little-endian hosts BitConverter reads the array directly, otherwise the requested bytes are
 * copied reversed into a new array and decoded from index 0.
 */
namespace LormeMex.Parsers.Backup
{
    using System;

    internal class LittleEndianBitConverter
    {
        /// <summary>
        /// Copies count bytes starting at offset in reverse order; for {1,2,3,4,5} with offset 1
        /// and count 2, num starts at 2, buffer[1] gets 2, then buffer[0] gets 3, giving {3,2}.
        /// </summary>
        private static byte[] ReverseBytes(byte[] inArray, int offset, int count)
        {
            int num = count;
            byte[] buffer = new byte[count];
            for (int i = offset; i < (offset + count); i++)
            {
                buffer[--num] = inArray[i];
            }
            return buffer;
        }

        public static short ToInt16(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.ToInt16(value, startIndex);
            }
            // The two bytes at startIndex are reversed so that BitConverter on a big-endian host
            // reads them in little-endian order.
            return BitConverter.ToInt16(ReverseBytes(value, startIndex, 2), 0);
        }

        public static int ToInt32(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.ToInt32(value, startIndex);
            }
            return BitConverter.ToInt32(ReverseBytes(value, startIndex, 4), 0);
        }

        public static long ToInt64(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.ToInt64(value, startIndex);
            }
            return BitConverter.ToInt64(ReverseBytes(value, startIndex, 8), 0);
        }

        public static byte[] ToLittleEndianBytes(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                // On little-endian hosts the caller's own array is returned and startIndex plays
                // no part.
                return value;
            }
            return ReverseBytes(value, startIndex, value.Length);
        }

        public static ushort ToUInt16(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.ToUInt16(value, startIndex);
            }
            return BitConverter.ToUInt16(ReverseBytes(value, startIndex, 2), 0);
        }

        public static uint ToUInt32(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.ToUInt32(value, startIndex);
            }
            return BitConverter.ToUInt32(ReverseBytes(value, startIndex, 4), 0);
        }
    }
}
