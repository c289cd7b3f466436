/*
 * Holds an MHOD section whose body is kept as raw bytes, so it is read and written back unchanged
 * at its original size.
 */
using System.IO;

namespace LormeMex.Parsers.iTunesDB
{
	class UnknownMHOD : BaseMHODElement
	{
		private byte[] _byteData;
		
		internal override int GetSectionSize()
		{
			return _headerSize + _byteData.Length;
		}
		
		internal override void Read(IPod iPod, BinaryReader reader)
		{
			_byteData = reader.ReadBytes(_sectionSize - _headerSize);
		}
		
		internal override void Write(BinaryWriter writer)
		{
			base.Write(writer);
			writer.Write(_byteData);
		}
	}
}
