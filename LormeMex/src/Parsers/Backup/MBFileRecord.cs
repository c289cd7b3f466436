/*
 * Holds one file entry's fields and classifies the entry from the file-type bits in Mode.
 */
using System;

namespace LormeMex.Parsers.Backup
{
    public struct MBFileRecord
    {
        // Fields
        public string key;
        public string Domain;
        public string Path;
        public string LinkTarget;
        public string DataHash;
        public byte[] Encryption_Key;
        public string data;
        public ushort Mode;
        public int alwaysZero;
        public uint inode;
        public uint UserId;
        public uint GroupId;
        public DateTime aTime;
        public DateTime bTime;
        public DateTime cTime;
        public long FileLength;
        public byte ProtectionClass;
        public byte PropertyCount;
        public MBFileRecord.Property[] Properties;

        public bool is_directory()
        {
            // 0x4000, 0x8000 and 0xa000 are the POSIX directory, regular file and symbolic link
            // type values.
            return (type() == 0x4000);
        }

        public bool is_regular_file()
        {
            return (type() == 0x8000);
        }

        public bool is_symbolic_link()
        {
            return (type() == 0xa000);
        }

        public int type()
        {
            // Keeps only the top four bits of Mode; for example 0x41ED & 0xF000 is 0x4000, so
            // is_directory returns true and the permission bits are dropped.
            return (Mode & 0xf000);
        }

        // Nested Types
        public struct Property
        {
            public string Name;
            public string Value;
        }
    }
}
