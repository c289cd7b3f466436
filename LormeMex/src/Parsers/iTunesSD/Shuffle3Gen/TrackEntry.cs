/*
 * Serializes one iTunesDB Track as a fixed-layout "rths" track entry for an iTunesSD database. It
 * writes the track's fields in a fixed order with zero padding between them. Only writing is
 * supported, because GetSectionSize and Read throw. The constructor prefixes the track path with
 * "/", and Write later turns backslashes into slashes and pads the name to 256 bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace LormeMex.Parsers.iTunesSD.Shuffle3Gen
{
    // Presents another version of Track Entry.
    internal class TrackEntry : BaseDatabaseElement
    {
        private int _entrySize;
        private string _fileName;
        private LormeMex.Parsers.iTunesDB.Track _track;
        public TrackEntry(LormeMex.Parsers.iTunesDB.Track track)
        {
            _track = track;
            // Fixed value that Write emits as the section size; it is not computed from what Write
            // outputs.
            _entrySize = 372;
            _fileName = "/" + track.FilePath;
        }

        /// <summary>
        /// Uses a case-sensitive substring test in which the AAC list is checked first. For
        /// example, "MPEG-4 audio" contains "MP4" and gives 2, "WAV audio" gives 4, and "MPEG
        /// audio" matches nothing and gives 1. A null filetype throws.
        /// </summary>
        private uint convetFiletype(string filetype)
        {
            string[] AACFiletype = new string[] { "AAC", "MP4", "M4A", "aac", "mp4","m4a" };
            string[] AIFFFiletype = new string[] { "WAV","wav" };
            foreach (string aacEle in AACFiletype)
            {
                if (filetype.Contains(aacEle))
                {
                    return 2;
                }
            }
            foreach (string aiffEle in AIFFFiletype)
            {
                if (filetype.Contains(aiffEle))
                {
                    return 4;
                }
            }
            return 1;
        }
        // Convert iOS filename format to ipod nano3g filename format.
        private byte[] GetSDFormatFileName()
        {
            // The converted name is stored back into _fileName, so calling this again gives the
            // same bytes.
            _fileName = _fileName.Replace(@"\", "/");
            // Must be 256 length.
            byte[] bytes = new byte[256];
            // ASCII encoding turns non-ASCII characters into '?'. Shorter names are zero-padded,
            // and a name longer than 256 bytes makes CopyTo throw.
            System.Text.Encoding.ASCII.GetBytes(_fileName).CopyTo(bytes, 0);
            return bytes;
        }

        internal override int GetSectionSize()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal override void Read(IPod iPod, BinaryReader reader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal override void Write(BinaryWriter writer)
        {
            // Section tag.
            writer.Write("rths".ToCharArray());
            // Section size.
            writer.Write(_entrySize);

            // BinaryWriter picks its overload from each property's type, so the width of each
            // field follows the Track property types.
            writer.Write(_track.StartTime);

            writer.Write(_track.Length.MilliSeconds);

            writer.Write(_track.VolumeAdjustment);

            writer.Write(convetFiletype(_track.FileType));

            // Filename in sd format(fix to 256 bytes).
            writer.Write(this.GetSDFormatFileName());

            // This only for Audiobook track.
            // Also Podcast, 04 makes use bookmark.
            writer.Write(_track.BookmarkTime);

            writer.Write((byte)0x00);
            
            // Written between two zero bytes, with its width set by the property type.
            writer.Write(_track.RememberPlaybackPosition);

            writer.Write((byte)0x00);
            writer.Write((byte)0x00);
            writer.Write((int)0x00);
            writer.Write((int)0x00);
            writer.Write((int)0x00);
            writer.Write((int)0x00);
            writer.Write((int)0x00);
            writer.Write((int)0x00);
            writer.Write((int)0x00);

            // Casting to short truncates numbers above 32767.
            writer.Write((short)_track.TrackNumber);
            writer.Write((short)_track.DiscNumber);

            writer.Write((int)0x00); // Unknow purpose data.
            writer.Write((int)0x00);

            // Database id.
            writer.Write(_track.DBId);

            writer.Write((int)0x00); // baseallit
            writer.Write((int)0x00); // uidIndex

            // Trailing zero words that close the fixed-size entry.
            writer.Write((int)0x00);
            writer.Write((int)0x00);
            writer.Write((int)0x00);
            writer.Write((int)0x00);
            writer.Write((int)0x00);
            writer.Write((int)0x00);
            writer.Write((int)0x00);
        }
    }
}
