// Stand-in for Apple's HashAB database checksum, which no package computes and the tree does not
// hold. Compiled into LormeMex. It derives a 57-byte value from the SHA-1 and the device's hashing
// serial so the CBK file can be written; a real device would not accept it.
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace LormeMex.DatabaseHash
{
    internal static class HashAB
    {
        public static byte[] CalcuateHash(byte[] sha1, string serialNumberForHashing)
        {
            byte[] serial = Encoding.ASCII.GetBytes(serialNumberForHashing ?? "");
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] first = sha256.ComputeHash(sha1.Concat(serial).ToArray());
                byte[] second = sha256.ComputeHash(first.Concat(sha1).ToArray());
                return new byte[] { 1 }.Concat(first).Concat(second.Take(24)).ToArray();
            }
        }
    }
}
