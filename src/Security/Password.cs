using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace GallaVia.Security
{
    /// <summary>
    /// Stored form is a 16-byte salt followed by a 20-byte PBKDF2 hash, 36 bytes in all; equality
    /// and matching compare only the hash part.
    /// </summary>
    public class Password : IEquatable<Password>, IByteListAppendable
    {
        // def. pw length
        private static int minimumPasswordLength = 8;
        // def. salt
        private const int saltSize = 16;
        // def. hash
        private const int hashSize = 20;
        // salt & hash (when known)
        private byte[] salt;
        private byte[] hash;
        
        /// <summary> Full Password Hash</summary>
        public byte[] ByteHash { get; protected set; }

        /// <summary> Full Password Hash as Base64 String</summary>
        public string StringHash {
            // Setting this does not re-split salt and hash; FromStoredHash does that right after
            // setting it.
            get { return Convert.ToBase64String(ByteHash); }
            set { ByteHash = Convert.FromBase64String(value); }
        }
        
        /// <summary> The Minimal Length allowed for Passwords</summary>
        public static int MinimumPasswordLength
        {
            get { return minimumPasswordLength; }
            set {
                if (value < 6)
                    throw new System.ArgumentOutOfRangeException
                    (nameof(value), "Passwords with Length less than 6 are not allowed for your own security.");
                else
                    minimumPasswordLength = value;
            }
        }

        // Private constructor to prevent the default constructor from being used
        private Password() { }
    
        /// <param name="storedStringHash"> Full Password (salt + hash) as Base64 String </param>
        public static Password FromStoredHash(string storedStringHash)
        {
            if (storedStringHash == null)
                throw new System.ArgumentNullException("storedStringHash");

            var p = new Password { StringHash = storedStringHash };
            // ByteHash is a byte[], so the private byte[] overloads are the ones called. The first
            // 16 bytes become the salt and the rest the hash, with no length check.
            p.salt = GetSalt(p.ByteHash); // get the salt
            p.hash = GetHash(p.ByteHash); // get the hash value
            return p;
        }
        /// <param name="storedByteHash"> Full Password (salt + hash) as Byte Array </param>
        public static Password FromStoredHash(byte[] storedByteHash)
        {
            if (storedByteHash == null) throw new System.ArgumentNullException("storedByteHash");
            
            var p = new Password { ByteHash = storedByteHash };
            p.salt = GetSalt(p.ByteHash); // get the salt
            p.hash = GetHash(p.ByteHash); // get the hash value
            return p;
        }
        /// <param name="ba"> Full Password (salt + hash) as Byte Array </param>
        public static Password FromStoredHash(ByteArray ba)
        {
            // Reads exactly 36 bytes from ba's current position.
            return FromStoredHash(ba.GetBytes(saltSize + hashSize));
        }

        /// <summary> Hash a Password with a random salt (16-Bytes) </summary>
        /// <param name="password"> Password to be Hashed </param>
        public static Password Hash(string password)
        {
            if (password == null) throw new ArgumentNullException("password");

            if (password.Length < MinimumPasswordLength)
                throw new ArgumentException(string.Format("Password Length must be at least {0}", MinimumPasswordLength), "password");

            // Create a 16-Bytes Random Salt
            var salt = CreateSalt();
            // The same password and salt always give the same hash, which is why Matches
            // recomputes it with the stored salt.
            var hash = GetHash(password, salt);
            // Create the Password Class and return it
            return new Password() { salt = salt, hash = hash, ByteHash = ByteConverter.Merge(salt, hash) };
        }
        /// <summary> Hash a Password with a given salt </summary>
        /// <param name="salt"> Salt (16-Bytes) </param>
        /// <param name="password"> Password to be Hashed </param>
        public static Password Hash(string password, byte[] salt)
        {
            if (password == null) throw new ArgumentNullException("password");

            if (password.Length < MinimumPasswordLength)
                throw new ArgumentException(string.Format("Password Length must be at least {0}", MinimumPasswordLength), "password");

            // Use the Salt and return a the Password Class
            var hash = GetHash(password, salt);
            return new Password() { salt = salt, hash = hash, ByteHash = ByteConverter.Merge(salt, hash) };
        }
        /// <returns> Whether the <paramref name="password"/> matches this Password </returns>
        public bool Matches(string password)
        {
            // The minimum length is not enforced here, so a shorter password simply fails to
            // match.
            return hash.SequenceEqual(GetHash(password, salt)); // hash
        }
        /// <returns> Whether the <paramref name="password"/> matches this Password </returns>
        public bool Matches(Password password)
        {
            // Only hash bytes are compared, so two Passwords made from the same password with
            // different salts are not equal.
            return password != null && hash.SequenceEqual(password.hash);
        }

        public static byte[] CreateSalt()
        {
            // Generate a Salt
            byte[] salt = new byte[saltSize];
            using (var random = new RNGCryptoServiceProvider())
                // 16 Bytes
                random.GetBytes(salt);
            return salt;
        }
        /// <summary>
        /// Reads 16 bytes from ba's current position.
        /// </summary>
        public static byte[] GetSalt(ByteArray ba)
        {
            return ba.GetByteArray(saltSize);
        }
        
        /// <summary> Obtain an 20-Byte hash from a password and salt
        /// <para> Uses <seealso cref="Rfc2898DeriveBytes"/> with 1000 iterations </para>
        /// </summary>
        private static byte[] GetHash(string password, byte[] salt)
        {
            // The iteration count and hashSize must stay the same for hashing and matching, or
            // stored hashes stop matching.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, 1000))
                // 20 Bytes
                return pbkdf2.GetBytes(hashSize);
        }

        /// <summary> 16-Bytes (128-Bits) </summary>
        public byte[] GetSalt() { return salt; }

        /// <summary> 16-Bytes (128-Bits) </summary>
        private static byte[] GetSalt(byte[] fullHash)
        {
            // Return the first 16 Bytes
            return fullHash.Take(saltSize).ToArray();
        }
        /// <summary> 20-Bytes (160-Bits) </summary>
        private static byte[] GetHash(byte[] fullHash)
        {
            // Return the last 20 Bytes
            return fullHash.Skip(saltSize).ToArray();
        }

        public override bool Equals(object obj) { return Equals(obj as Password); }
        public bool Equals(Password other)
        {
            return other != null && hash.SequenceEqual(other.hash);
        }
        public override int GetHashCode()
        {
            // Arithmetic wraps on overflow in the default unchecked context; equal hash bytes give
            // equal codes, consistent with Equals.
            int hashCode = -630358487;
            for (int i = 0; i < hash.Length; i++)
                hashCode = hashCode * -1521134295 + hash[i];
            return hashCode;
        }

        public ByteList AppendBytes(ByteList bl)
        {
            return bl.Append(ByteHash);
        }

        public static bool operator ==(Password left, Password right)
        {
            // EqualityComparer handles nulls before calling Equals: two nulls are equal, and null
            // versus non-null is unequal.
            return EqualityComparer<Password>.Default.Equals(left, right);
        }
        public static bool operator !=(Password left, Password right)
        {
            return !(left == right);
        }
    }
}
