using System;

namespace LormeMex.Parsers.Artwork
{
    /// <summary>
    /// The device's track artwork: the ArtworkDB file and its .ithmb images.
    /// </summary>
    internal class ArtworkDB
    {
        public ArtworkDB(IPod iPod)
        {
            throw new NotImplementedException("[PHOTO]");
        }

        public void Parse()
        {
            throw new NotImplementedException("[PHOTO]");
        }

        public void Save()
        {
            throw new NotImplementedException("[PHOTO]");
        }

        public bool IsDirty
        {
            get { throw new NotImplementedException("[PHOTO]"); }
        }
    }
}
