/*
 * Holds one elliptic-curve Diffie-Hellman key pair. After Initialize receives the peer's public
 * key blob, it also holds the derived shared key used for AES. Encrypt writes a fresh IV followed
 * by the ciphertext, and Decrypt reads the IV back from the front before decrypting the rest.
 * Until Initialize runs, key stays null and Initialized is false.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Linq;

namespace GallaVia.Net
{
    public class NetSecurity : IDisposable
    {
        protected byte[] key;

        private readonly ECDiffieHellmanCng diffieHellman = new ECDiffieHellmanCng();

        public bool Initialized { get { return key != null; } }

        public NetSecurity() { }

        public byte[] GetPublicKeyCopy()
        {
            // The public key as a byte blob, which the peer feeds to its own Initialize.
            return diffieHellman.PublicKey.ToByteArray();
        }

        public void Initialize(byte[] targetPublicKey)
        {
            // Both sides derive the same key material from their own private key and the other
            // side's public key.
            key = diffieHellman.DeriveKeyMaterial(CngKey.Import(targetPublicKey, CngKeyBlobFormat.EccPublicBlob));
        }

        public byte[] Encrypt(byte[] data)
        {
            using (Aes aes = new AesCng() { Key = key })
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // A new AesCng comes with a random IV. Writing it first lets Decrypt recover it
                // from the first 16 bytes.
                memoryStream.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(data, 0, data.Length);
                    // Closing the CryptoStream writes the final padded block, so ToArray must come
                    // after it.
                    cryptoStream.Close();

                    return memoryStream.ToArray();
                }
            }
        }

        public byte[] Decrypt(byte[] data)
        {
            using (Aes aes = new AesCng() { Key = key })
            {
                // The IV length is the AES block size, 16 bytes, so the ciphertext starts at
                // offset 16.
                aes.IV = data.Take(aes.IV.Length).ToArray();
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(data, aes.IV.Length, data.Length - aes.IV.Length);
                        cryptoStream.Close();

                        return memoryStream.ToArray();
                    }
                }
            }
        }

        public void Dispose()
        {
            diffieHellman?.Dispose();
        }
    }
}
