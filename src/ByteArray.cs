using System;

namespace GallaVia
{
    /// <summary>
    /// Reads a byte array from its start, value after value.
    /// </summary>
    public class ByteArray
    {
        private readonly byte[] bytes;

        public int Length => bytes.Length;
        /// <summary> Position of the next byte to read </summary>
        public int Index { get; private set; }
        public bool EndReached => Index >= Length;

        public ByteArray(byte[] bytes) => this.bytes = bytes;

        public byte GetByte() => bytes[Index++];

        /// <summary> Reads the 4 bytes written by <see cref="ByteList.Append(int)"/> </summary>
        public int GetInt()
        {
            int value = BitConverter.ToInt32(bytes, Index);
            Index += sizeof(int);
            return value;
        }

        public byte[] GetByteArray(int count)
        {
            var result = new byte[count];
            Array.Copy(bytes, Index, result, 0, count);
            Index += count;
            return result;
        }
        public byte[] GetBytes(int count) => GetByteArray(count);

        public static explicit operator ByteArray(byte[] bytes) => new ByteArray(bytes);
    }
}
