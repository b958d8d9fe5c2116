/*
 * Extension methods that measure how different two strings are, returning -1 when either is null.
 */
using System;
using System.Linq;

namespace GallaVia
{
   public static class StringDistance
    {
        /// <summary>
        /// Counts positions whose characters differ, so "abc" and "abd" give 1; strings of unequal
        /// length give -1.
        /// </summary>
        public static int HammingDistance(this string s, string t) =>
            (s != null && t != null) && (s.Length == t.Length) ?
               s.ToCharArray()
               .Zip(t.ToCharArray(), (c1, c2) => new { c1, c2 })
                    .Count(m => m.c1 != m.c2) : -1;

        public static int LevenshteinDistance(this string s, string t)
        {
            if (s == null || t == null) return -1;
            else if (s.Length == 0) return t.Length;
            else if (t.Length == 0) return s.Length;

            int n = s.Length;
            int m = t.Length;
            // d[x, y] holds the edit distance between the first x characters of s and the first y
            // of t; the first column and row are 0..n and 0..m, the cost of deleting or inserting
            // everything.
            int[,] d = new int[n + 1, m + 1];

            int i = 0;
            while (i <= n)
            {
                d[i, 0] = i++;
            }

            int j = 0;
            while (j <= m)
            {
                d[0, j] = j++;
            }

            for (int x = 1; x <= n; x++)
            {
                for (int y = 1; y <= m; y++)
                {
                    int cost = (t[y - 1] == s[x - 1]) ? 0 : 1;

                    // Takes the cheapest of deletion, insertion or substitution; "kitten" to
                    // "sitting" ends at 3.
                    d[x, y] = Math.Min(
                        Math.Min(d[x - 1, y] + 1, d[x, y - 1] + 1),
                        d[x - 1, y - 1] + cost);
                }
            }
            return d[n, m];
        }

        public static int MeasureDistance(this string s, string t) => s.LevenshteinDistance(t);
    }
}
