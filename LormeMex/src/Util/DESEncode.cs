using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
namespace LormeMex.Util
{
    public static class DESEncode
    {
        private static string key;

        public static string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }

        static DESEncode()
        {
            key = "DES_KEY_PLACEHOLDER";
        }

        public static string DesDecrypt(string decryptString)
        {
            string result = "";
            byte[] bytes = Encoding.UTF8.GetBytes(key.Substring(0, 8));
            byte[] rgbIV = bytes;
            byte[] array = null;
            try
            {
                array = Convert.FromBase64String(decryptString);
            }
            catch
            {
                return result;
            }
            DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoServiceProvider.CreateDecryptor(bytes, rgbIV), CryptoStreamMode.Write);
                    cryptoStream.Write(array, 0, array.Length);
                    cryptoStream.FlushFinalBlock();
                    result = Encoding.UTF8.GetString(memoryStream.ToArray());
                }
            }
            catch
            {
            }
            return result;
        }

        public static string DesEncrypt(string encryptString)
        {
            string result = "";
            byte[] bytes = Encoding.UTF8.GetBytes(key.Substring(0, 8));
            byte[] rgbIV = bytes;
            byte[] bytes2 = Encoding.UTF8.GetBytes(encryptString);
            DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider
            {
                Mode = CipherMode.CBC
            };
            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoServiceProvider.CreateEncryptor(bytes, rgbIV), CryptoStreamMode.Write);
                    cryptoStream.Write(bytes2, 0, bytes2.Length);
                    cryptoStream.FlushFinalBlock();
                    result = Convert.ToBase64String(memoryStream.ToArray());
                }
            }
            catch
            {
            }
            return result;
        }
    }
}
