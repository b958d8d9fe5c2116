using GallaVia.Security;
using Xunit;

namespace GallaVia.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void EncryptedTextDecryptsWithThePassphrase()
        {
            string cipher = Encryption.Encrypt("Olá, café à vista", "correct horse");
            Assert.NotEqual("Olá, café à vista", cipher);
            Assert.Equal("Olá, café à vista", Encryption.Decrypt(cipher, "correct horse"));
        }

        [Fact]
        public void StoredPasswordReadsBackFromBytes()
        {
            var password = Password.Hash("a long secret");
            var stored = password.AppendBytes(new ByteList(7)).ToArray();

            var reader = (ByteArray)stored;
            Assert.Equal(7, reader.GetByte());
            var loaded = Password.FromStoredHash(reader);

            Assert.True(reader.EndReached);
            Assert.True(loaded.Matches("a long secret"));
            Assert.False(loaded.Matches("another secret"));
            Assert.Equal(password.GetSalt(), loaded.GetSalt());
        }
    }
}
