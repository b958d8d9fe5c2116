// Stand-in for Windows CNG's CngKey, which Mono lacks; compiled in only when not building on Windows.
// Only what Net/NetSecurity.cs calls: an elliptic-curve public key as bytes (the uncompressed point), and back.
using Org.BouncyCastle.Crypto.Parameters;

namespace System.Security.Cryptography
{
    public class CngKey
    {
        internal ECPublicKeyParameters Key { get; }

        internal CngKey(ECPublicKeyParameters key) => Key = key;

        public static CngKey Import(byte[] keyBlob, CngKeyBlobFormat format) =>
            new CngKey(new ECPublicKeyParameters(ECDiffieHellmanCng.Curve.Curve.DecodePoint(keyBlob), ECDiffieHellmanCng.Curve));

        public byte[] ToByteArray() => Key.Q.GetEncoded(false);
    }
}
