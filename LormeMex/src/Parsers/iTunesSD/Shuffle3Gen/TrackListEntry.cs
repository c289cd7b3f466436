/*
 * Writes a track list block: a 20-byte "hths" header, a table of 32-bit offsets, one per track,
 * then each track's TrackEntry. The constructor precomputes offsets and sizes, treating every
 * track entry as 372 bytes.
 */
namespace LormeMex.Parsers.iTunesSD.Shuffle3Gen {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using LormeMex.Parsers.iTunesDB;

    internal class TrackListEntry : BaseDatabaseElement {
        private int _entrySize;
        private int _fixedSize;
        private int _totalSize;
        private int _trackcnt;
        private TrackList _tracklist;
        private byte[] _trackOffsets;
        private int _trackOffsetSize;

        public TrackListEntry(TrackList tl) {
            _tracklist = tl;
            _trackcnt = _tracklist.Count;
            _trackOffsetSize = _trackcnt * 4;
            _fixedSize = 20;
            _entrySize = _fixedSize + _trackOffsetSize;
            _trackOffsets = new byte[_trackOffsetSize];
            // Offsets begin 64 bytes plus this entry's size past the base; with 3 tracks the entry
            // is 20 + 12 = 32 bytes, giving offsets 96, 468 and 840.
            int startPos = 64 + _entrySize;

            for (int ii = 0; ii < _trackcnt; ii++) {
                int newOffset = startPos + (ii * 372);
                System.BitConverter.GetBytes(newOffset).CopyTo(_trackOffsets, ii*4);
            }
            // Three tracks give 32 + 3 * 372 = 1148.
            _totalSize = _entrySize + ( _trackcnt * 372 );
        }

        public int TotalSize {
            get {
                return _totalSize;
            }
            set {
                _totalSize = value;
            }
        }

        internal override int GetSectionSize() {
            throw new Exception("The method or operation is not implemented.");
        }

        internal override void Read(IPod iPod, BinaryReader reader) {
            throw new Exception("The method or operation is not implemented.");
        }

        internal override void Write(BinaryWriter writer) {
            writer.Write( "hths".ToCharArray() );
            // The tag plus these four ints make the 20 bytes counted in _fixedSize.
            writer.Write(_entrySize);
            writer.Write(_trackcnt);
            writer.Write( ( int )0 );
            writer.Write( ( int )0 );
            
            writer.Write(_trackOffsets);
            // Tracks are written in enumeration order, which must match the index order used for
            // the offsets.
            foreach (Track current in _tracklist) {
                new TrackEntry( current ).Write(writer);
            }
        }
    }
}
