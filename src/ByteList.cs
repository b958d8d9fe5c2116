using System;
using System.Collections.Generic;

namespace GallaVia
{
    /// <summary>
    /// A growing list of bytes whose appends can be chained; <see cref="ByteArray"/> reads them back.
    /// </summary>
    public class ByteList : List<byte>
    {
        public ByteList(params byte[] bytes) : base(bytes) { }

        /// <summary> Appends the 4 bytes of <paramref name="value"/> </summary>
        public ByteList Append(int value) => Append(BitConverter.GetBytes(value));

        public ByteList Append(byte[] bytes)
        {
            AddRange(bytes);
            return this;
        }
    }
}
