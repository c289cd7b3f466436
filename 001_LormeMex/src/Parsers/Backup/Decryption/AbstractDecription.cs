using System;

namespace LormeMex.Parsers.Backup.Decryption
{
    /// <summary>
    /// Decrypts the files of an encrypted backup.
    /// </summary>
    public abstract class AbstractDecription
    {
        public abstract void DecryptSingleFile(MBFileRecord record, string source, string destPath);
    }

    /// <summary>
    /// Encrypted backups with a keybag (iOS 4 and later).
    /// </summary>
    public class DecriptionAbove4 : AbstractDecription
    {
        public DecriptionAbove4(string backupPath)
        {
            throw new NotImplementedException("[BACKUP]");
        }

        public override void DecryptSingleFile(MBFileRecord record, string source, string destPath)
        {
            throw new NotImplementedException("[BACKUP]");
        }
    }

    /// <summary>
    /// Encrypted backups before the keybag.
    /// </summary>
    public class DecriptionBelow4 : AbstractDecription
    {
        public DecriptionBelow4(string backupPath)
        {
            throw new NotImplementedException("[BACKUP]");
        }

        public override void DecryptSingleFile(MBFileRecord record, string source, string destPath)
        {
            throw new NotImplementedException("[BACKUP]");
        }
    }
}
