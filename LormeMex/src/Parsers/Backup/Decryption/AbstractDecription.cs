using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LormeMex.Parsers.iCloud.Decryption;
using VelraLixTools.Plist;
using VelraLixTools.SysLog;

namespace LormeMex.Parsers.Backup.Decryption
{
    /// <summary>
    /// Decrypts the files of an encrypted backup with the backup password, which the subscriber
    /// of MessageManager.EncryptedPassEvent sets. A file that cannot be decrypted is not written.
    /// </summary>
    public abstract class AbstractDecription
    {
        public string Password { get; set; }

        /// <summary>
        /// source is the backup folder holding the file (named by the record's key) or the file
        /// itself.
        /// </summary>
        public abstract void DecryptSingleFile(MBFileRecord record, string source, string destPath);

        protected static string SourceFile(MBFileRecord record, string source)
        {
            return Directory.Exists(source) ? Path.Combine(source, record.key) : source;
        }
    }

    /// <summary>
    /// Encrypted backups with a keybag (iOS 4 and later): the keybag of Manifest.plist is
    /// unlocked with the password, the file's key unwrapped for its protection class, and the
    /// file decrypted with AES-256-CBC and cut to its length.
    /// </summary>
    public class DecriptionAbove4 : AbstractDecription
    {
        private readonly Keybag _keybag;

        public DecriptionAbove4(string backupPath)
        {
            _keybag = new Keybag((Dictionary<string, object>)PListReadWrite.readPlist(Path.Combine(backupPath, "Manifest.plist")));
        }

        public override void DecryptSingleFile(MBFileRecord record, string source, string destPath)
        {
            if (!_keybag.Unlocked && !_keybag.UnlockBackupKeybagWithPasscode(Password ?? ""))
            {
                LogMessager.WriteInfo("The backup password does not unlock its keybag.");
                return;
            }
            byte[] key = record.Encryption_Key == null ? null : _keybag.UnwrapKeyForClass(record.ProtectionClass, record.Encryption_Key.Skip(4).ToArray());
            if (key == null)
            {
                LogMessager.WriteInfo("No key for " + record.Path);
                return;
            }
            byte[] plain = AES_CBC.AESDecryptCBC(File.ReadAllBytes(SourceFile(record, source)), key, AES_CBC.ZERO_IV, false);
            File.WriteAllBytes(destPath, plain.Take((int)Math.Min(plain.Length, record.FileLength)).ToArray());
        }
    }

    /// <summary>
    /// Encrypted backups before the keybag. Their scheme is not known here, so no file is
    /// written.
    /// </summary>
    public class DecriptionBelow4 : AbstractDecription
    {
        public DecriptionBelow4(string backupPath)
        {
        }

        public override void DecryptSingleFile(MBFileRecord record, string source, string destPath)
        {
            LogMessager.WriteInfo("Encrypted backups without a keybag are not supported: " + record.Path);
        }
    }
}
