using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LormeMex.Parsers.Backup;
using LormeMex.Parsers.Backup.Decryption;
using LormeMex.Parsers.iCloud.Decryption;
using LormeMex.Parsers.Information;
using LormeMex.Parsers.Information.Model;
using LormeMex.Tests.Device;
using VelraLixTools.Plist;
using Xunit;

namespace LormeMex.Tests.Backup
{
    [Collection("Device")]
    public class BackupFolderTests : IDisposable
    {
        const string Udid = "0123456789abcdef0123456789abcdef01234567";
        readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "backups-" + Guid.NewGuid().ToString("N"))).FullName;
        readonly string folder;
        readonly List<byte> manifest = new List<byte>(Encoding.ASCII.GetBytes("mbdb").Concat(new byte[] { 5, 0 }));

        public BackupFolderTests()
        {
            folder = Directory.CreateDirectory(Path.Combine(root, Udid)).FullName;
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        static byte[] BigEndian(long value, int size)
        {
            return Enumerable.Range(0, size).Select(i => (byte)(value >> (8 * (size - 1 - i)))).ToArray();
        }

        void Field(byte[] value)
        {
            manifest.AddRange(value == null ? new byte[] { 0xFF, 0xFF } : BigEndian(value.Length, 2).Concat(value));
        }

        /// <summary>
        /// Adds a file to the backup: its Manifest.mbdb record and its content under its key.
        /// </summary>
        void Add(string domain, string path, byte[] stored, long length, byte protection = 0, byte[] key = null)
        {
            Field(Encoding.UTF8.GetBytes(domain));
            Field(Encoding.UTF8.GetBytes(path));
            Field(null);
            Field(null);
            Field(key);
            manifest.AddRange(BigEndian(0x81A4, 2).Concat(BigEndian(7, 8)).Concat(BigEndian(501, 4)).Concat(BigEndian(501, 4)));
            manifest.AddRange(BigEndian(1400000000, 4).Concat(BigEndian(1400000000, 4)).Concat(BigEndian(1400000000, 4)).Concat(BigEndian(length, 8)));
            manifest.Add(protection);
            manifest.Add(0);
            File.WriteAllBytes(Path.Combine(folder, Key(domain, path)), stored);
            File.WriteAllBytes(Path.Combine(folder, "Manifest.mbdb"), manifest.ToArray());
        }

        static string Key(string domain, string path)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                return BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(domain + "-" + path))).Replace("-", "").ToLowerInvariant();
            }
        }

        void ManifestPlist(Dictionary<string, object> extra)
        {
            Dictionary<string, object> plist = new Dictionary<string, object> { { "Date", DateTime.Now }, { "Lockdown", new Dictionary<string, object> { { "ProductVersion", "8.1.2" } } } };
            foreach (KeyValuePair<string, object> item in extra)
            {
                plist[item.Key] = item.Value;
            }
            PListReadWrite.writeXml(plist, Path.Combine(folder, "Manifest.plist"));
        }

        static byte[] Tlv(string tag, byte[] value)
        {
            return Encoding.ASCII.GetBytes(tag).Concat(BigEndian(value.Length, 4)).Concat(value).ToArray();
        }

        [Fact]
        public void FilesAreFoundByDomainAndName()
        {
            Add("HomeDomain", "Library/SMS/sms.db", new byte[] { 1 }, 1);
            Add("HomeDomain", "Library/Voicemail/voicemail.db", new byte[] { 2 }, 1);
            Add("MediaDomain", "Library/SMS/Attachments/ab/IMG_0005.JPG", new byte[] { 3 }, 1);
            ManifestManage backup = new ManifestManage(null, folder, Path.Combine(folder, "Manifest.mbdb"));

            MBFileRecord sms = backup.GetSMSDataBasePath();
            Assert.Equal(Key("HomeDomain", "Library/SMS/sms.db"), sms.key);
            Assert.Equal(1400000000, (sms.aTime.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds);
            Assert.Equal("Library/Voicemail/voicemail.db", backup.GetDBFilePath("voicemail.db", "HomeDomain").Path);
            Assert.Equal(new[] { "Library/SMS/Attachments/ab/IMG_0005.JPG" }, backup.GetBackupFiles("SMS", "MediaDomain").Select(r => r.Path).ToArray());
            Assert.Null(backup.GetDBFilePath("missing.db", "HomeDomain").key);
        }

        [Fact]
        public void AnEncryptedFileDecryptsWithTheBackupPassword()
        {
            byte[] salt = Enumerable.Range(1, 20).Select(i => (byte)i).ToArray();
            byte[] classKey = Enumerable.Range(40, 32).Select(i => (byte)i).ToArray();
            byte[] fileKey = Enumerable.Range(90, 32).Select(i => (byte)i).ToArray();
            byte[] passcodeKey = new Rfc2898DeriveBytes("secret", salt, 10).GetBytes(32);
            byte[] keybag = Tlv("VERS", BigEndian(3, 4)).Concat(Tlv("TYPE", BigEndian(1, 4))).Concat(Tlv("UUID", new byte[16])).Concat(Tlv("WRAP", BigEndian(1, 4)))
                .Concat(Tlv("SALT", salt)).Concat(Tlv("ITER", BigEndian(10, 4)))
                .Concat(Tlv("UUID", new byte[16])).Concat(Tlv("CLAS", BigEndian(3, 4))).Concat(Tlv("WRAP", BigEndian(2, 4))).Concat(Tlv("KTYP", BigEndian(0, 4)))
                .Concat(Tlv("WPKY", AES_KeyWrap.WrapKey(passcodeKey, classKey))).ToArray();
            byte[] plain = Encoding.UTF8.GetBytes("the messages of a backup");
            Add("HomeDomain", "Library/SMS/sms.db", new AES_CBC(fileKey, AES_CBC.ZERO_IV).EncryptCBC(plain, plain.Length), plain.Length, 3, new byte[] { 3, 0, 0, 0 }.Concat(AES_KeyWrap.WrapKey(classKey, fileKey)).ToArray());
            ManifestPlist(new Dictionary<string, object> { { "BackupKeyBag", keybag }, { "IsEncrypted", true } });
            MBFileRecord record = new ManifestManage(null, folder, Path.Combine(folder, "Manifest.mbdb")).GetSMSDataBasePath();
            string decrypted = Path.Combine(root, "sms.db");

            DecriptionAbove4 wrong = new DecriptionAbove4(folder) { Password = "guess" };
            wrong.DecryptSingleFile(record, folder, decrypted);
            Assert.False(File.Exists(decrypted));

            DecriptionAbove4 right = new DecriptionAbove4(folder) { Password = "secret" };
            right.DecryptSingleFile(record, folder, decrypted);
            Assert.Equal(plain, File.ReadAllBytes(decrypted));
        }

        [Fact]
        public void VoicemailAndMessagesAreReadFromABackupFolder()
        {
            string db = Path.Combine(root, "voicemail.db");
            TestDatabase.Create(db, "create table voicemail (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, remote_uid INTEGER, date INTEGER, token TEXT, sender TEXT, callback_num TEXT, duration INTEGER, expiration INTEGER, trashed_date INTEGER, flags INTEGER);"
                + "insert into voicemail values (1, 12, 400000000, 'tok', '+442079460018', '+442079460018', 31, 0, 0, 3);");
            Add("HomeDomain", "Library/Voicemail/voicemail.db", File.ReadAllBytes(db), new FileInfo(db).Length);
            Add("HomeDomain", "Library/Voicemail/12.amr", Encoding.ASCII.GetBytes("#!AMR"), 5);
            string sms = Path.Combine(root, "sms.db");
            TestDatabase.Create(sms, "create table chat (ROWID integer primary key, guid, service_name, chat_identifier); create table handle (ROWID integer primary key, id);"
                + "create table message (ROWID integer primary key, text, handle_id, subject, date, date_read, is_delivered, is_finished, cache_has_attachments, is_read, is_sent); create table chat_message_join (chat_id, message_id);"
                + "create table message_attachment_join (message_id, attachment_id); create table attachment (ROWID integer primary key, guid, created_date, start_date, filename, uti, mime_type, transfer_state, is_outgoing);"
                + "insert into chat values (1, 'SMS;-;555', 'SMS', '555'); insert into handle values (1, '555'); insert into message values (1, 'hello', 1, null, 100, 0, 1, 1, 1, 1, 0); insert into chat_message_join values (1, 1);"
                + "insert into message_attachment_join values (1, 5); insert into attachment values (5, 'at-5', 90, 90, '~/Library/SMS/Attachments/ab/at-5/IMG_0042.JPG', 'public.jpeg', 'image/jpeg', 5, 0);");
            Add("HomeDomain", "Library/SMS/sms.db", File.ReadAllBytes(sms), new FileInfo(sms).Length);
            Add("MediaDomain", "Library/SMS/Attachments/ab/at-5/IMG_0042.JPG", new byte[] { 0xFF, 0xD8, 0xFF }, 3);
            ManifestPlist(new Dictionary<string, object>());
            LormeMex.Parsers.Information.Interface.IVoiceMail voicemail = LormeMex.Parsers.Information.Factory.InformationFactory.CreateVoiceMail();
            voicemail.BackupDevicePath = folder;

            VoiceMail message = voicemail.GetVoicemail(1).Single();

            Assert.Equal("+442079460018", message.Sender);
            Assert.Equal("+442079460018", message.CallbackNum);
            Assert.Equal(5, message.FileSize);
            using (DeviceFolder device = new DeviceFolder(Udid))
            using (DeviceFolder.Listen())
            {
                MessageManager messages = new MessageManager(IPod.GetConnectedIPod(), root);
                messages.ExtractMessageDataEvent += (id, parms) => { };

                Assert.Equal(0, messages.GetDeviceMessageInfo(false));
                MessageModel hello = messages.SMSContactList.Single().MsgModelList.Single();
                Assert.Equal("hello", hello.MsgText);
                Assert.True(hello.AttachmentList.Single().AttachDetailList.Single().IsImageFile);
            }
        }
    }
}
