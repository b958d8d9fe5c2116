// Stand-in for Windows CNG's AesCng, whose constructor throws NotImplementedException under Mono; compiled in only when not building on Windows.
// Hands the cipher on to Mono's own Aes.
namespace System.Security.Cryptography
{
    public sealed class AesCng : Aes
    {
        private readonly Aes aes = Create();

        public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV) => aes.CreateEncryptor(rgbKey, rgbIV);
        public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV) => aes.CreateDecryptor(rgbKey, rgbIV);

        public override void GenerateKey()
        {
            aes.GenerateKey();
            KeyValue = aes.Key;
        }

        public override void GenerateIV()
        {
            aes.GenerateIV();
            IVValue = aes.IV;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) aes.Dispose();
            base.Dispose(disposing);
        }
    }
}
