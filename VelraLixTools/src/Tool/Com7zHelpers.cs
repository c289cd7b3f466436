using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace VelraLixTools.Tool.SevenZip
{
    public enum CompressType
    {
        CPIO = 2
    }
}

namespace VelraLixTools.Tool
{
    /// <summary>
    /// Unpacks archives fetched from a device. A CPIO archive (odc "070707" or newc "070701" /
    /// "070702" headers), gzip-compressed or not, is unpacked into the output folder with the
    /// device paths it holds.
    /// </summary>
    public class Com7zHelpers
    {
        private static readonly Com7zHelpers instence = new Com7zHelpers();

        public static Com7zHelpers getInstence()
        {
            return instence;
        }

        public bool DeCompress(string archive, string outDir, int type)
        {
            return DeCompress(archive, outDir, (SevenZip.CompressType)type);
        }

        public bool DeCompress(string archive, string outDir, SevenZip.CompressType type)
        {
            if (type != SevenZip.CompressType.CPIO)
            {
                return false;
            }
            try
            {
                using (Stream file = File.OpenRead(archive))
                {
                    int first = file.ReadByte();
                    int second = file.ReadByte();
                    file.Position = 0;
                    Stream input = first == 0x1f && second == 0x8b ? new GZipStream(file, CompressionMode.Decompress) : file;
                    using (input)
                    {
                        return UnpackCpio(input, outDir);
                    }
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (InvalidDataException)
            {
                return false;
            }
        }

        static bool UnpackCpio(Stream input, string outDir)
        {
            Directory.CreateDirectory(outDir);
            long position = 0;
            while (true)
            {
                string magic = ReadText(input, 6, ref position);
                bool newc = magic == "070701" || magic == "070702";
                if (!newc && magic != "070707")
                {
                    return false;
                }
                long mode, nameSize, fileSize;
                if (newc)
                {
                    string header = ReadText(input, 104, ref position);
                    mode = Field(header, 8, 8, 16);
                    fileSize = Field(header, 48, 8, 16);
                    nameSize = Field(header, 88, 8, 16);
                }
                else
                {
                    string header = ReadText(input, 70, ref position);
                    mode = Field(header, 12, 6, 8);
                    nameSize = Field(header, 53, 6, 8);
                    fileSize = Field(header, 59, 11, 8);
                }
                string name = ReadText(input, (int)nameSize, ref position).TrimEnd('\0');
                if (newc)
                {
                    Skip(input, Pad(position), ref position);
                }
                if (name == "TRAILER!!!")
                {
                    return true;
                }
                string relative = name.TrimStart('.', '/').Replace('/', Path.DirectorySeparatorChar);
                string target = Path.Combine(outDir, relative);
                long kind = mode & 0xF000;
                if (kind == 0x4000)
                {
                    Directory.CreateDirectory(target);
                    Skip(input, fileSize, ref position);
                }
                else if (kind == 0x8000 && relative.Length > 0)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (FileStream output = File.Create(target))
                    {
                        Copy(input, output, fileSize, ref position);
                    }
                }
                else
                {
                    Skip(input, fileSize, ref position);
                }
                if (newc)
                {
                    Skip(input, Pad(position), ref position);
                }
            }
        }

        static long Pad(long position)
        {
            return (4 - position % 4) % 4;
        }

        static long Field(string header, int offset, int length, int radix)
        {
            string digits = header.Substring(offset, length);
            return radix == 16 ? long.Parse(digits, NumberStyles.HexNumber) : Convert.ToInt64(digits, 8);
        }

        static string ReadText(Stream input, int count, ref long position)
        {
            byte[] buffer = new byte[count];
            MemoryStream text = new MemoryStream(buffer);
            Copy(input, text, count, ref position);
            return Encoding.UTF8.GetString(buffer);
        }

        static void Skip(Stream input, long count, ref long position)
        {
            Copy(input, Stream.Null, count, ref position);
        }

        static void Copy(Stream input, Stream output, long count, ref long position)
        {
            byte[] buffer = new byte[81920];
            while (count > 0)
            {
                int read = input.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }
                output.Write(buffer, 0, read);
                count -= read;
                position += read;
            }
        }
    }
}
