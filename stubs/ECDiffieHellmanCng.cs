// Stand-in for Windows CNG's ECDiffieHellmanCng, which Mono lacks; compiled in only when not building on Windows.
// Only what Net/NetSecurity.cs calls: an elliptic-curve Diffie-Hellman key agreement on P-256, handed on to BouncyCastle.
using System;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;

namespace System.Security.Cryptography
{
    public class ECDiffieHellmanCng : IDisposable
    {
        internal static readonly ECDomainParameters Curve = new ECDomainParameters(ECNamedCurveTable.GetByName("P-256"));

        private readonly AsymmetricCipherKeyPair keyPair;

        public CngKey PublicKey => new CngKey((ECPublicKeyParameters)keyPair.Public);

        public ECDiffieHellmanCng()
        {
            var generator = new ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(Curve, new SecureRandom()));
            keyPair = generator.GenerateKeyPair();
        }

        /// <returns>The SHA-256 hash of the secret shared with the owner of <paramref name="otherPartyPublicKey"/></returns>
        public byte[] DeriveKeyMaterial(CngKey otherPartyPublicKey)
        {
            var agreement = new ECDHBasicAgreement();
            agreement.Init(keyPair.Private);
            var secret = agreement.CalculateAgreement(otherPartyPublicKey.Key);

            using (var sha256 = SHA256.Create())
                return sha256.ComputeHash(BigIntegers.AsUnsignedByteArray(agreement.GetFieldSize(), secret));
        }

        public void Dispose() { }
    }
}
