using System;
using Xunit;

namespace GallaVia.Tests
{
    public class MathnTests
    {
        [Fact]
        public void ClampKeepsValuesWithinBounds()
        {
            var bounds = new Bounds(-2, 5);
            Assert.Equal(5, 9.Clamp(bounds));
            Assert.Equal(-2, (-7L).Clamp(bounds));
            Assert.Equal(3.5, 3.5.Clamp(bounds));
            Assert.Equal((byte)5, ((byte)200).Clamp(bounds));
            Assert.Equal(0.5f, 4f.Clamp(0f, 0.5f));
        }

        [Fact]
        public void SinAndCosOfDegreesAndRadians()
        {
            Assert.Equal(1, new Degrees(90).Sin(), 6);
            Assert.Equal(-1, new Degrees(180).Cos(), 6);
            Assert.Equal(0.5, new Degrees(30).Sin(), 6);
            Assert.Equal(Math.Sin(1), new Radians(1).Sin(), 6);
            Assert.Equal(Math.Cos(2), new Radians(2).Cos(), 6);
        }
    }
}
