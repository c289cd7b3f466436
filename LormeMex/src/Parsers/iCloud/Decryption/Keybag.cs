using LormeMex.Parsers.Backup;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace LormeMex.Parsers.iCloud.Decryption
{
    /// <summary>
    /// Parses a keybag blob into keybag-level attributes and per-class key entries, then unlocks
    /// the class keys with a passcode-derived key so that per-file keys can be unwrapped by class.
    /// In the shown code, ClassKeys values are always Dictionary&lt;string, object&gt;, and the
    /// casts below rely on that.
    /// </summary>
    public class Keybag
    {
        /// <summary>
        /// These are the values of TYPE after masking. Only 1 and 3 unlock with a passcode and use
        /// the stored ITER count.
        /// </summary>
        private const int BACKUP_KEYBAG = 1;
        private const int ESCROW_KEYBAG = 2;
        private const int OTA_KEYBAG = 3;
        private const int SYSTEM_KEYBAG = 0;
        /// <summary>
        /// Bit flags tested against a class's WRAP value. Both may be set, in which case the
        /// passcode layer is removed first and the device layer second.
        /// </summary>
        private const int WRAP_DEVICE = 1;
        private const int WRAP_PASSCODE = 2;
        private Dictionary<string, object> _attrs;
        private Dictionary<int, object> _classKeys;
        private byte[] _deviceKey;
        private int _keybagType;
        private bool _unlocked;
        private byte[] _uuid;
        private byte[] _wrap;
        private static string[] ClassKey_Tags;

        static Keybag()
        {
            // These tags belong to the current class entry. Every other tag except TYPE and the
            // first UUID and WRAP goes to Attrs, which is where SALT, ITER and VERS are read from.
            string[] strArray = new string[] { "CLAS", "WRAP", "WPKY", "KTYP", "PBKY" };
            ClassKey_Tags = strArray;
        }

        public Keybag(Dictionary<string, object> manifest)
        {
            // Both collections must exist before parsing, which writes into them.
            this.Attrs = new Dictionary<string, object>();
            this.ClassKeys = new Dictionary<int, object>();
            // Throws KeyNotFoundException when the manifest has no BackupKeyBag entry, and
            // InvalidCastException when it is not a byte array.
            byte[] buffer = (byte[])manifest["BackupKeyBag"];
            this.ParseBinaryBlob(buffer);
        }

        public Keybag(byte[] bkeybag)
        {
            this.Attrs = new Dictionary<string, object>();
            this.ClassKeys = new Dictionary<int, object>();
            byte[] blob = bkeybag;
            this.ParseBinaryBlob(blob);
        }

        /// <summary>
        /// Any exception from the unwrap, including an integrity check failure on a wrong key,
        /// becomes null. Callers treat null as a wrong key or corrupt input.
        /// </summary>
        private byte[] AESUnwrap(byte[] kek, byte[] wrapped)
        {
            byte[] buffer;
            try
            {
                buffer = AES_KeyWrap.UnwrapKey(kek, wrapped);
            }
            catch
            {
                buffer = null;
            }
            return buffer;
        }

        private byte[] AESWrap(byte[] kek, byte[] plaintext)
        {
            byte[] buffer;
            try
            {
                buffer = AES_KeyWrap.WrapKey(kek, plaintext);
            }
            catch
            {
                buffer = null;
            }
            return buffer;
        }

        private byte[] GetPasscodekeyFromPasscode(string passcode)
        {
            byte[] buffer;
            // Backup and OTA keybags use the stored iteration count, and other types get a single
            // iteration. The result is 32 bytes, for use as an AES key-wrap key.
            if ((this.KeybagType == 1) || (this.KeybagType == 3))
            {
                int num = BigEndianBitConverter.ToInt32((byte[])this.Attrs["ITER"], 0);
                buffer = this.PBKDF2(passcode, (byte[])this.Attrs["SALT"], num);
            }
            else
            {
                buffer = this.PBKDF2(passcode, (byte[])this.Attrs["SALT"], 1);
            }
            return buffer;
        }

        /// <summary>
        /// The blob is a flat sequence of records: a 4-byte ASCII tag, a 4-byte big-endian length,
        /// then that many value bytes. The first UUID and WRAP describe the keybag itself. Each
        /// later UUID opens a new class entry, and the records that follow fill it until the next
        /// UUID.
        /// </summary>
        private void ParseBinaryBlob(byte[] blob)
        {
            Dictionary<string, object> dictionary = null;
            using (MemoryStream input = new MemoryStream(blob))
            {
                using (BinaryReader reader = new BinaryReader(input))
                {
                    while (reader.BaseStream.Position != reader.BaseStream.Length)
                    {
                        string str = Encoding.ASCII.GetString(reader.ReadBytes(4));
                        int count = BigEndianBitConverter.ToInt32(reader.ReadBytes(4), 0);
                        byte[] buffer = reader.ReadBytes(count);
                        if (buffer.Length == 4)
                        {
                            buffer = LittleEndianBitConverter.ToLittleEndianBytes(buffer, 0);
                        }
                        if (str.Equals("TYPE"))
                        {
                            // The top two bits are masked off before the type is compared. Types
                            // above 3 are only reported, and parsing continues.
                            this.KeybagType = BigEndianBitConverter.ToInt32(buffer, 0) & 0x3fffffff;
                            if (this.KeybagType > 3)
                            {
                                Console.WriteLine(string.Format("FAIL: Keybag type > 3 : {0}", this.KeybagType));
                            }
                        }
                        else if (str.Equals("UUID") && (this.Uuid == null))
                        {
                            this.Uuid = buffer;
                        }
                        else if (str.Equals("WRAP") && (this.Wrap == null))
                        {
                            this.Wrap = buffer;
                        }
                        else
                        {
                            if (str.Equals("UUID"))
                            {
                                // The finished entry is stored by its CLAS value before the next
                                // one starts. An entry with no CLAS throws KeyNotFoundException
                                // here.
                                if ((dictionary != null) && (dictionary.Keys.Count > 0))
                                {
                                    byte[] buffer2 = (byte[])dictionary["CLAS"];
                                    int key = BigEndianBitConverter.ToInt32(buffer2, 0);
                                    this.ClassKeys[key] = dictionary;
                                }
                                dictionary = new Dictionary<string, object>();
                                dictionary["UUID"] = buffer;
                                continue;
                            }
                            // A class tag that comes before any class UUID has no entry to go into
                            // and throws NullReferenceException.
                            if (ClassKey_Tags.Contains<string>(str))
                            {
                                dictionary[str] = buffer;
                            }
                            else
                            {
                                this.Attrs[str] = buffer;
                            }
                        }
                        // The entry is stored again after every record, so the last entry is kept
                        // even though no UUID follows it. A repeated CLAS value replaces the
                        // earlier entry.
                        if ((dictionary != null) && (dictionary.Keys.Count > 0))
                        {
                            if (dictionary.ContainsKey("CLAS"))
                            {
                                byte[] buffer3 = (byte[])dictionary["CLAS"];
                                int num2 = BigEndianBitConverter.ToInt32(buffer3, 0);
                                this.ClassKeys[num2] = dictionary;
                            }
                        }
                    }
                }
            }
        }

        private byte[] PBKDF2(string passcode, byte[] salt, int iterations)
        {
            Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(passcode, salt, iterations);
            // Rfc2898DeriveBytes with these arguments uses HMAC-SHA1, and 0x20 gives a 32-byte
            // key.
            byte[] bytes = rfc.GetBytes(0x20);
            return bytes;
        }

        private byte[] PBKDF2(byte[] passcode, byte[] salt, int iterations)
        {
            Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(passcode, salt, iterations);
            byte[] bytes = rfc.GetBytes(0x20);
            return bytes;
        }

        public bool UnlockBackupKeybagWithPasscode(string password)
        {
            bool flag;
            if ((this.KeybagType != 1) && (this.KeybagType != 3))
            {
                Console.WriteLine("UnlockBackupKeybagWithPasscode: not a backup Keybag.");
                flag = false;
            }
            else
            {
                flag = this.UnlockWithPasscodeKey(this.GetPasscodekeyFromPasscode(password));
            }
            return flag;
        }

        public bool UnlockBackupKeybagWithPasscode(byte[] password)
        {
            bool flag;
            if ((this.KeybagType != 1) && (this.KeybagType != 3))
            {
                Console.WriteLine("UnlockBackupKeybagWithPasscode: not a backup Keybag.");
                flag = false;
            }
            else
            {
                byte[] key = null;
                if ((this.KeybagType == 1) || (this.KeybagType == 3))
                {
                    int num = BigEndianBitConverter.ToInt32((byte[])this.Attrs["ITER"], 0);
                    key = this.PBKDF2(password, (byte[])this.Attrs["SALT"], num);
                }
                else
                {
                    key = this.PBKDF2(password, (byte[])this.Attrs["SALT"], 1);
                }
                flag = this.UnlockWithPasscodeKey(key);
            }
            return flag;
        }

        private bool UnlockWithPasscodeKey(byte[] key)
        {
            bool flag;
            if ((this.KeybagType != 1) && (this.KeybagType != 3))
            {
                flag = false;
            }
            else
            {
                foreach (Dictionary<string, object> dictionary in this.ClassKeys.Values)
                {
                    if (dictionary.ContainsKey("WPKY"))
                    {
                        byte[] wrapped = (byte[])dictionary["WPKY"];
                        byte[] buffer2 = (byte[])dictionary["WRAP"];
                        int num = BigEndianBitConverter.ToInt32(buffer2, 0);
                        // Passcode-wrapped keys must unwrap with the derived key. The first
                        // failure aborts the whole unlock and leaves classes already processed
                        // with a KEY set.
                        if ((num & 2) > 0)
                        {
                            wrapped = this.AESUnwrap(key, (byte[])dictionary["WPKY"]);
                            if (wrapped == null)
                            {
                                return false;
                            }
                        }
                        if ((num & 1) > 0)
                        {
                            // Device-wrapped classes are skipped without a KEY when no DeviceKey
                            // is set. They stay unusable for UnwrapKeyForClass while the keybag
                            // still reports Unlocked.
                            if (this.DeviceKey == null)
                            {
                                continue;
                            }
                            wrapped = AES_CBC.AESDecryptCBC(wrapped, this.DeviceKey, AES_CBC.ZERO_IV, false);
                        }
                        // With neither flag set, the WPKY bytes are stored unchanged as the key.
                        dictionary["KEY"] = wrapped;
                    }
                }
                this.Unlocked = true;
                flag = true;
            }
            return flag;
        }

        public byte[] UnwrapCurve25519(int persistent_class, byte[] persistent_key)
        {
            byte[] buffer;
            // The expected layout is 72 bytes: a 32-byte ephemeral public key, then 40 bytes of
            // AES-wrapped key (a 32-byte key plus 8 bytes of wrap integrity data).
            if (persistent_key.Length != 0x48)
            {
                buffer = null;
            }
            else
            {
                byte[] buffer2;
                byte[] buffer3;
                byte[] buffer4;
                byte[] sharedSecret;
                byte[] buffer6 = null;
                // The class must hold both KEY and PBKY; a missing entry throws
                // KeyNotFoundException.
                byte[] privkey = (byte[])((Dictionary<string, object>)this.ClassKeys[persistent_class])["KEY"];
                byte[] pubkey = (byte[])((Dictionary<string, object>)this.ClassKeys[persistent_class])["PBKY"];
                byte[] destinationArray = new byte[0x20];
                Array.Copy(persistent_key, 0, destinationArray, 0, 0x20);
                sharedSecret = Curve25519.GetSharedSecret(privkey, destinationArray);
                SHA256 sha = new SHA256Managed();
                // The hash input is the 4-byte big-endian counter 1, the shared secret, the
                // ephemeral public key and the class public key. With 32-byte parts that is 4 + 32
                // + 32 + 32 = 100 bytes, and the 32-byte SHA-256 digest becomes the unwrap key.
                int length = 4 + sharedSecret.Length + destinationArray.Length + pubkey.Length;
                byte[] buffer7 = new byte[length];
                byte[] buffer8 = new byte[4];
                buffer8[3] = 1;
                buffer2 = buffer8;
                int destinationIndex = 0;
                Array.Copy(buffer2, 0, buffer7, 0, buffer2.Length);
                destinationIndex += buffer2.Length;
                byte[] sourceArray = sharedSecret;
                Array.Copy(sourceArray, 0, buffer7, destinationIndex, sourceArray.Length);
                destinationIndex += sharedSecret.Length;
                sourceArray = destinationArray;
                Array.Copy(sourceArray, 0, buffer7, destinationIndex, sourceArray.Length);
                destinationIndex += destinationArray.Length;
                buffer3 = pubkey;
                Array.Copy(buffer3, 0, buffer7, destinationIndex, buffer3.Length);
                destinationIndex += destinationArray.Length;
                buffer4 = sha.ComputeHash(buffer7);
                sha.Clear();
                int num2 = persistent_key.Length - 0x20;
                byte[] wrapped = new byte[num2];
                Array.Copy(persistent_key, 0x20, wrapped, 0, num2);
                buffer6 = this.AESUnwrap(buffer4, wrapped);
                buffer = buffer6;
            }
            return buffer;
        }

        public byte[] UnwrapKeyForClass(int clas, byte[] persistent_key)
        {
            byte[] buffer;
            // Returns null for unknown classes and for classes without KEY, which covers a keybag
            // that has not yet been unlocked.
            if (this.ClassKeys.ContainsKey(clas) && ((Dictionary<string, object>)this.ClassKeys[clas]).ContainsKey("KEY"))
            {
                byte[] kek = (byte[])((Dictionary<string, object>)this.ClassKeys[clas])["KEY"];
                int num = 0;
                // Without VERS the keybag is treated as version 2, so the Curve25519 path is never
                // taken.
                if (this.Attrs.ContainsKey("VERS"))
                {
                    byte[] buffer2 = (byte[])this.Attrs["VERS"];
                    num = BigEndianBitConverter.ToInt32(buffer2, 0);
                }
                else
                {
                    num = 2;
                }
                int num2 = 0;
                object obj2 = this.ClassKeys[clas];
                if (obj2 != null)
                {
                    Dictionary<string, object> dictionary = (Dictionary<string, object>)obj2;
                    if (dictionary.ContainsKey("KTYP"))
                    {
                        byte[] buffer3 = (byte[])dictionary["KTYP"];
                        num2 = BigEndianBitConverter.ToInt32(buffer3, 0);
                    }
                    else
                    {
                        num2 = 0;
                    }
                }
                else
                {
                    num2 = 0;
                }
                // Version 3 and later with KTYP 1 use the Curve25519 form. Every other case
                // accepts only a 40-byte plain AES-wrapped key.
                if ((num >= 3) && (num2 == 1))
                {
                    buffer = this.UnwrapCurve25519(clas, persistent_key);
                }
                else if (persistent_key.Length == 40)
                {
                    buffer = this.AESUnwrap(kek, persistent_key);
                }
                else
                {
                    buffer = null;
                }
            }
            else
            {
                buffer = null;
            }
            return buffer;
        }

        /// <summary>
        /// Produces only the plain AES-wrapped form, 8 bytes longer than the input. Returns null
        /// when the class key is missing or wrapping fails.
        /// </summary>
        public byte[] WrapKeyForClass(int clas, byte[] persistent_key)
        {
            byte[] buffer;
            if (this.ClassKeys.ContainsKey(clas) && ((Dictionary<string, object>)this.ClassKeys[clas]).ContainsKey("KEY"))
            {
                byte[] kek = (byte[])((Dictionary<string, object>)this.ClassKeys[clas])["KEY"];
                buffer = this.AESWrap(kek, persistent_key);
            }
            else
            {
                buffer = null;
            }
            return buffer;
        }

        public Dictionary<string, object> Attrs
        {
            get
            {
                Dictionary<string, object> dictionary = this._attrs;
                return dictionary;
            }
            set
            {
                this._attrs = value;
            }
        }

        public Dictionary<int, object> ClassKeys
        {
            get
            {
                Dictionary<int, object> dictionary = this._classKeys;
                return dictionary;
            }
            set
            {
                this._classKeys = value;
            }
        }

        public byte[] DeviceKey
        {
            get
            {
                byte[] buffer = this._deviceKey;
                return buffer;
            }
            set
            {
                this._deviceKey = value;
            }
        }

        public int KeybagType
        {
            get
            {
                int num = this._keybagType;
                return num;
            }
            set
            {
                this._keybagType = value;
            }
        }

        public bool Unlocked
        {
            get
            {
                bool flag = this._unlocked;
                return flag;
            }
            set
            {
                this._unlocked = value;
            }
        }

        public byte[] Uuid
        {
            get
            {
                byte[] buffer = this._uuid;
                return buffer;
            }
            set
            {
                this._uuid = value;
            }
        }

        public byte[] Wrap
        {
            get
            {
                byte[] buffer = this._wrap;
                return buffer;
            }
            set
            {
                this._wrap = value;
            }
        }
    }
}
