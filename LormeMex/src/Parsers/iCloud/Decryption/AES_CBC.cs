/*
 * AES in CBC mode, used in two ways. A static one-shot decryptor takes the key and IV on each
 * call. The instance form fixes the key, IV and key size once in the constructor, then encrypts or
 * decrypts whole buffers through a CryptoStream with PKCS7 padding. The instance methods set Mode
 * and Padding on the shared AesManaged object each time, so they do not depend on each other's
 * settings. A private helper strips PKCS7-style padding by hand, using a byte comparison helper.
 */
using System;

using System.IO;
using System.Security.Cryptography;

namespace LormeMex.Parsers.iCloud.Decryption
{
    public class AES_CBC
    {
        /// <summary>
        /// Shared by EncryptCBC and DecryptCBC; each call sets Mode and Padding on it before it
        /// creates a transform.
        /// </summary>
        private AesManaged aes_global = new AesManaged();

        /// <summary>
        /// Sixteen zero bytes, the length of one AES block.
        /// </summary>
        public static byte[] ZERO_IV = new byte[16];

        public AES_CBC(byte[] key, byte[] iv, int keySize = 256)
        {
            // The 128-bit block size is fixed for AES, and KeySize is set before Key. The key
            // array must have a valid AES length, for example 32 bytes for the default 256 bits,
            // and the IV must be 16 bytes. FeedbackSize affects only feedback modes, not CBC.
            this.aes_global.BlockSize = 128;
            this.aes_global.KeySize = keySize;
            this.aes_global.FeedbackSize = 128;
            this.aes_global.Key = key;
            this.aes_global.IV = iv;
        }

        /// <summary>
        /// One-shot CBC decryption; without padding the data must be whole 16-byte blocks.
        /// </summary>
        public static byte[] AESDecryptCBC(byte[] data, byte[] key, byte[] iv, bool padding)
        {
            using (AesManaged aes = new AesManaged { Mode = CipherMode.CBC, Padding = padding ? PaddingMode.PKCS7 : PaddingMode.None, Key = key, IV = iv })
            using (ICryptoTransform transform = aes.CreateDecryptor())
            {
                // The whole buffer is processed in one final call, so with PKCS7 the padding is
                // already removed from the result.
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Returns true only when the lengths match and the bytes are equal at every index; it
        /// stops at the first difference.
        /// </summary>
        private static bool CompareBytes(byte[] b1, byte[] b2)
        {
            if (b1.Length != b2.Length)
            {
                return false;
            }
            if ((b1 == null) || (b2 == null))
            {
                return false;
            }
            for (int i = 0; i < b1.Length; i++)
            {
                if (b1[i] != b2[i])
                {
                    return false;
                }
            }
            return true;
        }

        public byte[] DecryptCBC(byte[] data, int length)
        {
            this.aes_global.Mode = CipherMode.CBC;
            this.aes_global.Padding = PaddingMode.PKCS7;
            // The input must be whole blocks that end in valid PKCS7 padding, or flushing the
            // final block throws.
            ICryptoTransform transform = this.aes_global.CreateDecryptor();
            using (MemoryStream stream = new MemoryStream())
            {
                // The CryptoStream is disposed before ToArray so that its final block is flushed;
                // reading inside the inner using would miss that block.
                using (CryptoStream stream2 = new CryptoStream(stream, transform, CryptoStreamMode.Write))
                {
                    stream2.Write(data, 0, data.Length);
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The output is the input rounded up to the next whole 16-byte block, and padding is
        /// always added: 20 bytes give 32, and 16 bytes also give 32.
        /// </summary>
        public byte[] EncryptCBC(byte[] data, int length)
        {
            this.aes_global.Mode = CipherMode.CBC;
            this.aes_global.Padding = PaddingMode.PKCS7;
            ICryptoTransform transform = this.aes_global.CreateEncryptor(this.aes_global.Key, this.aes_global.IV);
            using (MemoryStream stream = new MemoryStream())
            {
                using (CryptoStream stream2 = new CryptoStream(stream, transform, CryptoStreamMode.Write))
                {
                    stream2.Write(data, 0, data.Length);
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads the last byte as a pad count n. It strips n bytes only when n is below blocksize
        /// and the last n bytes all equal n; otherwise the input comes back as is. Example: with
        /// blocksize 16, data ending 03 03 03 loses three bytes, while a final byte of 16 leaves
        /// the data whole. Null or empty input comes back unchanged.
        /// </summary>
        private static byte[] RemovePadding(int blocksize, byte[] data)
        {
            byte[] buffer = null;
            if ((data != null) && (data.Length > 0))
            {
                byte num2 = data[data.Length - 1];
                int num = num2;
                byte[] sourceArray = new byte[num];
                Array.Copy(data, data.Length - num, sourceArray, 0, num);
                byte[] buffer3 = new byte[num];
                for (int i = 0; i < num; i++)
                {
                    buffer3[i] = num2;
                }
                if ((num < blocksize) && CompareBytes(sourceArray, buffer3))
                {
                    buffer = new byte[data.Length - num];
                    Array.Copy(data, buffer, buffer.Length);
                    return buffer;
                }
                return data;
            }
            return data;
        }
    }
}
