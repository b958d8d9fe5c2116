/*
 * Extension methods that sort data. InsertionSort reorders a List<T> in place. MergeSort returns a
 * new lazily merged sequence. The IComparable and IComparer overloads wrap their comparison in a
 * Comparison delegate and forward to the Comparison overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GallaVia.Lists
{
    public static class Sorting
    {
        public static void Swap<T>(this List<T> list, int a, int b)
        {
            (list[a], list[b]) = (list[b], list[a]);
        }

        public static void InsertionSort<T>(this List<T> list) where T : IComparable<T> => list.InsertionSort((a, b) => a.CompareTo(b));
        public static void InsertionSort<T>(this List<T> list, IComparer<T> comparer) => list.InsertionSort((a, b) => comparer.Compare(a, b));
        public static void InsertionSort<T>(this List<T> list, Comparison<T> comparison)
        {
            // A null list, a null comparison or fewer than two items returns with no change and no
            // exception.
            if (list == null || list.Count < 2 || comparison == null)
                return;


            for (int i = 1; i < list.Count; i++)
            {
                // Each item sinks left while its left neighbour is greater. It stops on equal
                // items, which keeps the sort stable. [3,1,2]: at i=1 it swaps to [1,3,2]; at i=2
                // it swaps to [1,2,3] and stops because 1>2 is false.
                for (int j = i; j > 0 && comparison(list[j - 1], list[j]) > 0; --j)
                    Swap(list, j, j - 1);
            }
        }


        public static IEnumerable<T> MergeSort<T>(this IEnumerable<T> enumerable) where T : IComparable<T> => enumerable.MergeSort((a, b) => a.CompareTo(b));
        public static IEnumerable<T> MergeSort<T>(this IEnumerable<T> enumerable, IComparer<T> comparer) => enumerable.MergeSort((a, b) => comparer.Compare(a, b));
        public static IEnumerable<T> MergeSort<T>(this IEnumerable<T> enumerable, Comparison<T> comparison)
        {
            if (comparison == null)
                throw new ArgumentNullException(nameof(comparison));

            if (enumerable == null)
                throw new ArgumentNullException(nameof(enumerable));

            int count = enumerable.Count();

            // Splits at count/2, so 5 items become halves of 2 and 3. Take and Skip re-enumerate
            // the source, and because Merge is an iterator, comparisons run only when the result
            // is enumerated.
            return count < 2 ? enumerable : Merge(enumerable.Take(count / 2).MergeSort(comparison),
                                                  enumerable.Skip(count / 2).MergeSort(comparison),
                                                  comparison);
        }

        internal static IEnumerable<T> Merge<T>(IEnumerable<T> a, IEnumerable<T> b, Comparison<T> comparison)
        {
            var aEnum = a.GetEnumerator();
            var bEnum = b.GetEnumerator();

            bool aCon = aEnum.MoveNext();
            bool bCon = bEnum.MoveNext();

            while (aCon | bCon)
            {
                // && binds tighter than ||: take from b when a is exhausted, or when both remain
                // and a's item is greater. Ties take a first, which keeps the merge stable.
                if (!aCon || bCon && comparison(aEnum.Current, bEnum.Current) > 0)
                {
                    yield return bEnum.Current;
                    bCon = bEnum.MoveNext();
                }
                else
                {
                    yield return aEnum.Current;
                    aCon = aEnum.MoveNext();
                }
            }
        }
    }





}
