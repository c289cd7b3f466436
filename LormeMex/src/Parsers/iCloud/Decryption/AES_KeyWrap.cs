using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace LormeMex.Parsers.iCloud.Decryption
{
    /// <summary>
    /// AES key wrap (RFC 3394), as the keybag wraps its class keys.
    /// </summary>
    public static class AES_KeyWrap
    {
        /// <summary>
        /// Throws InvalidCipherTextException when the key encryption key is wrong.
        /// </summary>
        public static byte[] UnwrapKey(byte[] kek, byte[] wrapped)
        {
            AesWrapEngine engine = new AesWrapEngine();
            engine.Init(false, new KeyParameter(kek));
            return engine.Unwrap(wrapped, 0, wrapped.Length);
        }

        public static byte[] WrapKey(byte[] kek, byte[] plain)
        {
            AesWrapEngine engine = new AesWrapEngine();
            engine.Init(true, new KeyParameter(kek));
            return engine.Wrap(plain, 0, plain.Length);
        }
    }
}
