using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LormeMex.Parsers.Backup
{
    /// <summary>
    /// Reads a backup's Manifest.mbdb (iOS 9 and earlier): "mbdb" 5 0, then one big-endian record
    /// per file until the end.
    /// </summary>
    public static class mbdb
    {
        /// <summary>
        /// The file records; an empty list when the manifest is absent or not an mbdb file.
        /// </summary>
        public static List<MBFileRecord> ReadMBDB(string backupFolder)
        {
            List<MBFileRecord> records = new List<MBFileRecord>();
            string manifest = Path.Combine(backupFolder, "Manifest.mbdb");
            if (!File.Exists(manifest))
            {
                return records;
            }
            byte[] data = File.ReadAllBytes(manifest);
            if (data.Length < 6 || Encoding.ASCII.GetString(data, 0, 4) != "mbdb")
            {
                return records;
            }
            int at = 6;
            try
            {
                using (SHA1 sha1 = SHA1.Create())
                {
                    while (at < data.Length)
                    {
                        MBFileRecord record = new MBFileRecord();
                        record.Domain = ReadString(data, ref at);
                        record.Path = ReadString(data, ref at);
                        record.LinkTarget = ReadString(data, ref at);
                        byte[] hash = ReadBytes(data, ref at);
                        record.DataHash = hash == null ? null : BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                        record.Encryption_Key = ReadBytes(data, ref at);
                        record.Mode = BigEndianBitConverter.ToUInt16(data, at);
                        record.alwaysZero = BigEndianBitConverter.ToInt32(data, at + 2);
                        record.inode = BigEndianBitConverter.ToUInt32(data, at + 6);
                        record.UserId = BigEndianBitConverter.ToUInt32(data, at + 10);
                        record.GroupId = BigEndianBitConverter.ToUInt32(data, at + 14);
                        record.aTime = UnixTime(BigEndianBitConverter.ToUInt32(data, at + 18));
                        record.bTime = UnixTime(BigEndianBitConverter.ToUInt32(data, at + 22));
                        record.cTime = UnixTime(BigEndianBitConverter.ToUInt32(data, at + 26));
                        record.FileLength = BigEndianBitConverter.ToInt64(data, at + 30);
                        record.ProtectionClass = data[at + 38];
                        record.PropertyCount = data[at + 39];
                        at += 40;
                        record.Properties = new MBFileRecord.Property[record.PropertyCount];
                        for (int i = 0; i < record.PropertyCount; i++)
                        {
                            record.Properties[i].Name = ReadString(data, ref at);
                            record.Properties[i].Value = ReadString(data, ref at);
                        }
                        byte[] id = sha1.ComputeHash(Encoding.UTF8.GetBytes(record.Domain + "-" + record.Path));
                        record.key = BitConverter.ToString(id).Replace("-", "").ToLowerInvariant();
                        records.Add(record);
                    }
                }
            }
            catch (ArgumentException)
            {
                // A record cut short ends the list with the records read so far.
            }
            return records;
        }

        private static DateTime UnixTime(uint seconds)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();
        }

        private static byte[] ReadBytes(byte[] data, ref int at)
        {
            ushort length = BigEndianBitConverter.ToUInt16(data, at);
            at += 2;
            if (length == 0xFFFF)
            {
                return null;
            }
            byte[] value = new byte[length];
            Array.Copy(data, at, value, 0, length);
            at += length;
            return value;
        }

        private static string ReadString(byte[] data, ref int at)
        {
            byte[] value = ReadBytes(data, ref at);
            return value == null ? null : Encoding.UTF8.GetString(value);
        }
    }
}
