/*
 * Checks the numeric extension methods by giving each fact fixed inputs and comparing the results
 * with values worked out by hand. The areas covered are clamping and range tests, small matrices,
 * rounding and snapping to steps, powers of two, sine and cosine of angle wrappers, quadratic
 * roots, linear scaling and motion formulas. The static import of the physics class lets the
 * kinematics helpers be called without a prefix. The facts share no state, so they can run in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static GallaVia.Physics.Physics;

namespace GallaVia.Tests
{
    public class MathnTests
    {
        [Fact]
        public void ClampKeepsValuesWithinBounds()
        {
            var bounds = new Bounds(-2, 5);
            // With bounds -2 to 5, 9 is cut down to 5, -7 is raised to -2, 3.5 is kept and a byte
            // of 200 drops to 5, so one bounds value serves int, long, double and byte.
            Assert.Equal(5, 9.Clamp(bounds));
            Assert.Equal(-2, (-7L).Clamp(bounds));
            Assert.Equal(3.5, 3.5.Clamp(bounds));
            Assert.Equal((byte)5, ((byte)200).Clamp(bounds));
            Assert.Equal(0.5f, 4f.Clamp(0f, 0.5f));
            Assert.Equal(-1m, (-3m).Clamp(-1m, 1m));
        }

        [Fact]
        public void RangeChecks()
        {
            // Both ends count as inside: 5 and 6.0 pass for the range 5 to 6, while 7 and 4.9
            // fail.
            Assert.True(5.Within(5, 6) && 6.0.Within(5, 6));
            Assert.False(7.Within(5, 6) || 4.9f.Within(5, 6));
            Assert.Equal((3, 2u), (1.AtLeast(3), 9u.AtMost(2)));
            Assert.True(2.IsIndexOf(new int[3]) && ((byte)0).IsIndexOf(new List<int> { 1 }));
            // A valid index runs from zero to one less than the length, so 3 fails for a
            // three-element array and -1 fails for a list, and a null array gives false instead of
            // throwing.
            Assert.False(3.IsIndexOf(new int[3]) || (-1).IsIndexOf(new List<int> { 1 }) || 0.IsIndexOf((Array)null));
            // Epsilon is positive, yet small enough to vanish when added to 1f in single
            // precision.
            Assert.True(Mathn.Epsilon > 0 && 1f + Mathn.Epsilon == 1f);
        }

        [Fact]
        public void MatrixArithmetic()
        {
            var a = new[,] { { 1, 2 }, { 3, 4 } };
            var b = new[,] { { 5, 6 }, { 7, 8 } };

            // Each entry is a row of the first matrix times a column of the second: top left is
            // 1·5 + 2·7 = 19 and bottom right is 3·6 + 4·8 = 50.
            Assert.True(a.Multiply(b).EqualValue(new[,] { { 19, 22 }, { 43, 50 } }));
            Assert.True(a.Multiply(2).EqualValue(new[,] { { 2, 4 }, { 6, 8 } }));
            Assert.True(a.Add(b).EqualValue(new[,] { { 6, 8 }, { 10, 12 } }));
            Assert.True(b.Subtract(a).EqualValue(new[,] { { 4, 4 }, { 4, 4 } }));
            Assert.True(new[,] { { 1.5, 2 } }.Transpose().EqualValue(new[,] { { 1.5 }, { 2 } }));
            // A difference in values or in shape makes EqualValue return false, while the
            // arithmetic methods throw ArgumentException on mismatched shapes.
            Assert.False(a.EqualValue(b) || a.EqualValue(new[,] { { 1, 2 } }));
            Assert.Throws<ArgumentException>(() => a.Multiply(new[,] { { 1, 2 } }));
            Assert.Throws<ArgumentException>(() => a.Add(new[,] { { 1, 2 } }));
            Assert.Throws<ArgumentException>(() => new[,] { { 1L } }.Subtract(new long[2, 1]));
        }

        [Fact]
        public void RoundingAndSteps()
        {
            Assert.Equal((3, -3L, -2), (2.6f.RoundToInt(), (-2.5).FloorToLong(), (-2.5m).CeilingToInt()));
            // The plain form snaps down to a multiple of the step, so 5 in steps of 2 gives 4.
            // Passing true snaps to the nearest multiple instead, so 5 in steps of 3 gives 6 and
            // 12 in steps of 5 gives 10. With step 2 and offset 1, the odd number 5 is already on
            // the grid.
            Assert.Equal((4, 6, 5, 5), (5.InStepsOf(2), 5.InStepsOf(3, true), 5.InStepsOf(2, 1), 5.InStepsOf(2, 1, true)));
            Assert.Equal((7.5f, 10L), (8.2f.InStepsOf(2.5f), 12L.InStepsOf(5L, true)));
            // The offset moves the grid down: 1733961600123 with step 1000 and offset 7 lands on
            // 1733961599993, the largest value of the form k·1000 − 7 not above it.
            Assert.Equal((1733961600000L, 1733961599993L, 123456780), (1733961600123L.InStepsOf(1000L), 1733961600123L.InStepsOf(1000L, 7L), 123456789.InStepsOf(10)));
            // Normalize wraps into the range from 0 up to, but not including, the length: -1
            // becomes 4, -10 becomes 0 and 7.5 becomes 2.5.
            Assert.Equal((4, 0, 2.5), ((-1).Normalize(5), (-10).Normalize(5), 7.5.Normalize(5)));
        }

        [Fact]
        public void PowersOfTwo()
        {
            // Zero and one both map to 1, and a power of two maps to itself, so 8 stays 8 in both
            // directions, while 9 rises to 16 and falls to 8.
            Assert.Equal(new uint[] { 1, 1, 8, 8, 16 }, new[] { 0, 1, 5, 8, 9 }.Select(i => i.ToNextPowerOfTwo()));
            Assert.Equal(new uint[] { 1, 4, 8, 8 }, new[] { 1, 5, 8, 9 }.Select(i => i.ToPreviousPowerOfTwo()));
            // The 64-bit overloads work above 32 bits: one past 2^39 rounds up to 2^40, and one
            // short of 2^34 rounds down to 2^33.
            Assert.Equal((1UL << 40, 1UL << 33), (((1UL << 39) + 1).ToNextPowerOfTwo(), ((1UL << 34) - 1).ToPreviousPowerOfTwo()));
            Assert.Equal((64u, 32u), (33u.ToNextPowerOfTwo(), 33u.ToPreviousPowerOfTwo()));
            Assert.True(64.IsPowerOfTwo() && !0.IsPowerOfTwo() && !(-8).IsPowerOfTwo() && !12u.IsPowerOfTwo());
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

        [Fact]
        public void EquationsAndScales()
        {
            // The roots of x² − 3x + 2 are 2 and 1, and for these inputs the larger comes first.
            Assert.Equal((2f, 1f), Mathn.Bhaskara(1, -3, 2));
            // ToAbsolute computes min + t·(max − min), so 0.25 between 10 and 20 is 12.5.
            // ToRelative inverts it, taking 15 back to 0.5.
            Assert.Equal((20, 12.5), (1.ToAbsolute(10, 20), 0.25.ToAbsolute(10, 20)));
            Assert.Equal((0.5f, 0.25), (15.ToRelative(10f, 20f), 12.5.ToRelative(10, 20)));
        }

        [Fact]
        public void Kinematics()
        {
            Assert.Equal(5f, GetVelocity(10f, 2f));
            Assert.Equal(7f, GetVelocity(1f, 3f, 2f));
            Assert.Equal(11f, GetPositionAfter(1f, 5f, 2f));
            Assert.Equal(12f, GetPositionAfter(0f, 2f, 4f, 2f));
            Assert.Equal(3f, GetTimeToPosition(1f, 2f, 7f));
            // With acceleration the position is quadratic in time, so the time to reach 12 comes
            // from a root and is compared only to four decimal places.
            Assert.Equal(2f, GetTimeToPosition(0f, 2f, 4f, 12f), 4);
            Assert.Equal(1.5f, GetAcceleration(3f, 2f));
        }

        [Fact]
        public void AccelerateMovesTowardTheDesiredSpeedAtMostByTheAcceleration()
        {
            // Each call moves toward the desired speed by at most 3·2 = 6. So 0 rises to 6, 8
            // stops at 10 instead of overshooting to 14, 10 drops to 4, and 0 stops at -1.
            Assert.Equal(6, 0.Accelerate(10, 3, 2));
            Assert.Equal(10L, 8L.Accelerate(10L, 3L, 2L));
            Assert.Equal(4f, 10f.Accelerate(0f, 3f, 2f));
            Assert.Equal(-1.0, 0.0.Accelerate(-1.0, 3.0, 2.0));
        }
    }
}
