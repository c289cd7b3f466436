/*
 * Plain settable properties that group a backup path, a day number, a decryption object, three
 * flags (encrypted, already decrypted, and one more) and a file record.
 */
using LormeMex.Parsers.Backup;
using LormeMex.Parsers.Backup.Decryption;

namespace LormeMex.Parsers.Information
{
    public class MessageTempModel
    {
        public string BackupPath { get; set; }
        public int Day { get; set; }
        public AbstractDecription Decription { get; set; }
        public bool HasDecripted { get; set; }
        public bool IsEncrypted { get; set; }
        public bool IsModel4 { get; set; }
        public MBFileRecord MBRecord { get; set; }
    }
}
