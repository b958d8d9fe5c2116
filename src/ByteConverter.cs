using System;
using System.Linq;

namespace GallaVia
{
    /// <summary>
    /// Converts between text and bytes, one byte per character, so that every byte value (0-255) survives the round trip.
    /// </summary>
    public static class ByteConverter
    {
        public static byte[] GetBytes(string text) => text.Select(c => (byte)c).ToArray();

        public static string GetString(byte[] bytes) => GetString(bytes, 0, bytes.Length);
        public static string GetString(byte[] bytes, int index, int count) => new string(bytes.Skip(index).Take(count).Select(b => (char)b).ToArray());

        /// <param name="asText">Show the bytes as characters instead of hexadecimal pairs</param>
        public static string ToString(byte[] bytes, bool asText) => asText ? GetString(bytes) : BitConverter.ToString(bytes);

        /// <returns>The bytes of <paramref name="first"/> followed by those of <paramref name="second"/></returns>
        public static byte[] Merge(byte[] first, byte[] second) => first.Concat(second).ToArray();
    }
}
