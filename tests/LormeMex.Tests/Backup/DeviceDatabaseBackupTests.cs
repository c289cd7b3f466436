using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using LormeMex.Parsers.Backup;
using LormeMex.Parsers.iCloud;
using LormeMex.Tests.Device;
using Xunit;

namespace LormeMex.Tests.Backup
{
    [Collection("Device")]
    public class DeviceDatabaseBackupTests
    {
        [Fact]
        public void MediaDatabasesAreBackedUpPrunedAndRestored()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                IPod pod = IPod.GetConnectedIPod();
                string itunes = Path.Combine(device.Folder, "media", "iTunes_Control", "iTunes");
                File.WriteAllText(Path.Combine(itunes, "MediaLibrary.sqlitedb"), "library v1");
                foreach (string old in new[] { "2020-01-01-original", "2020-01-02", "2020-01-03", "2020-01-04" })
                {
                    device.Write("media/iTunes_Control/iTunes/Backup/" + old + "/note.txt", old);
                }

                DBFileBackUp.getInstence().BackupDBFile(pod);

                string[] kept = Directory.GetDirectories(Path.Combine(itunes, "Backup")).Select(Path.GetFileName).OrderBy(n => n).ToArray();
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                Assert.Equal(new[] { "2020-01-01-original", "2020-01-03", "2020-01-04", today }, kept);
                File.WriteAllText(Path.Combine(itunes, "MediaLibrary.sqlitedb"), "library v2");
                Assert.True(DBFileBackUp.getInstence().RestoreBackupFile(pod, DBFileBackUp.getInstence().GetAllBackupFolderName(pod).Single(f => f.FileName == today)));
                Assert.Equal("library v1", File.ReadAllText(Path.Combine(itunes, "MediaLibrary.sqlitedb")));
            }
        }

        [Fact]
        public void ADeviceBackupStopsWhereNoBackupHostAnswers()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                List<string> errors = new List<string>();
                DeviceBackUp backup = new DeviceBackUp(device.Udid, PipeType.BackUp);
                backup.ProgressErrorEvent += (id, parms) => errors.Add(id);

                Assert.False(backup.PrepareBackUp());
                Assert.False(new DeviceBackUp("no-such-device", PipeType.BackUp).PrepareBackUp());
                Assert.Equal(new[] { "MSG_Backup_Host_Unavailable" }, errors.ToArray());
            }
        }

        [Fact]
        public void HttpGetAndPostReachALocalServer()
        {
            using (LocalHttpServer server = new LocalHttpServer(System.Text.Encoding.ASCII.GetBytes("pong")))
            {
                string host = server.BaseUrl.Substring("http://".Length).TrimEnd('/');
                List<HeaderEntity> headers = new List<HeaderEntity> { new HeaderEntity("X-Test", "1") };

                using (HttpWebResponse get = HttpWebResponseUtility.CreateGetHttpResponse(host, "/ping", headers, false, null))
                using (StreamReader body = new StreamReader(get.GetResponseStream()))
                {
                    Assert.Equal(HttpStatusCode.OK, get.StatusCode);
                    Assert.Equal("pong", body.ReadToEnd());
                }
                using (HttpWebResponse post = HttpWebResponseUtility.CreatePostHttpResponse(new byte[] { 1, 2, 3 }, host, "/ping", headers, false, new CookieCollection { new Cookie("session", "7", "/", "127.0.0.1") }))
                {
                    Assert.Equal(HttpStatusCode.OK, post.StatusCode);
                }
            }
        }
    }
}
