using System;
using System.IO;
using System.Text;
using LormeMex.Tests.Device;
using LormeMex.Transfer.Util;
using LormeMex.Util;
using Xunit;

namespace LormeMex.Tests.Windows
{
    public class WindowsPiecesTests
    {
        [Fact]
        public void ADiskModeIPodLoadsAndEjectsWithoutUnmountingAndNoWindowsVolumeIsFound()
        {
            string drive = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ipod-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                Directory.CreateDirectory(Path.Combine(drive, "iPod_Control", "iTunes"));
                Directory.CreateDirectory(Path.Combine(drive, "iPod_Control", "Device"));
                File.WriteAllText(Path.Combine(drive, "iPod_Control", "Device", "SysInfo"), "pszSerialNumber: CLASSIC1\n");
                File.Copy(UtilTools.InitResourceiTunesCDB(drive), Path.Combine(drive, "iPod_Control", "iTunes", "iTunesDB"));
                IPod pod = new IPod(new FolderDrive(drive), IPodLoadAction.NoSync);
                Assert.Equal(0, pod.Tracks.Count);

                pod.Eject();

                Assert.True(File.Exists(Path.Combine(drive, "iPod_Control", "iTunes", "iTunesDB")));
                Assert.Empty(new UsbEject.Library.VolumeDeviceClass()._logicalDrives);
            }
            finally
            {
                Directory.Delete(drive, true);
            }
        }

        [Fact]
        public void DesTextDecryptsBackAndAnIniValueIsReadThroughIt()
        {
            string secret = DESEncode.DesEncrypt("4096");
            Assert.NotEqual("4096", secret);
            Assert.Equal("4096", DESEncode.DesDecrypt(secret));
            Assert.Equal("", DESEncode.DesDecrypt("not base64!"));

            string ini = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
            File.WriteAllText(ini, "[Other]\nLimit=1\n[Transfer]\nLimit = " + secret + "\nEmpty=\n");
            try
            {
                int value;
                Assert.True(UtilTools.GetIniValue(ini, "Transfer", "Limit", out value));
                Assert.Equal(4096, value);
                Assert.False(UtilTools.GetIniValue(ini, "Transfer", "Empty", out value));
                Assert.Equal(0, value);
            }
            finally
            {
                File.Delete(ini);
            }
        }

        [Fact]
        public void PagesAreFetchedAndFormsPostedToALocalServer()
        {
            using (LocalHttpServer server = new LocalHttpServer(Encoding.UTF8.GetBytes("héllo")))
            {
                Assert.Equal("héllo", HtmlGet.GetHTML(server.BaseUrl + "page", "utf-8"));
                for (int i = 0; i < 3; i++)
                {
                    Assert.True(HtmlGet.SendRequestIs("a=" + i, server.BaseUrl + "form"));
                    Assert.Equal("héllo", HtmlGet.SendRequest("a=" + i, server.BaseUrl + "form"));
                }
            }
        }
    }
}
