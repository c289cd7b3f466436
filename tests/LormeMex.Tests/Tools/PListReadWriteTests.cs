using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using VelraLixTools.Plist;
using Xunit;

namespace LormeMex.Tests.Tools
{
    public class PListReadWriteTests
    {
        // Name "Küche", Count 300, Big 5000000000, Ratio 1.5, On true, When 2024-04-03T14:05:09Z,
        // Blob 00 01 FE, List [1, "two", {k: false}], in that order, as a binary plist.
        const string BinaryPlist = "YnBsaXN0MDDYAQIDBAUGBwgJCgsMDQ4PEFROYW1lVUNvdW50U0JpZ1VSYXRpb1JPblRXaGVuVEJsb2JUTGlzdGUASwD8AGMAaABlEQEsEwAAAAEqBfIAIz/4AAAAAAAACTNBxd7MyoAAAEMAAf6jERITEAFTdHdv0RQVUWsICBkeJCguMTY7QEtOV2Bham5ydHh7fQAAAAAAAAEBAAAAAAAAABYAAAAAAAAAAAAAAAAAAAB+";

        const string XmlPlist = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<!DOCTYPE plist PUBLIC ""-//Apple//DTD PLIST 1.0//EN"" ""http://www.apple.com/DTDs/PropertyList-1.0.dtd"">
<plist version=""1.0""><dict>
<key>Name</key><string>Küche</string>
<key>Count</key><integer>300</integer>
<key>Big</key><integer>5000000000</integer>
<key>Ratio</key><real>1.5</real>
<key>On</key><true/>
<key>When</key><date>2024-04-03T14:05:09Z</date>
<key>Blob</key><data>AAH+</data>
<key>List</key><array><integer>1</integer><string>two</string><dict><key>k</key><false/></dict></array>
</dict></plist>";

        static void AssertShapes(object root)
        {
            Dictionary<string, object> dict = Assert.IsType<Dictionary<string, object>>(root);
            Assert.Equal(new[] { "Name", "Count", "Big", "Ratio", "On", "When", "Blob", "List" }, dict.Keys.ToArray());
            Assert.Equal("Küche", dict["Name"]);
            Assert.Equal(300L, Assert.IsType<long>(dict["Count"]));
            Assert.Equal(5000000000L, Assert.IsType<long>(dict["Big"]));
            Assert.Equal(1.5, Assert.IsType<double>(dict["Ratio"]));
            Assert.True(Assert.IsType<bool>(dict["On"]));
            Assert.Equal(new DateTime(2024, 4, 3, 14, 5, 9), Assert.IsType<DateTime>(dict["When"]).ToUniversalTime());
            Assert.Equal(new byte[] { 0, 1, 0xfe }, Assert.IsType<byte[]>(dict["Blob"]));
            List<object> list = Assert.IsType<List<object>>(dict["List"]);
            Assert.Equal(1L, list[0]);
            Assert.Equal("two", list[1]);
            Assert.False((bool)Assert.IsType<Dictionary<string, object>>(list[2])["k"]);
        }

        [Fact]
        public void BinaryAndXmlPlistsReadIntoPlainValuesAndWriteBackEqual()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            string binaryPath = Path.Combine(folder, "in.plist");
            File.WriteAllBytes(binaryPath, Convert.FromBase64String(BinaryPlist));

            object fromBinary = PListReadWrite.readPlist(binaryPath);
            object fromXml = PListReadWrite.readPlist(Encoding.UTF8.GetBytes(XmlPlist));
            AssertShapes(fromBinary);
            AssertShapes(fromXml);

            string written = Path.Combine(folder, "out.plist");
            PListReadWrite.writeBinary(fromXml, written);
            AssertShapes(PListReadWrite.readPlist(written));
            PListReadWrite.writeXml(fromBinary, written);
            AssertShapes(PListReadWrite.readPlist(written));
            string xml = PListReadWrite.writeXml(fromBinary);
            Assert.StartsWith("<?xml", xml);
            AssertShapes(PListReadWrite.readPlist(Encoding.UTF8.GetBytes(xml)));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void WritersTakeTheValueTypesCallersHandIn()
        {
            Dictionary<string, object> root = new Dictionary<string, object>
            {
                { "Total Time", 215000u },
                { "Index", 7 },
                { "Infinite", double.PositiveInfinity },
                { "Missing", null }
            };
            Dictionary<string, object> back = (Dictionary<string, object>)PListReadWrite.readPlist(Encoding.UTF8.GetBytes(PListReadWrite.writeXml(root)));
            Assert.Equal(215000L, back["Total Time"]);
            Assert.Equal(7L, back["Index"]);
            Assert.Equal(double.PositiveInfinity, back["Infinite"]);
            Assert.False(back.ContainsKey("Missing"));
        }
    }
}
