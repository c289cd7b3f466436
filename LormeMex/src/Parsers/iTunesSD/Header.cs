using System.IO;
using System.Linq;
using System.Text;
using LormeMex.Parsers.iTunesDB;

namespace LormeMex.Parsers.iTunesSD
{
    /// <summary>
    /// The iTunesSD file of a first- or second-generation shuffle: an 18-byte header, then a
    /// 558-byte entry for each of the device's tracks. Numbers are 3-byte big-endian.
    /// </summary>
    internal class Header
    {
        const int HeaderSize = 0x12, EntrySize = 0x22E, NameBytes = 522;
        private readonly IPod _iPod;

        public Header(IPod iPod)
        {
            _iPod = iPod;
        }

        static void Write24(BinaryWriter writer, int value)
        {
            writer.Write((byte)(value >> 16));
            writer.Write((byte)(value >> 8));
            writer.Write((byte)value);
        }

        static int FileType(Track track)
        {
            string type = (track.FileType ?? "").ToUpperInvariant();
            if (type.Contains("WAV"))
            {
                return 4;
            }
            return type.Contains("AAC") || type.Contains("M4A") || type.Contains("MP4") ? 2 : 1;
        }

        public void Write(BinaryWriter writer)
        {
            Track[] tracks = _iPod.Tracks.ToArray();
            Write24(writer, tracks.Length);
            Write24(writer, 0x010600);
            Write24(writer, HeaderSize);
            writer.Write(new byte[9]);
            foreach (Track track in tracks)
            {
                Write24(writer, EntrySize);
                Write24(writer, 0x5AA501);
                Write24(writer, track.StartTime / 256);
                Write24(writer, 0);
                Write24(writer, 0);
                Write24(writer, (int)(track.Length.MilliSeconds / 256));
                Write24(writer, 0);
                Write24(writer, 0);
                Write24(writer, 100 + track.VolumeAdjustment);
                Write24(writer, FileType(track));
                Write24(writer, 0x000200);
                byte[] name = new byte[NameBytes];
                byte[] path = Encoding.Unicode.GetBytes("/" + (track.FilePath ?? "").Replace('\\', '/').TrimStart('/'));
                System.Array.Copy(path, name, System.Math.Min(path.Length, NameBytes - 2));
                writer.Write(name);
                writer.Write((byte)(track.MediaType == MediaType.Podcast || track.MediaType == MediaType.Audiobook ? 0 : 1));
                writer.Write((byte)(track.RememberPlaybackPosition ? 1 : 0));
                writer.Write((byte)0);
            }
        }
    }
}
