using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using VelraLixTools.Tool;
using Xunit;

namespace LormeMex.Tests.Tools
{
    public class Com7zHelpersTests : IDisposable
    {
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        static void NewcEntry(Stream cpio, string name, int mode, byte[] data)
        {
            string header = "070701" + string.Format("{0:X8}{1:X8}{2:X8}{3:X8}{4:X8}{5:X8}{6:X8}{7:X8}{8:X8}{9:X8}{10:X8}{11:X8}{12:X8}",
                1, mode, 0, 0, 1, 0, data.Length, 0, 0, 0, 0, name.Length + 1, 0);
            byte[] head = Encoding.ASCII.GetBytes(header + name + "\0");
            cpio.Write(head, 0, head.Length);
            cpio.Write(new byte[(4 - cpio.Length % 4) % 4], 0, (int)((4 - cpio.Length % 4) % 4));
            cpio.Write(data, 0, data.Length);
            cpio.Write(new byte[(4 - cpio.Length % 4) % 4], 0, (int)((4 - cpio.Length % 4) % 4));
        }

        static void OdcEntry(Stream cpio, string name, int mode, byte[] data)
        {
            string header = "070707" + string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}",
                "000000", "000001", Convert.ToString(mode, 8).PadLeft(6, '0'), "000000", "000000", "000001", "000000",
                "00000000000", Convert.ToString(name.Length + 1, 8).PadLeft(6, '0'), Convert.ToString(data.Length, 8).PadLeft(11, '0'));
            byte[] head = Encoding.ASCII.GetBytes(header + name + "\0");
            cpio.Write(head, 0, head.Length);
            cpio.Write(data, 0, data.Length);
        }

        [Fact]
        public void GzippedCpioFromTheDeviceUnpacksIntoItsFolders()
        {
            string archive = Path.Combine(folder, "UserDataBase.zip");
            using (FileStream file = File.Create(archive))
            using (GZipStream gzip = new GZipStream(file, CompressionMode.Compress))
            {
                MemoryStream cpio = new MemoryStream();
                NewcEntry(cpio, "./var", 0x41ed, new byte[0]);
                NewcEntry(cpio, "./var/mobile/Library/SMS/sms.db", 0x81a4, Encoding.ASCII.GetBytes("messages"));
                NewcEntry(cpio, "./var/mobile/Library/AddressBook/AddressBook.sqlitedb", 0x81a4, Encoding.ASCII.GetBytes("contacts!"));
                NewcEntry(cpio, "TRAILER!!!", 0, new byte[0]);
                cpio.WriteTo(gzip);
            }
            string output = Path.Combine(folder, "out");

            Assert.True(Com7zHelpers.getInstence().DeCompress(archive, output, VelraLixTools.Tool.SevenZip.CompressType.CPIO));

            Assert.Equal("messages", File.ReadAllText(Path.Combine(output, "var", "mobile", "Library", "SMS", "sms.db")));
            Assert.Equal("contacts!", File.ReadAllText(Path.Combine(output, "var", "mobile", "Library", "AddressBook", "AddressBook.sqlitedb")));
        }

        [Fact]
        public void PlainOdcCpioUnpacksByTheNumericTypeAndOtherDataIsRefused()
        {
            string archive = Path.Combine(folder, "VoiceMail.zip");
            using (FileStream cpio = File.Create(archive))
            {
                OdcEntry(cpio, "var/mobile/Library/Voicemail/1.amr", 0x81a4, Encoding.ASCII.GetBytes("#!AMR"));
                OdcEntry(cpio, "TRAILER!!!", 0, new byte[0]);
            }
            string notArchive = Path.Combine(folder, "note.txt");
            File.WriteAllText(notArchive, "not an archive at all");

            Assert.True(Com7zHelpers.getInstence().DeCompress(archive, Path.Combine(folder, "out"), 2));
            Assert.Equal("#!AMR", File.ReadAllText(Path.Combine(folder, "out", "var", "mobile", "Library", "Voicemail", "1.amr")));
            Assert.False(Com7zHelpers.getInstence().DeCompress(notArchive, Path.Combine(folder, "bad"), 2));
        }
    }
}
