/*
 * Pairs a list-container header with the ImageList that follows it in the artwork database, and
 * reads and sizes the two as one section.
 */
using System.IO;

namespace LormeMex.Parsers.Artwork
{
    internal class ImageListContainer : BaseDatabaseElement
    {
        private ImageList _childSection;

        private ListContainerHeader _header;

        public ImageListContainer(ListContainerHeader parent)
        {
            this._header = parent;
        }

        internal ImageList ImageList
        {
            get { return this._childSection; }
        }

        internal override int GetSectionSize()
        {
            // Header size plus child size: a 12-byte header over a 100-byte list gives 112. Read
            // must run first so that the child exists.
            int size = this._header.HeaderSize + this._childSection.GetSectionSize();
            return size;
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            // Base reading runs first, so the ImageList is parsed from where the base left the
            // stream.
            base.Read(iPod, reader);
            this._childSection = new ImageList();
            this._childSection.Read(iPod, reader);
        }

        internal override void Write(BinaryWriter writer)
        {
            this._childSection.Write(writer);
        }
    }
}
