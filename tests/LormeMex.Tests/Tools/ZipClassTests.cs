using System;
using System.IO;
using System.IO.Compression;
using VelraLixTools.Tool;
using Xunit;

namespace LormeMex.Tests.Tools
{
    public class ZipClassTests
    {
        [Fact]
        public void EntriesAndFoldersComeOutOfAnIpaByName()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            string ipa = Path.Combine(folder, "Game.ipa");
            using (ZipArchive zip = ZipFile.Open(ipa, ZipArchiveMode.Create))
            {
                foreach (string name in new[] { "iTunesMetadata.plist", "Payload/Game.app/Info.plist", "Container/Documents/save.dat" })
                {
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open()))
                    {
                        writer.Write("content of " + name);
                    }
                }
            }

            string metadata = ZipClass.UnZipExtractMetadata(ipa, "iTunesMetadata.plist", folder, "");
            Assert.Equal("content of iTunesMetadata.plist", File.ReadAllText(metadata));

            string target = Path.Combine(folder, "Game") + "\\";
            Assert.Equal(0, ZipClass.UnMakeZipFolder(ipa, "Container", target, ""));
            Assert.Equal("content of Container/Documents/save.dat", File.ReadAllText(Path.Combine(folder, "Game", "Container", "Documents", "save.dat")));
            Assert.False(Directory.Exists(Path.Combine(folder, "Game", "Payload")));
            Directory.Delete(folder, true);
        }
    }
}
