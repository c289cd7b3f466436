using Org.BouncyCastle.Math.EC.Rfc7748;

namespace LormeMex.Parsers.iCloud.Decryption
{
    /// <summary>
    /// X25519 key agreement, for the keybag's asymmetric protection classes.
    /// </summary>
    public static class Curve25519
    {
        public static byte[] GetSharedSecret(byte[] privateKey, byte[] peerPublicKey)
        {
            byte[] secret = new byte[X25519.PointSize];
            X25519.ScalarMult(privateKey, 0, peerPublicKey, 0, secret, 0);
            return secret;
        }
    }
}
