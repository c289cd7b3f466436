using System;
using System.Text;
using System.Security.Cryptography;
 
namespace LormeMex
{
    /// <summary>
    /// Stored hashes are Base64 of the 20-byte SHA-1 digest of the UTF-8 text plus salt, followed
    /// by the salt itself. VerifyHash recovers the salt by taking every byte after the first 20, so
    /// a value of exactly 20 bytes verifies with an empty salt, i.e. the unsalted hash.
    /// </summary>
    class SerialNumberGenerator
    {

        #region Salted SHA1 routines

        /// <summary>
        /// Compute hash for the specified plain text string and a given salt.
        /// </summary>
        /// <param name="plainText">
        /// Plain text to be hashed.
        /// </param>
        /// <param name="saltBytes">
        /// Optional salt value. If not specified, the routine generates
        /// a random salt value between 4 and 8 bytes.
        /// </param>
        /// <returns>
        /// Base64-encoded hash value.
        /// </returns>
        internal static string ComputeHash(string plainText, byte[] saltBytes)
        {
            // If salt is not specified i.e. it's null, generate random salt nd assign it to the saltBytes
            if (saltBytes == null)
            {
                // Define min and max salt sizes
                int minSaltSize = 4;
                int maxSaltSize = 8;
 
                // Generate a random number for the size of the salt
                Random random = new Random();
                // The upper bound of Random.Next is exclusive, so the salt is 4 to 7 bytes. With
                // the 20-byte digest the result is 24 to 27 bytes, or 32 to 36 Base64 characters.
                // GetNonZeroBytes below means a generated salt never contains a zero byte.
                saltBytes = new byte[random.Next(minSaltSize, maxSaltSize)];
 
                // Initialize a random number generator
                RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
 
                // Fill the salt with cryptographically strong byte values
                rng.GetNonZeroBytes(saltBytes);
            }
 
            // Convert plain text into a byte array
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
 
            // Allocate array, which will hold plain text and salt
            byte[] plainTextWithSaltBytes = new byte[plainTextBytes.Length + saltBytes.Length];
 
            // Copy plain text bytes into resulting array
            for (int i = 0; i < plainTextBytes.Length; i++)
                plainTextWithSaltBytes[i] = plainTextBytes[i];
 
            // Append salt bytes to the resulting array
            for (int i = 0; i < saltBytes.Length; i++)
                plainTextWithSaltBytes[plainTextBytes.Length + i] = saltBytes[i];
 
            // Create the SHA1 hash object.
            SHA1Managed hash = new SHA1Managed();
            
            // Compute hash value of our plain text with appended salt.
            byte[] hashBytes = hash.ComputeHash(plainTextWithSaltBytes);
 
            // Create array which will hold hash and original salt bytes
            byte[] hashWithSaltBytes = new byte[hashBytes.Length +
                                                saltBytes.Length];
 
            // Copy hash bytes into resulting array
            for (int i = 0; i < hashBytes.Length; i++)
                hashWithSaltBytes[i] = hashBytes[i];

            // Append salt bytes to the result
            for (int i = 0; i < saltBytes.Length; i++)
                hashWithSaltBytes[hashBytes.Length + i] = saltBytes[i]; 
            
            // Convert result into a base64-encoded string.
            string hashValue = Convert.ToBase64String(hashWithSaltBytes);
            
            // Return the result.
            return hashValue; 
        }

        /// <summary>
        /// Compares a hash of the specified plain text value to a given hash
        /// value. Plain text is hashed with the same salt value as the original
        /// hash.
        /// </summary>
        /// <param name="plainText">
        /// Plain text to be verified against the specified hash.
        /// </param>
        /// <param name="hashValue">
        /// Base64-encoded hash value produced by ComputeHash function.
        /// </param>
        /// <returns>
        /// If computed hash mathches the specified hash the function the return
        /// value is true. Otherwise, the function returns false.
        /// </returns>
        internal static bool VerifyHash(string plainText, string hashValue)
        {
            // plain text nad hash cant be empty!
            if (plainText != "" && hashValue != "")
            {
                // Convert base64-encoded  to hash  bytes
                byte[] hashWithSaltBytes = null;

                // A null or malformed hashValue throws inside FromBase64String and ends up as
                // false. A null plainText passes the empty-string check and throws from
                // Encoding.UTF8.GetBytes in ComputeHash.
                try
                {
                    // FromBase64String tolerates whitespace, but the final comparison is an exact
                    // string match. A stored value with extra whitespace therefore decodes but
                    // never matches.
                    hashWithSaltBytes = Convert.FromBase64String(hashValue);
                }
                catch (Exception)
                {
                    return false;
                }

                // Specify the hash size
                int hashSizeInBits = 160;

                // Convert  hash size to bytes
                int hashSizeInBytes = hashSizeInBits / 8;
                
                // Make sure that the specified hash value is long enough
                // i.e. bytes >= hash size in bytes
                if (hashWithSaltBytes.Length < hashSizeInBytes)
                    return false;
                
                // Allocate array to hold original salt bytes retrieved from hash
                byte[] saltBytes = new byte[hashWithSaltBytes.Length -
                                            hashSizeInBytes];
                
                // Copy salt from the end of the hash to the new array
                for (int i = 0; i < saltBytes.Length; i++)
                    saltBytes[i] = hashWithSaltBytes[hashSizeInBytes + i];
                // Compute a new hash string
                string expectedHashString = ComputeHash(plainText, saltBytes);

                // If the computed hash matches the specified hash,
                // the plain text value must be correct.
                return (hashValue == expectedHashString); 
            }

            // Empty plain text or an empty hash value is rejected without hashing.
            return false;
        }

        #endregion

       
    }
}
