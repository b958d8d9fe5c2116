/*
 * Password-based symmetric encryption. Each Encrypt derives a 256-bit key from the password with
 * PBKDF2 (Rfc2898DeriveBytes) over a fresh random salt, then encrypts with Rijndael in CBC mode
 * with PKCS7 padding under a fresh random IV. It returns salt, then IV, then ciphertext. Decrypt
 * splits that same layout, derives the key again from the stored salt and reverses the cipher. The
 * string overloads convert text and results through ByteConverter.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace GallaVia.Security
{
    public static class Encryption
    {
        /// <summary>
        /// One value sets the key size, the Rijndael block size, and the salt and IV lengths: 256/8
        /// = 32 bytes each. A 256-bit block is Rijndael-specific; AES fixes the block at 128 bits.
        /// </summary>
        private const int Keysize = 256;
        private const int DerivationIterations = 1000;

        public static string Encrypt(string plainText, string passPhrase)
        {
            return ByteConverter.GetString(Encrypt(
                ByteConverter.GetBytes(plainText),
                ByteConverter.GetBytes(passPhrase)));
        }

        public static byte[] Encrypt(byte[] data, byte[] password)
        {
            // Salt and IV
            var saltBytes = GenerateRandomEntropy();
            // Salt and IV come from separate random draws, so encrypting the same data twice gives
            // different output.
            var ivBytes = GenerateRandomEntropy();
            using (var deriveBytes = new Rfc2898DeriveBytes(password, saltBytes, DerivationIterations))
            {
                var keyBytes = deriveBytes.GetBytes(Keysize / 8);
                using (var symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.BlockSize = Keysize;
                    symmetricKey.Mode = CipherMode.CBC;
                    symmetricKey.Padding = PaddingMode.PKCS7;
                    using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, ivBytes))
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(data, 0, data.Length);
                                // FlushFinalBlock writes the padded last block before memoryStream
                                // is read. For example, a 10-byte input pads to one 32-byte block,
                                // and the output is 32 + 32 + 32 = 96 bytes.
                                cryptoStream.FlushFinalBlock();
                                var cipherTextBytes = saltBytes;
                                cipherTextBytes = cipherTextBytes.Concat(ivBytes).ToArray();
                                cipherTextBytes = cipherTextBytes.Concat(memoryStream.ToArray()).ToArray();
                                memoryStream.Close();
                                cryptoStream.Close();
                                return cipherTextBytes;
                            }
                        }
                    }
                }
            }
        }
        
        public static string Decrypt(string cipherText, string passPhrase)
        {
            return ByteConverter.GetString(Decrypt(
                ByteConverter.GetBytes(cipherText),
                ByteConverter.GetBytes(passPhrase)));
        }

        public static byte[] Decrypt(byte[] data, byte[] password)
        {
            // Layout offsets: salt at bytes 0-31, IV at 32-63 and ciphertext from 64 to the end,
            // matching the order Encrypt writes.
            var saltBytes = data.Take(Keysize / 8).ToArray();
            var ivBytes = data.Skip(Keysize / 8).Take(Keysize / 8).ToArray();
            var cipherTextBytes = data.Skip(Keysize / 8 * 2)
                .Take(data.Length - Keysize / 8 * 2).ToArray();
            byte[] keyBytes;
            using (var deriveBytes = new Rfc2898DeriveBytes(password, saltBytes, DerivationIterations))
            {
                keyBytes = deriveBytes.GetBytes(Keysize / 8);
            }

            using (var symmetricKey = new RijndaelManaged())
            {
                symmetricKey.BlockSize = Keysize;
                symmetricKey.Mode = CipherMode.CBC;
                symmetricKey.Padding = PaddingMode.PKCS7;
                using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, ivBytes))
                {
                    using (var memoryStream = new MemoryStream(cipherTextBytes))
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            // Padding makes the plaintext no longer than the ciphertext, so a
                            // buffer of the ciphertext's length is enough. The result is trimmed
                            // to the count the read reported.
                            var plainTextBytes = new byte[cipherTextBytes.Length];
                            var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                            memoryStream.Close();
                            cryptoStream.Close();
                            return plainTextBytes.Take(decryptedByteCount).ToArray();
                        }
                    }
                }
            }
        }

        private static byte[] GenerateRandomEntropy()
        {
            // Sized to Keysize/8 = 32 bytes, so one helper serves both salt and IV.
            var randomBytes = new byte[Keysize / 8];
            using (var rngCsp = new RNGCryptoServiceProvider())
            {
                rngCsp.GetBytes(randomBytes);
            }

            return randomBytes;
        }
    }
}
