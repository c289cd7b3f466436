using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Diagnostics;
using LormeMex.Parsers.Information;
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
        public void ADeviceBackupCompletesAgainstTheBackupHostAndItsMessagesAreRead()
        {
            using (DeviceFolder device = new DeviceFolder())
            using (DeviceFolder.Listen())
            {
                TestDatabase.Create(Path.Combine(device.Folder, "root", "var", "mobile", "Library", "SMS", "sms.db"),
                    "create table chat (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, guid TEXT, service_name TEXT, chat_identifier TEXT); create table handle (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, id TEXT);"
                    + "create table message (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, text TEXT, handle_id INTEGER, subject TEXT, date INTEGER, date_read INTEGER, is_delivered INTEGER, is_finished INTEGER, cache_has_attachments INTEGER, is_read INTEGER, is_sent INTEGER);"
                    + "create table chat_message_join (chat_id INTEGER, message_id INTEGER);"
                    + "insert into chat values (1, 'SMS;-;+14085551234', 'SMS', '+14085551234'); insert into handle values (1, '+14085551234');"
                    + "insert into message values (1, 'See you at 6', 1, null, 440000000, 0, 1, 1, 0, 1, 0); insert into chat_message_join values (1, 1);");
                device.Write("media/DCIM/100APPLE/IMG_0001.JPG", "jpeg");
                string backups = Path.Combine(device.Root, "Backups");
                Process host = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BackupHost.exe") + "\" \"" + backups + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
                try
                {
                    Assert.Equal("ready", host.StandardOutput.ReadLine());
                    MessageManager messages = new MessageManager(IPod.GetConnectedIPod(), backups);
                    List<object> progress = new List<object>();
                    messages.ExtractMessageDataEvent += (id, parms) => progress.Add(id + " " + parms[0]);
                    List<bool> completed = new List<bool>();
                    ManualResetEventSlim done = new ManualResetEventSlim();
                    messages.BackupCompleteEvent += ok => { completed.Add(ok); done.Set(); };

                    messages.BackupDeviceData();

                    Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "the backup did not end");
                    Assert.Equal(new[] { true }, completed);
                    Assert.Equal(new object[] { "Message_id_3 50", "Message_id_3 100" }, progress);
                }
                finally
                {
                    host.Kill();
                }

                MessageManager read = new MessageManager(IPod.GetConnectedIPod(), backups);
                read.ExtractMessageDataEvent += (id, parms) => { };
                Assert.Equal(0, read.GetDeviceMessageInfo(false));
                Assert.Equal("See you at 6", read.SMSContactList.Single().MsgModelList.Single().MsgText);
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
