/*
 * Tests passphrase encryption of text and bytes and salted password hashing. Facts cover round
 * trips, wrong passphrases, reading hashes back from a byte stream or from their string and byte
 * forms, equality between hashes, and the length rules. The only state the facts share is the
 * static minimum length, which one fact tries to lower.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using GallaVia.Security;
using Xunit;

namespace GallaVia.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void EncryptedTextDecryptsWithThePassphrase()
        {
            // The accented characters make the round trip cover non-ASCII text.
            string cipher = Encryption.Encrypt("Olá, café à vista", "correct horse");
            Assert.NotEqual("Olá, café à vista", cipher);
            Assert.Equal("Olá, café à vista", Encryption.Decrypt(cipher, "correct horse"));
        }

        [Fact]
        public void EncryptedBytesNeedTheRightPassphrase()
        {
            // The payload holds all 256 byte values.
            var data = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            var passphrase = ByteConverter.GetBytes("passphrase");
            var cipher = Encryption.Encrypt(data, passphrase);

            Assert.Equal(data, Encryption.Decrypt(cipher, passphrase));
            // Encrypting the same data twice with the same passphrase must give different
            // ciphertexts.
            Assert.NotEqual(cipher, Encryption.Encrypt(data, passphrase));

            // A passphrase that differs only in case may throw a CryptographicException or return
            // other bytes; either way the original data must not come back.
            byte[] wrong;
            try { wrong = Encryption.Decrypt(cipher, ByteConverter.GetBytes("Passphrase")); }
            catch (CryptographicException) { wrong = null; }
            Assert.NotEqual(data, wrong);
        }

        [Fact]
        public void StoredPasswordReadsBackFromBytes()
        {
            var password = Password.Hash("a long secret");
            // A leading byte 7 forces the reader to start mid-stream. FromStoredHash then has to
            // consume exactly the hash bytes and leave the reader at its end.
            var stored = password.AppendBytes(new ByteList(7)).ToArray();

            var reader = (ByteArray)stored;
            Assert.Equal(7, reader.GetByte());
            var loaded = Password.FromStoredHash(reader);

            Assert.True(reader.EndReached);
            Assert.True(loaded.Matches("a long secret"));
            Assert.False(loaded.Matches("another secret"));
            Assert.Equal(password.GetSalt(), loaded.GetSalt());
        }

        [Fact]
        public void PasswordsMatchTheirHashes()
        {
            var password = Password.Hash("correct horse");
            var fromString = Password.FromStoredHash(password.StringHash);
            var fromBytes = Password.FromStoredHash(password.ByteHash);

            Assert.True(fromString.Matches("correct horse") && fromBytes.Matches(password));
            Assert.False(fromString.Matches("correct horsE"));
            // Hashes loaded from either stored form are equal. Hashing the same password twice
            // with fresh salts gives unequal results, while reusing a salt gives an equal one.
            Assert.True(fromString == fromBytes && fromString.Equals((object)password));
            Assert.True(password != Password.Hash("correct horse"));
            Assert.Equal(password, Password.Hash("correct horse", password.GetSalt()));
            Assert.Equal(password.GetHashCode(), fromBytes.GetHashCode());
            Assert.Equal(36, password.ByteHash.Length);
        }

        [Fact]
        public void PasswordRulesAreEnforced()
        {
            // Five characters is below the minimum of 8, so hashing fails with or without a salt.
            // Trying to lower the minimum to 5 is rejected and leaves it at 8.
            Assert.Throws<ArgumentException>(() => Password.Hash("short"));
            Assert.Throws<ArgumentException>(() => Password.Hash("short", Password.CreateSalt()));
            Assert.Throws<ArgumentNullException>(() => Password.Hash(null));
            Assert.Throws<ArgumentNullException>(() => Password.FromStoredHash((string)null));
            Assert.Throws<ArgumentOutOfRangeException>(() => Password.MinimumPasswordLength = 5);
            Assert.Equal(8, Password.MinimumPasswordLength);
        }
    }
}
