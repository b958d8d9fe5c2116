/*
 * Tests edit distances between strings and a reader that splits text into words, numbers and
 * quoted strings, through both static helpers and an instance that keeps its own position.
 */
using Xunit;

namespace GallaVia.Tests
{
    public class StringTests
    {
        [Fact]
        public void Distances()
        {
            Assert.Equal(3, "karolin".HammingDistance("kathrin"));
            Assert.Equal(3, "kitten".LevenshteinDistance("sitting"));
            Assert.Equal(3, "kitten".MeasureDistance("sitting"));
            Assert.Equal(3, "".LevenshteinDistance("abc"));
            Assert.Equal(2, "ab".LevenshteinDistance(""));
            Assert.Equal(-1, "abc".HammingDistance("ab"));
            Assert.Equal(-1, "abc".HammingDistance(null));
            Assert.Equal(-1, ((string)null).LevenshteinDistance("abc"));
        }

        [Fact]
        public void ReadsWordsNumbersAndQuotedStrings()
        {
            // Spaces and commas separate values, the quotes around big box keep it as one value
            // and are dropped, a sign attached to a number stays, and a lone minus before a space
            // is skipped.
            Assert.Equal(new[] { "move", "-12.5", "big box", "to", "x2", ".5", "3" },
                StringReader.ReadAllValues("move -12.5 \"big box\" to x2, .5 - 3"));
            Assert.Equal(new[] { "a" }, StringReader.ReadAllValues("a"));
            Assert.Empty(StringReader.ReadAllValues(" ,; "));

            int index = 4;
            // Starting at the opening quote, an unclosed quote runs to the end of the text and
            // leaves index at the length, 13. Reading again from there gives an empty string.
            Assert.Equal("open end", "say \"open end".ReadNextValue(ref index));
            Assert.Equal(13, index);
            Assert.Equal("", "say \"open end".ReadNextValue(index));
        }

        [Fact]
        public void InstanceReaderMovesThroughTheString()
        {
            var reader = new StringReader("x = 42; y", 1);
            Assert.True(reader.HasNextValue());
            Assert.Equal("42", reader.ReadNextValue());
            Assert.Equal("y", reader.ReadNextValue());
            Assert.False(reader.HasNextValue());
            Assert.Equal("", reader.ReadNextValue());
        }
    }
}
