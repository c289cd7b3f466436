using System;
using System.IO;

namespace LormeMex.Parsers.iTunesSD
{
    /// <summary>
    /// The iTunesSD file of a first- or second-generation shuffle, written from the device's tracks.
    /// </summary>
    internal class Header
    {
        public Header(IPod iPod)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public void Write(BinaryWriter writer)
        {
            throw new NotImplementedException("[MUSIC]");
        }
    }
}
