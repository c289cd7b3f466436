using System;
using System.IO;

namespace LormeMex.Parsers
{
    /// <summary>
    /// One section of a device database file: read from and written to its binary form.
    /// </summary>
    public class BaseDatabaseElement
    {
        internal virtual void Read(IPod iPod, BinaryReader reader)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        internal virtual void Write(BinaryWriter writer)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        internal virtual int GetSectionSize()
        {
            throw new NotImplementedException("[MUSIC]");
        }
    }
}
