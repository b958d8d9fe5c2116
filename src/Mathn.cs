/*
 * Provides numeric helpers, most of them extension methods, for clamping, range checks, conversion
 * to integer types, snapping to steps, wrapping into a range, arithmetic on rectangular matrices
 * and rounding to powers of two. The members keep no state. A few build on others: the
 * power-of-two rounding methods call IsPowerOfTwo and AtLeast, and the integer offset InStepsOf
 * overloads call RoundToInt, FloorToInt, RoundToLong and FloorToLong. Every matrix operation
 * allocates and returns a new array and leaves its inputs unchanged. Integer arithmetic follows
 * the project's overflow-checking setting, and in the default unchecked context results that
 * exceed the type wrap around.
 */
using System;
using System.Collections;

namespace GallaVia
{
   /// <summary>
   /// Math Lib
   /// </summary>
   public static class Mathn
   {
      /// <summary>
      ///     <para>The well-known 3.14159265358979... value (Read Only).</para>
      /// </summary>
      public const float PI = (float)Math.PI;
      /// <summary>
      ///     <para>The full circle constant, two times PI (Read Only).</para>
      /// </summary>
      public const float Tau = 2 * PI;
      /// <summary>
      ///     <para>A representation of positive infinity (Read Only).</para>
      /// </summary>
      public const float Infinity = float.PositiveInfinity;
      /// <summary>
      ///     <para>A representation of negative infinity (Read Only).</para>
      /// </summary>
      public const float NegativeInfinity = float.NegativeInfinity;
      /// <summary>
      ///     <para>Degrees-to-radians conversion constant (Read Only).</para>
      /// </summary>
      public const float Deg2Rad = PI / 180;
      /// <summary>
      ///     <para>Radians-to-degrees conversion constant (Read Only).</para>
      /// </summary>
      public const float Rad2Deg = 1 / Deg2Rad;
      /// <summary>
      ///     <para>A tiny floating point value (Read Only).</para>
      /// </summary>
      public static readonly float Epsilon = float.Epsilon;

      /// <summary>
      /// Solve second order equations using Bhaskara method.
      /// https://en.wikipedia.org/wiki/Quadratic_equation
      /// </summary>
      public static (float, float) Bhaskara(float a, float b, float c) =>
         ((-b + (float)Math.Sqrt(b * b - 4 * a * c)) / (2 * a), (-b - (float)Math.Sqrt(b * b - 4 * a * c)) / (2 * a));

      #region Clamp
      // Clamps the value between 'min' and 'max'

      public static byte Clamp(this byte value, byte min, byte max) => Math.Max(Math.Min(value, max), min);
      /// <summary>
      /// Each Clamp applies the upper limit first and the lower limit second, so when min is
      /// greater than max the result is min. For example, with value 5, min 10 and max 3, Math.Min
      /// gives 3 and Math.Max then gives 10. For float and double, a NaN value or limit passes
      /// through Math.Min and Math.Max as NaN.
      /// </summary>
      public static short Clamp(this short value, short min, short max) => Math.Max(Math.Min(value, max), min);
      public static int Clamp(this int value, int min, int max) => Math.Max(Math.Min(value, max), min);
      public static long Clamp(this long value, long min, long max) => Math.Max(Math.Min(value, max), min);
      public static float Clamp(this float value, float min, float max) => Math.Max(Math.Min(value, max), min);
      public static double Clamp(this double value, double min, double max) => Math.Max(Math.Min(value, max), min);
      public static decimal Clamp(this decimal value, decimal min, decimal max) => Math.Max(Math.Min(value, max), min);

      /// <summary>
      /// These overloads take both limits from the Min and Max members of a Bounds value, in the
      /// same upper-then-lower order as the plain overloads. The byte and short results are
      /// explicitly cast back to the parameter type.
      /// </summary>
      public static byte Clamp(this byte value, Bounds bounds) => (byte)Math.Max(Math.Min(value, bounds.Max), bounds.Min);
      public static short Clamp(this short value, Bounds bounds) => (short)Math.Max(Math.Min(value, bounds.Max), bounds.Min);
      public static int Clamp(this int value, Bounds bounds) => Math.Max(Math.Min(value, bounds.Max), bounds.Min);
      public static long Clamp(this long value, Bounds bounds) => Math.Max(Math.Min(value, bounds.Max), bounds.Min);
      public static float Clamp(this float value, Bounds bounds) => Math.Max(Math.Min(value, bounds.Max), bounds.Min);
      public static double Clamp(this double value, Bounds bounds) => Math.Max(Math.Min(value, bounds.Max), bounds.Min);
      public static decimal Clamp(this decimal value, Bounds bounds) => Math.Max(Math.Min(value, bounds.Max), bounds.Min);
      #endregion

      #region AtLeast
      // Clamps the minimum value to 'min'

      public static byte AtLeast(this byte value, byte min) => Math.Max(value, min);
      /// <summary>
      /// AtLeast is a one-sided clamp that raises a value to min and leaves larger values
      /// untouched, so 3.AtLeast(5) is 5 and 7.AtLeast(5) is 7. The power-of-two methods below use
      /// the int, uint and ulong overloads to lift values below one up to one before subtracting
      /// one.
      /// </summary>
      public static short AtLeast(this short value, short min) => Math.Max(value, min);
      public static int AtLeast(this int value, int min) => Math.Max(value, min);
      public static uint AtLeast(this uint value, uint min) => Math.Max(value, min);
      public static long AtLeast(this long value, long min) => Math.Max(value, min);
      public static ulong AtLeast(this ulong value, ulong min) => Math.Max(value, min);
      public static float AtLeast(this float value, float min) => Math.Max(value, min);
      public static double AtLeast(this double value, double min) => Math.Max(value, min);
      public static decimal AtLeast(this decimal value, decimal min) => Math.Max(value, min);
      #endregion

      #region AtMost
      /// <summary>
      /// AtMost is the one-sided upper clamp: values above max come back as max, so 9.AtMost(4) is
      /// 4 and 2.AtMost(4) is 2.
      /// </summary>
      public static byte AtMost(this byte value, byte max) => Math.Min(value, max);
      public static short AtMost(this short value, short max) => Math.Min(value, max);
      public static int AtMost(this int value, int max) => Math.Min(value, max);
      public static uint AtMost(this uint value, uint max) => Math.Min(value, max);
      public static long AtMost(this long value, long max) => Math.Min(value, max);
      public static ulong AtMost(this ulong value, ulong max) => Math.Min(value, max);
      public static float AtMost(this float value, float max) => Math.Min(value, max);
      public static double AtMost(this double value, double max) => Math.Min(value, max);
      public static decimal AtMost(this decimal value, decimal max) => Math.Min(value, max);
      #endregion

      #region Within
      // Equivalent to (min <= value) && (value <= max)

      public static bool Within(this byte value, byte min, byte max) => (min <= value) && (value <= max);
      /// <summary>
      /// Both ends are inclusive, so 3.Within(3, 5) is true. When min is greater than max, no value
      /// passes. For float or double, a NaN value, min or max makes a comparison false, so the
      /// result is false.
      /// </summary>
      public static bool Within(this short value, short min, short max) => (min <= value) && (value <= max);
      public static bool Within(this int value, int min, int max) => (min <= value) && (value <= max);
      public static bool Within(this long value, long min, long max) => (min <= value) && (value <= max);
      public static bool Within(this float value, float min, float max) => (min <= value) && (value <= max);
      public static bool Within(this double value, double min, double max) => (min <= value) && (value <= max);
      public static bool Within(this decimal value, decimal min, decimal max) => (min <= value) && (value <= max);
      #endregion

      #region IsIndexOf
      // Same as value >= 0 && value < max. Great for doing range-checks to see if a certain index is valid

      public static bool IsIndexOf(this byte index, Array array) => array != null && index >= 0 && index < array.Length;
      /// <summary>
      /// The null test comes first, so a null array yields false instead of throwing. The upper
      /// limit is exclusive: for a three-element array, indexes 0 to 2 pass and 3 fails. For byte,
      /// the non-negative test always holds because byte has no negative values.
      /// </summary>
      public static bool IsIndexOf(this short index, Array array) => array != null && index >= 0 && index < array.Length;
      public static bool IsIndexOf(this int index, Array array) => array != null && index >= 0 && index < array.Length;

      /// <summary>
      /// The ICollection overloads use Count in place of Length, with the same null check and the
      /// same half-open range from 0 to Count minus 1.
      /// </summary>
      public static bool IsIndexOf(this byte index, ICollection collection) => collection != null && index >= 0 && index < collection.Count;
      public static bool IsIndexOf(this short index, ICollection collection) => collection != null && index >= 0 && index < collection.Count;
      public static bool IsIndexOf(this int index, ICollection collection) => collection != null && index >= 0 && index < collection.Count;
      #endregion

      #region Squared
      // value * value

      public static int Squared(this int value) => value * value;
      /// <summary>
      /// Squaring is plain multiplication. The int overload exceeds int.MaxValue for any magnitude
      /// above 46340, and the long overload for magnitudes above 3037000499. Float and double grow
      /// to infinity instead.
      /// </summary>
      public static long Squared(this long value) => value * value;
      public static float Squared(this float value) => value * value;
      public static double Squared(this double value) => value * value;
      #endregion

      /// <summary>
      /// Converts degrees to radians
      /// </summary>
      public static double DegreeToRadian(this double angle) => angle * Math.PI / 180.0;
      /// <summary>
      /// Converts radians to degrees
      /// </summary>
      public static double RadianToDegree(this double angle) => angle * 180.0 / Math.PI;

      #region Matrix

      // Multiply terms
      public static int[,] Multiply(this int[,] a, int[,] b)
      {
         // This is the row-by-column product: an m by n matrix times an n by p matrix gives an m
         // by p matrix, so the inner sizes must agree or an ArgumentException is thrown. For a 2
         // by 3 times a 3 by 2, the result is 2 by 2 and each cell sums three products.
         if (a.GetLength(1) != b.GetLength(0))
            throw new ArgumentException("Number of cols in a must equal number of rows in b");

         // A new array starts filled with zeros, which lets the innermost loop accumulate with +=
         // without a separate reset.
         int[,] product = new int[a.GetLength(0), b.GetLength(1)];

         // Entry i, j is the dot product of row i of a with column j of b. With a = [[1, 2], [3,
         // 4]] and b = [[5], [6]], product[0, 0] = 1*5 + 2*6 = 17 and product[1, 0] = 3*5 + 4*6 =
         // 39.
         for (int i = 0; i < product.GetLength(0); i++)
            for (int j = 0; j < product.GetLength(1); j++)
               for (int k = 0; k < a.GetLength(1); k++)
                  product[i, j] += a[i, k] * b[k, j];

         return product;
      }
      public static long[,] Multiply(this long[,] a, long[,] b)
      {
         // Same shape rule and loops as the int version; long products and sums follow the
         // project's overflow-checking setting.
         if (a.GetLength(1) != b.GetLength(0))
            throw new ArgumentException("Number of cols in a must equal number of rows in b");

         long[,] product = new long[a.GetLength(0), b.GetLength(1)];

         for (int i = 0; i < product.GetLength(0); i++)
            for (int j = 0; j < product.GetLength(1); j++)
               for (int k = 0; k < a.GetLength(1); k++)
                  product[i, j] += a[i, k] * b[k, j];

         return product;
      }
      public static float[,] Multiply(this float[,] a, float[,] b)
      {
         // Same algorithm in float. Rounding error builds up across the inner sum, so results can
         // differ slightly from the same product computed in double.
         if (a.GetLength(1) != b.GetLength(0))
            throw new ArgumentException("Number of cols in a must equal number of rows in b");

         float[,] product = new float[a.GetLength(0), b.GetLength(1)];

         for (int i = 0; i < product.GetLength(0); i++)
            for (int j = 0; j < product.GetLength(1); j++)
               for (int k = 0; k < a.GetLength(1); k++)
                  product[i, j] += a[i, k] * b[k, j];

         return product;
      }
      public static double[,] Multiply(this double[,] a, double[,] b)
      {
         // Double version with the same shape check; a 1 by 3 row vector times a 3 by 1 column
         // vector gives a 1 by 1 matrix holding their dot product.
         if (a.GetLength(1) != b.GetLength(0))
            throw new ArgumentException("Number of cols in a must equal number of rows in b");

         double[,] product = new double[a.GetLength(0), b.GetLength(1)];

         for (int i = 0; i < product.GetLength(0); i++)
            for (int j = 0; j < product.GetLength(1); j++)
               for (int k = 0; k < a.GetLength(1); k++)
                  product[i, j] += a[i, k] * b[k, j];

         return product;
      }

      // Multiply with scalar
      public static int[,] Multiply(this int[,] a, int b)
      {
         // Scaling writes each entry of a freshly allocated array of the same shape, so the input
         // matrix is left unchanged and an empty matrix gives an empty result. There is no shape
         // precondition.
         int[,] product = new int[a.GetLength(0), a.GetLength(1)];

         for (int i = 0; i < product.GetLength(0); i++)
            for (int j = 0; j < product.GetLength(1); j++)
               product[i, j] = a[i, j] * b;

         return product;
      }
      public static long[,] Multiply(this long[,] a, long b)
      {
         // The long, float and double overloads repeat this element-wise scaling; [[1, 2], [3, 4]]
         // times 3 gives [[3, 6], [9, 12]].
         long[,] product = new long[a.GetLength(0), a.GetLength(1)];

         for (int i = 0; i < product.GetLength(0); i++)
            for (int j = 0; j < product.GetLength(1); j++)
               product[i, j] = a[i, j] * b;

         return product;
      }
      public static float[,] Multiply(this float[,] a, float b)
      {
         float[,] product = new float[a.GetLength(0), a.GetLength(1)];

         for (int i = 0; i < product.GetLength(0); i++)
            for (int j = 0; j < product.GetLength(1); j++)
               product[i, j] = a[i, j] * b;

         return product;
      }
      public static double[,] Multiply(this double[,] a, double b)
      {
         double[,] product = new double[a.GetLength(0), a.GetLength(1)];

         for (int i = 0; i < product.GetLength(0); i++)
            for (int j = 0; j < product.GetLength(1); j++)
               product[i, j] = a[i, j] * b;

         return product;
      }

      // Add terms
      public static int[,] Add(this int[,] a, int[,] b)
      {
         // Addition is element-wise, so both dimensions must match exactly or an ArgumentException
         // is thrown before any allocation; [[1, 2]] plus [[10, 20]] gives [[11, 22]].
         if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
            throw new ArgumentException("Number of rows and cols of a must match that of b");

         int[,] sum = new int[a.GetLength(0), a.GetLength(1)];

         for (int i = 0; i < sum.GetLength(0); i++)
            for (int j = 0; j < sum.GetLength(1); j++)
               sum[i, j] = a[i, j] + b[i, j];

         return sum;
      }
      public static long[,] Add(this long[,] a, long[,] b)
      {
         if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
            throw new ArgumentException("Number of rows and cols of a must match that of b");

         long[,] sum = new long[a.GetLength(0), a.GetLength(1)];

         for (int i = 0; i < sum.GetLength(0); i++)
            for (int j = 0; j < sum.GetLength(1); j++)
               sum[i, j] = a[i, j] + b[i, j];

         return sum;
      }
      public static float[,] Add(this float[,] a, float[,] b)
      {
         if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
            throw new ArgumentException("Number of rows and cols of a must match that of b");

         float[,] sum = new float[a.GetLength(0), a.GetLength(1)];

         for (int i = 0; i < sum.GetLength(0); i++)
            for (int j = 0; j < sum.GetLength(1); j++)
               sum[i, j] = a[i, j] + b[i, j];

         return sum;
      }
      public static double[,] Add(this double[,] a, double[,] b)
      {
         if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
            throw new ArgumentException("Number of rows and cols of a must match that of b");

         double[,] sum = new double[a.GetLength(0), a.GetLength(1)];

         for (int i = 0; i < sum.GetLength(0); i++)
            for (int j = 0; j < sum.GetLength(1); j++)
               sum[i, j] = a[i, j] + b[i, j];

         return sum;
      }

      // Subtract terms
      public static int[,] Subtract(this int[,] a, int[,] b)
      {
         // Subtraction computes a minus b entry by entry under the same exact-shape rule as Add,
         // so operand order matters: [[5, 7]] minus [[1, 2]] gives [[4, 5]], while the reverse
         // gives [[-4, -5]].
         if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
            throw new ArgumentException("Number of rows and cols of a must match that of b");

         int[,] diff = new int[a.GetLength(0), a.GetLength(1)];

         for (int i = 0; i < diff.GetLength(0); i++)
            for (int j = 0; j < diff.GetLength(1); j++)
               diff[i, j] = a[i, j] - b[i, j];

         return diff;
      }
      public static long[,] Subtract(this long[,] a, long[,] b)
      {
         if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
            throw new ArgumentException("Number of rows and cols of a must match that of b");

         long[,] diff = new long[a.GetLength(0), a.GetLength(1)];

         for (int i = 0; i < diff.GetLength(0); i++)
            for (int j = 0; j < diff.GetLength(1); j++)
               diff[i, j] = a[i, j] - b[i, j];

         return diff;
      }
      public static float[,] Subtract(this float[,] a, float[,] b)
      {
         if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
            throw new ArgumentException("Number of rows and cols of a must match that of b");

         float[,] diff = new float[a.GetLength(0), a.GetLength(1)];

         for (int i = 0; i < diff.GetLength(0); i++)
            for (int j = 0; j < diff.GetLength(1); j++)
               diff[i, j] = a[i, j] - b[i, j];

         return diff;
      }
      public static double[,] Subtract(this double[,] a, double[,] b)
      {
         if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
            throw new ArgumentException("Number of rows and cols of a must match that of b");

         double[,] diff = new double[a.GetLength(0), a.GetLength(1)];

         for (int i = 0; i < diff.GetLength(0); i++)
            for (int j = 0; j < diff.GetLength(1); j++)
               diff[i, j] = a[i, j] - b[i, j];

         return diff;
      }

      // Transpose a matrix
      public static int[,] Transpose(this int[,] a)
      {
         // The result has the row and column counts swapped, and each a[i, j] lands at b[j, i].
         // The 2 by 3 matrix [[1, 2, 3], [4, 5, 6]] becomes the 3 by 2 matrix [[1, 4], [2, 5], [3,
         // 6]].
         int[,] b = new int[a.GetLength(1), a.GetLength(0)];

         for (int i = 0; i < a.GetLength(0); i++)
            for (int j = 0; j < a.GetLength(1); j++)
               b[j, i] = a[i, j];

         return b;
      }
      public static long[,] Transpose(this long[,] a)
      {
         long[,] b = new long[a.GetLength(1), a.GetLength(0)];

         for (int i = 0; i < a.GetLength(0); i++)
            for (int j = 0; j < a.GetLength(1); j++)
               b[j, i] = a[i, j];

         return b;
      }
      public static float[,] Transpose(this float[,] a)
      {
         float[,] b = new float[a.GetLength(1), a.GetLength(0)];

         for (int i = 0; i < a.GetLength(0); i++)
            for (int j = 0; j < a.GetLength(1); j++)
               b[j, i] = a[i, j];

         return b;
      }
      public static double[,] Transpose(this double[,] a)
      {
         double[,] b = new double[a.GetLength(1), a.GetLength(0)];

         for (int i = 0; i < a.GetLength(0); i++)
            for (int j = 0; j < a.GetLength(1); j++)
               b[j, i] = a[i, j];

         return b;
      }

      // Compare two matrix values
      public static bool EqualValue(this int[,] a, int[,] b)
      {
         // Unlike Add and Subtract, a shape difference returns false instead of throwing.
         // Otherwise entries are compared exactly and the scan stops at the first mismatch, so two
         // empty matrices of equal shape compare equal.
         if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
            return false;

         for (int i = 0; i < a.GetLength(0); i++)
            for (int j = 0; j < a.GetLength(1); j++)
               if (a[i, j] != b[i, j])
                  return false;

         return true;
      }
      public static bool EqualValue(this long[,] a, long[,] b)
      {
         if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
            return false;

         for (int i = 0; i < a.GetLength(0); i++)
            for (int j = 0; j < a.GetLength(1); j++)
               if (a[i, j] != b[i, j])
                  return false;

         return true;
      }
      public static bool EqualValue(this float[,] a, float[,] b)
      {
         // Float and double entries are compared with != and no tolerance. Any NaN entry therefore
         // makes the matrices unequal, even against itself; 0.0 and -0.0 count as equal, and
         // values that differ only by rounding error do not match.
         if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
            return false;

         for (int i = 0; i < a.GetLength(0); i++)
            for (int j = 0; j < a.GetLength(1); j++)
               if (a[i, j] != b[i, j])
                  return false;

         return true;
      }
      public static bool EqualValue(this double[,] a, double[,] b)
      {
         if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1))
            return false;

         for (int i = 0; i < a.GetLength(0); i++)
            for (int j = 0; j < a.GetLength(1); j++)
               if (a[i, j] != b[i, j])
                  return false;

         return true;
      }
      #endregion
      #region RoundToXXX
      /// <summary>
      /// Math.Round rounds halves to even by default, so 2.5 becomes 2 and 3.5 becomes 4 before the
      /// cast. For decimal input, the cast throws OverflowException when the rounded value is out
      /// of range; for float and double in an unchecked context, an out-of-range result is
      /// unspecified.
      /// </summary>
      public static int RoundToInt(this decimal d) => (int)Math.Round(d);
      public static int RoundToInt(this float f) => (int)Math.Round(f);
      public static int RoundToInt(this double d) => (int)Math.Round(d);

      public static short RoundToShort(this decimal d) => (short)Math.Round(d);
      public static short RoundToShort(this float f) => (short)Math.Round(f);
      public static short RoundToShort(this double d) => (short)Math.Round(d);

      public static long RoundToLong(this decimal d) => (long)Math.Round(d);
      public static long RoundToLong(this float f) => (long)Math.Round(f);
      public static long RoundToLong(this double d) => (long)Math.Round(d);

      /// <summary>
      /// The unsigned overloads need a rounded value of zero or more. -0.4 rounds to zero and
      /// converts cleanly, but -0.6 rounds to -1, which throws OverflowException for decimal and
      /// gives an unspecified value for float and double in an unchecked context.
      /// </summary>
      public static uint RoundToUInt(this decimal f) => (uint)Math.Round(f);
      public static uint RoundToUInt(this float f) => (uint)Math.Round(f);
      public static uint RoundToUInt(this double d) => (uint)Math.Round(d);

      public static ushort RoundToUShort(this decimal f) => (ushort)Math.Round(f);
      public static ushort RoundToUShort(this float f) => (ushort)Math.Round(f);
      public static ushort RoundToUShort(this double d) => (ushort)Math.Round(d);

      public static ulong RoundToULong(this decimal f) => (ulong)Math.Round(f);
      public static ulong RoundToULong(this float f) => (ulong)Math.Round(f);
      public static ulong RoundToULong(this double d) => (ulong)Math.Round(d);
      #endregion
      #region FloorToXXX
      /// <summary>
      /// Floor moves toward negative infinity rather than toward zero, so 2.7 gives 2 but -2.3
      /// gives -3, where a plain cast would give -2.
      /// </summary>
      public static int FloorToInt(this decimal f) => (int)Math.Floor(f);
      public static int FloorToInt(this float f) => (int)Math.Floor(f);
      public static int FloorToInt(this double d) => (int)Math.Floor(d);

      public static short FloorToShort(this decimal f) => (short)Math.Floor(f);
      public static short FloorToShort(this float f) => (short)Math.Floor(f);
      public static short FloorToShort(this double d) => (short)Math.Floor(d);

      public static long FloorToLong(this decimal f) => (long)Math.Floor(f);
      public static long FloorToLong(this float f) => (long)Math.Floor(f);
      public static long FloorToLong(this double d) => (long)Math.Floor(d);

      /// <summary>
      /// For unsigned targets, even -0.1 floors to -1, so only inputs of zero or more stay within
      /// range of the cast.
      /// </summary>
      public static uint FloorToUInt(this decimal f) => (uint)Math.Floor(f);
      public static uint FloorToUInt(this float f) => (uint)Math.Floor(f);
      public static uint FloorToUInt(this double d) => (uint)Math.Floor(d);

      public static ushort FloorToUShort(this decimal f) => (ushort)Math.Floor(f);
      public static ushort FloorToUShort(this float f) => (ushort)Math.Floor(f);
      public static ushort FloorToUShort(this double d) => (ushort)Math.Floor(d);

      public static ulong FloorToULong(this decimal f) => (ulong)Math.Floor(f);
      public static ulong FloorToULong(this float f) => (ulong)Math.Floor(f);
      public static ulong FloorToULong(this double d) => (ulong)Math.Floor(d);
      #endregion
      #region CeilingToXXX
      /// <summary>
      /// Ceiling moves toward positive infinity, so 2.1 gives 3 and -2.7 gives -2; whole numbers
      /// pass through unchanged.
      /// </summary>
      public static int CeilingToInt(this decimal f) => (int)Math.Ceiling(f);
      public static int CeilingToInt(this float f) => (int)Math.Ceiling(f);
      public static int CeilingToInt(this double d) => (int)Math.Ceiling(d);

      public static short CeilingToShort(this decimal f) => (short)Math.Ceiling(f);
      public static short CeilingToShort(this float f) => (short)Math.Ceiling(f);
      public static short CeilingToShort(this double d) => (short)Math.Ceiling(d);

      public static long CeilingToLong(this decimal f) => (long)Math.Ceiling(f);
      public static long CeilingToLong(this float f) => (long)Math.Ceiling(f);
      public static long CeilingToLong(this double d) => (long)Math.Ceiling(d);

      /// <summary>
      /// For unsigned targets, inputs above -1 ceil to zero and stay in range, so -0.5 becomes 0,
      /// while -1.5 becomes -1 and is out of range.
      /// </summary>
      public static uint CeilingToUInt(this decimal f) => (uint)Math.Ceiling(f);
      public static uint CeilingToUInt(this float f) => (uint)Math.Ceiling(f);
      public static uint CeilingToUInt(this double d) => (uint)Math.Ceiling(d);

      public static ushort CeilingToUShort(this decimal f) => (ushort)Math.Ceiling(f);
      public static ushort CeilingToUShort(this float f) => (ushort)Math.Ceiling(f);
      public static ushort CeilingToUShort(this double d) => (ushort)Math.Ceiling(d);

      public static ulong CeilingToULong(this decimal f) => (ulong)Math.Ceiling(f);
      public static ulong CeilingToULong(this float f) => (ulong)Math.Ceiling(f);
      public static ulong CeilingToULong(this double d) => (ulong)Math.Ceiling(d);
      #endregion
      #region CeilToXXX
      /// <summary>
      /// Each CeilTo method runs the same Math.Ceiling and cast as the CeilingTo method for the
      /// same types, so the two families give identical results.
      /// </summary>
      public static int CeilToInt(this decimal f) => (int)Math.Ceiling(f);
      public static int CeilToInt(this float f) => (int)Math.Ceiling(f);
      public static int CeilToInt(this double d) => (int)Math.Ceiling(d);

      public static short CeilToShort(this decimal f) => (short)Math.Ceiling(f);
      public static short CeilToShort(this float f) => (short)Math.Ceiling(f);
      public static short CeilToShort(this double d) => (short)Math.Ceiling(d);

      public static long CeilToLong(this decimal f) => (long)Math.Ceiling(f);
      public static long CeilToLong(this float f) => (long)Math.Ceiling(f);
      public static long CeilToLong(this double d) => (long)Math.Ceiling(d);

      public static uint CeilToUInt(this decimal f) => (uint)Math.Ceiling(f);
      public static uint CeilToUInt(this float f) => (uint)Math.Ceiling(f);
      public static uint CeilToUInt(this double d) => (uint)Math.Ceiling(d);

      public static ushort CeilToUShort(this decimal f) => (ushort)Math.Ceiling(f);
      public static ushort CeilToUShort(this float f) => (ushort)Math.Ceiling(f);
      public static ushort CeilToUShort(this double d) => (ushort)Math.Ceiling(d);

      public static ulong CeilToULong(this decimal f) => (ulong)Math.Ceiling(f);
      public static ulong CeilToULong(this float f) => (ulong)Math.Ceiling(f);
      public static ulong CeilToULong(this double d) => (ulong)Math.Ceiling(d);
      #endregion

      #region ToAbsolute
      // Convert relative value to absolute (i * (max - min) + min)
      // 'this' should be between 0 and 1. Otherwise the value will be out of bounds

      public static int ToAbsolute(this int i, int min, int max) => (max - min) * i + min;
      /// <summary>
      /// ToAbsolute maps a fraction i onto the range, giving min at 0 and max at 1; with min 10 and
      /// max 30, 0.25 gives 20 * 0.25 + 10 = 15. For the int and long overloads, only 0 and 1 land
      /// inside the range, and other values extrapolate, so 2 gives 50.
      /// </summary>
      public static long ToAbsolute(this long i, long min, long max) => (max - min) * i + min;
      public static float ToAbsolute(this float i, float min, float max) => (max - min) * i + min;
      public static double ToAbsolute(this double i, double min, double max) => (max - min) * i + min;
      #endregion
      #region ToRelative
      // Convert absolute value to relative ((i - min) / (max - min))
      // 'min' and 'max' are the boundaries of the range

      public static float ToRelative(this byte b, float min, float max) => (b - min) / (max - min);
      /// <summary>
      /// ToRelative inverts ToAbsolute: with min 10 and max 30, 15 gives (15 - 10) / 20 = 0.25, and
      /// values outside the range give results below 0 or above 1. Integer inputs are converted to
      /// the floating type of min before dividing. When min equals max, the floating division
      /// yields infinity or NaN rather than throwing.
      /// </summary>
      public static double ToRelative(this byte b, double min, double max) => (b - min) / (max - min);
      public static float ToRelative(this short s, float min, float max) => (s - min) / (max - min);
      public static double ToRelative(this short s, double min, double max) => (s - min) / (max - min);
      public static float ToRelative(this int i, float min, float max) => (i - min) / (max - min);
      public static double ToRelative(this int i, double min, double max) => (i - min) / (max - min);
      /// <summary>
      /// Converting a long or large int to float keeps only 24 significant bits, so very large
      /// inputs are rounded before the subtraction.
      /// </summary>
      public static float ToRelative(this long i, float min, float max) => (i - min) / (max - min);
      public static double ToRelative(this long i, double min, double max) => (i - min) / (max - min);
      public static float ToRelative(this float i, float min, float max) => (i - min) / (max - min);
      public static double ToRelative(this float i, double min, double max) => (i - min) / (max - min);
      public static double ToRelative(this double i, double min, double max) => (i - min) / (max - min);
      #endregion

      // Returns the sum of all numbers until 'i'. Useful when calculating vector path length
      /// <summary>
      /// https://en.wikipedia.org/wiki/1_%2B_2_%2B_3_%2B_4_%2B_%E2%8B%AF
      /// </summary>
      public static int SumOfNumbersUntil(this int i) => (i * (i + 1)) / 2;

      #region Approximately
      // Returns true, if the absolute value of (a - b) is less or equal to 'precision'

      public static bool Approximately(this byte a, byte b, byte precision) => Math.Abs(a - b) <= precision;
      /// <summary>
      /// The test includes the precision itself, so 5.Approximately(7, 2) is true. For byte, the
      /// operands are promoted to int, so the subtraction cannot wrap. For int and long, a
      /// difference beyond the type range wraps in an unchecked context before Math.Abs, and
      /// Math.Abs of the minimum value throws OverflowException.
      /// </summary>
      public static bool Approximately(this int a, int b, int precision) => Math.Abs(a - b) <= precision;
      public static bool Approximately(this long a, long b, long precision) => Math.Abs(a - b) <= precision;
      /// <summary>
      /// For float and double, a NaN on either side makes the comparison false. Infinities of the
      /// same sign give a NaN difference, so they never count as approximately equal.
      /// </summary>
      public static bool Approximately(this float a, float b, float precision) => Math.Abs(a - b) <= precision;
      public static bool Approximately(this double a, double b, double precision) => Math.Abs(a - b) <= precision;
      #endregion

      #region RadiusToArea
      // Converts the area of a circle to radius
      public static double AreaToRadius(this double area) => Math.Sqrt(area / Math.PI);

      // Converts the radius of a circle to area
      public static double RadiusToArea(this double radius) => radius * radius * Math.PI;
      #endregion

      #region Abs
      // Absolute value of a value

      public static short Abs(this short s) => Math.Abs(s);
      /// <summary>
      /// Math.Abs throws OverflowException for short.MinValue, int.MinValue and long.MinValue,
      /// whose positive counterparts do not fit the type; float and double only clear the sign.
      /// </summary>
      public static int Abs(this int i) => Math.Abs(i);
      public static long Abs(this long l) => Math.Abs(l);
      public static float Abs(this float f) => Math.Abs(f);
      public static double Abs(this double d) => Math.Abs(d);
      #endregion

      #region InStepsOf
      // Returns value snapped down to a multiple of step. Optionally rounded
      // Example: 5.InStepsOf(2) = 4
      // Example: 5.InStepsOf(3, true) = 6

      public static int InStepsOf(this int value, int step, bool rounded = false) =>
          rounded
          ? ((int)Math.Round(value / (double)step) * step)
          : ((int)Math.Floor(value / (double)step) * step);
      /// <summary>
      /// Without rounding, the quotient is floored, so negative values snap toward negative
      /// infinity: -5 in steps of 2 is floor(-2.5) * 2 = -6, not -4. With rounding, halves go to
      /// even, so 5 in steps of 2 gives round(2.5) * 2 = 4, while 7 gives round(3.5) * 2 = 8. The
      /// int and long overloads divide as double so the quotient is not truncated toward zero
      /// first.
      /// </summary>
      public static float InStepsOf(this float value, int step, bool rounded = false) =>
          rounded
          ? ((float)Math.Round(value / step) * step)
          : ((float)Math.Floor(value / step) * step);
      /// <summary>
      /// Fractional steps work the same way: 0.7 in steps of 0.25 floors 2.8 to 2 and gives 0.5,
      /// while rounding gives 3 and 0.75.
      /// </summary>
      public static float InStepsOf(this float value, float step, bool rounded = false) =>
          rounded
          ? ((float)Math.Round(value / step) * step)
          : ((float)Math.Floor(value / step) * step);
      /// <summary>
      /// The quotient of a long passes through a double, which has 53 bits of precision, so values
      /// beyond 2^53 in magnitude can lose low bits before the multiply.
      /// </summary>
      public static long InStepsOf(this long value, long step, bool rounded = false) =>
          rounded
          ? ((long)Math.Round(value / (double)step) * step)
          : ((long)Math.Floor(value / (double)step) * step);
      public static float InStepsOf(this float value, long step, bool rounded = false) =>
          rounded
          ? ((float)Math.Round(value / step) * step)
          : ((float)Math.Floor(value / step) * step);
      #endregion
      #region InStepsOfWithOffset
      // Same as above, but allows you to specify an offset
      // Example 1: 5.InStepsOf(2, 1) = 5
      // Example 2: 5.InStepsOf(2, 1, true) = 5

      public static int InStepsOf(this int value, int step, int offset, bool rounded = false) =>
          rounded
          ? (((value + offset) / (double)step).RoundToInt() * step - offset)
          : (((value + offset) / (double)step).FloorToInt() * step - offset);
      /// <summary>
      /// The offset shifts the grid to the multiples of step minus offset. With step 2 and offset 1
      /// the grid is ..., -1, 1, 3, 5, ..., so 4 floors to floor(5 / 2) * 2 - 1 = 3 and 5 stays 5.
      /// The int and long overloads do this through FloorToInt or RoundToInt and FloorToLong or
      /// RoundToLong on a double quotient.
      /// </summary>
      public static float InStepsOf(this float value, int step, int offset, bool rounded = false) =>
          rounded
          ? ((float)Math.Round((value + offset) / step) * step - offset)
          : ((float)Math.Floor((value + offset) / step) * step - offset);
      /// <summary>
      /// Rounded mode breaks ties half to even here too: 4 with step 2 and offset 1 gives
      /// round(2.5) * 2 - 1 = 3, while 6 gives round(3.5) * 2 - 1 = 7.
      /// </summary>
      public static float InStepsOf(this float value, float step, float offset, bool rounded = false) =>
          rounded
          ? ((float)Math.Round((value + offset) / step) * step - offset)
          : ((float)Math.Floor((value + offset) / step) * step - offset);
      /// <summary>
      /// For long, value + offset is added before the conversion to double, so a sum beyond the
      /// long range follows the project's overflow-checking setting.
      /// </summary>
      public static long InStepsOf(this long value, long step, long offset, bool rounded = false) =>
          rounded
          ? (((value + offset) / (double)step).RoundToLong() * step - offset)
          : (((value + offset) / (double)step).FloorToLong() * step - offset);
      public static float InStepsOf(this float value, long step, long offset, bool rounded = false) =>
          rounded
          ? ((float)Math.Round((value + offset) / step) * step - offset)
          : ((float)Math.Floor((value + offset) / step) * step - offset);
      #endregion

      #region Trigonometry
      #region Sin
      /// <summary>
      /// The Degrees value goes through the explicit conversion to Radians and then to float before
      /// reaching Math.Sin, which expects radians. The angle therefore arrives with float precision
      /// even though the result is double.
      /// </summary>
      public static double Sin(this Degrees angle) => Math.Sin((float)(Radians)angle);
      public static double Sin(this Radians angle) => Math.Sin((float)angle);
      #endregion
      #region Cos
      /// <summary>
      /// Cos follows the same conversion path as Sin, from Degrees to Radians to float, and passes
      /// radians to Math.Cos.
      /// </summary>
      public static double Cos(this Degrees angle) => Math.Cos((float)(Radians)angle);
      public static double Cos(this Radians angle) => Math.Cos((float)angle);
      #endregion
      #endregion

      #region Normalize
      // Normalize is basically the same as 'this % max', but works with negative numbers aswell

      public static int Normalize(this int i, int max) => i >= 0 ? i % max : (max - -i % max) % max;
      public static float Normalize(this float i, float max) => i >= 0 ? i % max : (max - -i % max) % max;
      public static double Normalize(this double i, double max) => i >= 0 ? i % max : (max - -i % max) % max;
      #endregion

      #region PowerOfTwo
      #region ToNextPowerOfTwo
      // Finds next power of two for the value

      public static uint ToNextPowerOfTwo(this int i)
      {
         // An exact power of two is returned as is, and everything else is rounded up by the bit
         // smearing below. Zero and negative inputs are lifted to 1 by AtLeast, reach v = 0 and
         // return 1.
         if (i.IsPowerOfTwo())
            return (uint)i;

         // The value is reduced by one, then each shift-or copies the highest set bit into every
         // lower bit. For input 5, v = 4 (binary 100) smears to 7 (111), and the final increment
         // carries it to 8. The shifts by 1, 2, 4, 8 and 16 cover all 32 bits.
         var v = (uint)(i.AtLeast(1) - 1);
         v |= v >> 1;
         v |= v >> 2;
         v |= v >> 4;
         v |= v >> 8;
         v |= v >> 16;
         // For int inputs above 2^30, the smear fills the 31 low bits and the increment gives
         // 2^31, which still fits in uint.
         return ++v;
      }

      /// <summary>
      /// The uint version works the same way, but inputs above 2^31 smear to uint.MaxValue and the
      /// increment wraps to 0 in an unchecked context.
      /// </summary>
      public static uint ToNextPowerOfTwo(this uint ui)
      {
         if (ui.IsPowerOfTwo())
            return ui;

         ui = ui.AtLeast(1U) - 1U;
         ui |= ui >> 1;
         ui |= ui >> 2;
         ui |= ui >> 4;
         ui |= ui >> 8;
         ui |= ui >> 16;
         return ++ui;
      }

      /// <summary>
      /// The extra shift by 32 extends the smear to all 64 bits; inputs above 2^63 likewise wrap to
      /// 0 in an unchecked context.
      /// </summary>
      public static ulong ToNextPowerOfTwo(this ulong ul)
      {
         if (ul.IsPowerOfTwo())
            return ul;

         ul = ul.AtLeast(1UL) - 1UL;
         ul |= ul >> 1;
         ul |= ul >> 2;
         ul |= ul >> 4;
         ul |= ul >> 8;
         ul |= ul >> 16;
         ul |= ul >> 32;
         return ++ul;
      }
      #endregion

      #region ToPreviousPowerOfTwo
      // Finds previous power of two for the value

      public static uint ToPreviousPowerOfTwo(this int i)
      {
         // The previous power uses the same smear, then v - (v >> 1) keeps only the highest set
         // bit. For 5, v = 4 smears to 7 and 7 - 3 = 4; for 3, v = 2 smears to 3 and 3 - 1 = 2.
         // Zero and negative inputs reach v = 0 and return 0.
         if (i.IsPowerOfTwo())
            return (uint)i;

         var v = (uint)(i.AtLeast(1) - 1);
         v |= v >> 1;
         v |= v >> 2;
         v |= v >> 4;
         v |= v >> 8;
         v |= v >> 16;
         return v - (v >> 1);
      }
      // Finds previous power of two for the value

      public static uint ToPreviousPowerOfTwo(this uint ui)
      {
         // The uint version keeps the same rule; the largest input, uint.MaxValue, becomes
         // 0xFFFFFFFE, smears to all ones and returns 2^31.
         if (ui.IsPowerOfTwo())
            return ui;

         ui = ui.AtLeast(1U) - 1U;
         ui |= ui >> 1;
         ui |= ui >> 2;
         ui |= ui >> 4;
         ui |= ui >> 8;
         ui |= ui >> 16;
         return ui - (ui >> 1);
      }
      public static ulong ToPreviousPowerOfTwo(this ulong ul)
      {
         // The 64-bit version adds the shift by 32 so that the highest bit anywhere in the ulong
         // is kept; 10 gives v = 9, smears to 15, and 15 - 7 = 8.
         if (ul.IsPowerOfTwo())
            return ul;

         ul = ul.AtLeast(1UL) - 1UL;
         ul |= ul >> 1;
         ul |= ul >> 2;
         ul |= ul >> 4;
         ul |= ul >> 8;
         ul |= ul >> 16;
         ul |= ul >> 32;
         return ul - (ul >> 1);
      }
      #endregion
      #region IsPowerOfTwo
      // To check if a number is a power of two, you'll have to find a way to check if only 1 bit is set.
      // So, you'll have to convert the number to binary and count the amount of 1's. If the count is 1, it IS a power of two

      public static bool IsPowerOfTwo(this int i) => i > 0 && (i & (i - 1)) == 0;
      /// <summary>
      /// i &amp; (i - 1) clears the lowest set bit, so the result is zero only when a single bit
      /// was set: 8 &amp; 7 is 0, while 6 &amp; 5 is 4. The int version also requires i &gt; 0,
      /// which excludes zero and every negative value. The unsigned versions need the zero test
      /// because 0 &amp; (0 - 1) is also 0.
      /// </summary>
      public static bool IsPowerOfTwo(this uint ui) => ui != 0U && (ui & (ui - 1U)) == 0U;
      public static bool IsPowerOfTwo(this ulong ul) => ul != 0UL && (ul & (ul - 1UL)) == 0UL;
      #endregion
      #endregion
   }
}
