/*
 * Reads big-endian integers from byte arrays on any host. On a little-endian host it copies the
 * needed bytes in reverse order into a new buffer and reads that buffer at index 0. On a
 * big-endian host it reads the source array in place.
 */
using System;

namespace LormeMex.Parsers.Backup
{
	class BigEndianBitConverter
	{
		#region Utility methods

		/// <summary>
		/// Copies count bytes from offset in reverse order. For example, {0x00,0x01,0x02,0x03} with
		/// offset 1 and count 2 gives {0x02,0x01}.
		/// </summary>
		static byte[] ReverseBytes(byte[] inArray, int offset, int count)
		{
			int len = count;
			
			byte[] outBuffer = new byte[count];
			for (int i = offset; i < offset + count; i++)
				outBuffer[--len] = inArray[i];
			
			return outBuffer;
		}

		#endregion

		/// <summary>
		/// With startIndex 0 on a little-endian host it returns a reversed copy of the whole array.
		/// On a big-endian host it returns the same array instance.
		/// </summary>
		public static byte[] ToBigEndianBytes(byte[] value, int startIndex)
		{
			if (BitConverter.IsLittleEndian)
				return ReverseBytes(value, startIndex, value.Length);
			return value;
		}

		/// <summary>
		/// The bytes {0x01,0x02} read as 0x0102, which is 258.
		/// </summary>
		public static short ToInt16(byte[] value, int startIndex)
		{
			if (BitConverter.IsLittleEndian)
				return BitConverter.ToInt16(ReverseBytes(value, startIndex, sizeof(short)), 0);
			return BitConverter.ToInt16(value, startIndex);
		}

		public static int ToInt32(byte[] value, int startIndex)
		{
			if (BitConverter.IsLittleEndian)
				return BitConverter.ToInt32(ReverseBytes(value, startIndex, sizeof(int)), 0);
			return BitConverter.ToInt32(value, startIndex);
		}

		public static long ToInt64(byte[] value, int startIndex)
		{
			if (BitConverter.IsLittleEndian)
				return BitConverter.ToInt64(ReverseBytes(value, startIndex, sizeof(long)), 0);
			return BitConverter.ToInt64(value, startIndex);
		}

		public static ushort ToUInt16(byte[] value, int startIndex)
		{
			if (BitConverter.IsLittleEndian)
				return BitConverter.ToUInt16(ReverseBytes(value, startIndex, sizeof(ushort)), 0);
			return BitConverter.ToUInt16(value, startIndex);
		}

		public static uint ToUInt32(byte[] value, int startIndex)
		{
			if (BitConverter.IsLittleEndian)
				return BitConverter.ToUInt32(ReverseBytes(value, startIndex, sizeof(uint)), 0);
			return BitConverter.ToUInt32(value, startIndex);
		}
	}
}
