using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GallaVia.Lists
{
    /// <summary>
    /// A listing of unique and ordered items.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Obsolete("This class needs revisiting to make sure it works as intended")]
    public class UniqueList<T> : IEnumerable<T>
        where T : IComparable<T>
    {
        #region Instance properties and fields
        public T this[int index]
        {
            get => list[index];
            set
            {
                // The comparisons are strict, so the new value must lie strictly between its
                // neighbours. A value equal to a neighbour is rejected. The element being replaced
                // is not compared.
                if ((index > 0 && value.CompareTo(list[index - 1]) <= 0) || (index < Count - 1 && value.CompareTo(list[index + 1]) >= 0))
                    throw new ArgumentException("Item does not fit into index provided");

                list[index] = value;
            }
        }
        /// <summary>
        /// Gets the number of items this list currently has.
        /// </summary>
        public int Count { get => list.Count; }
        /// <summary>
        /// Only presizes the inner list. It does not limit how many items the list holds.
        /// </summary>
        public int Capacity { get => list.Capacity; set => list.Capacity = value; }

        private List<T> list;

        #endregion Instance properties and fields


        #region Constructor

        public UniqueList() => list = new List<T>();
        public UniqueList(int capacity) => list = new List<T>(capacity);
        public UniqueList(IEnumerable<T> collection)
        {
            // collection is enumerated for Count and again while adding. A duplicate in it makes
            // the constructor throw.
            list = new List<T>(collection.Count());
            AddRange(collection);
        }

        #endregion Constructor

        /// <summary>
        /// Check if an index is valid or not.
        /// </summary>
        /// <param name="index">Index to check</param>
        /// <returns>True if index is valid, false otherwise.</returns> 
        public bool IsValid(int index) => index >= 0 && index < Count;




        #region Interface Required
        /// <summary>
        /// Adds an item to the current list. List wil maintain it's ordering supplied by the <see cref="IComparable{T}.CompareTo(T)"/> method.
        /// </summary>
        /// <param name="item">Item to add to the list.</param>
        public void Add(T item)
        {
            // A negative result is the complement of the insertion point, so ~index keeps the list
            // sorted. A match means a duplicate, which throws.
            int index = IndexOf(item);
            
            if (index < 0)
                list.Insert(~index, item);
            else
                throw new ArgumentException("Item already exists on the list and duplicates are currently not allowed.");
        }

        /// <summary>
        /// Adds all the elements of an enumerable to the current list. List wil maintain it's ordering supplied by the <see cref="IComparable{T}.CompareTo(T)"/> method.
        /// </summary>
        /// <param name="collection">Collection to add to the list.</param>
        public void AddRange(IEnumerable<T> collection)
        {
            // ElementAt on a sequence that is not a list re-enumerates from the start for each
            // index, so this can be quadratic. If a duplicate throws partway, the items before it
            // remain added.
            for (int count = collection.Count(), i = 0; i < count; i++) Add(collection.ElementAt(i));
        }

        public void Clear() => list.Clear();

        /// <summary>
        /// Checks if a item is present in the list.
        /// </summary>
        /// <param name="item">Item to check the list for.</param>
        /// <returns>True if list contains item, false otherwise.</returns>
        public bool Contains(T item) => list.BinarySearch(item) >= 0;

        /// <summary>
        /// Throws ArgumentOutOfRangeException for an invalid index.
        /// </summary>
        public T ElementAt(int index) => list.ElementAt(index);
        /// <summary>
        /// Returns default(T) for an invalid index.
        /// </summary>
        public T ElementAtOrDefault(int index) => list.ElementAtOrDefault(index);

        public IEnumerator<T> GetEnumerator() => new UniqueListEnum<T>(this);
        IEnumerator IEnumerable.GetEnumerator() => new UniqueListEnum<T>(this);
        #endregion Interface Required



        /// <summary>
        /// Returns the index of a item in the list.
        /// </summary>
        /// <param name="item">Item to search for</param>
        /// <returns>
        /// If a match is found, returns it's index.
        /// If a match is not found, returns a negative number that is the bitwise complement of the index the item should be inserted at.
        /// </returns> 
        public int IndexOf(T item) => list.BinarySearch(item);
        /// <summary>
        /// comparer must order items the same way as CompareTo, or the search result does not match
        /// the list's order.
        /// </summary>
        public int IndexOf(T item, IComparer<T> comparer) => list.BinarySearch(item, comparer);

        /// <summary>
        /// Inserts an item in the specified index if it matches the ordering of the list.
        /// </summary>
        /// <param name="index">Index to insert the item at/</param>
        /// <param name="item">Item to insert in the list.</param>
        public void Insert(int index, T item)
        {
            int leftIndex = index - 1;
            int rightIndex = index;


            if (index < 0 || index > list.Count)
                throw new ArgumentOutOfRangeException();

            // The neighbour checks are not strict. Equal values pass here and are rejected by the
            // Contains check below.
            if ((leftIndex >= 0 && item.CompareTo(list[leftIndex]) < 0) || (rightIndex < list.Count && item.CompareTo(list[rightIndex]) > 0))
                throw new ArgumentException("Item does not fit into index provided");

            if (Contains(item))
                throw new ArgumentException("Duplicates are not allowed");


            list.Insert(index, item);
        }

        /// <summary>
        /// Inserts all the items of an enumerable to the specified index if they match the ordering of the list.
        /// </summary>
        /// <param name="index">Index to insert the items at.</param>
        /// <param name="collection">Items to insert on the list.</param>
        public void InsertRange(int index, IEnumerable<T> collection)
        {
            // collection is first built into a UniqueList, so its items are sorted and a duplicate
            // inside it throws before anything is inserted. They then go into consecutive slots,
            // each of which must fit. In [1,9], InsertRange(1, {5,3}) inserts 3 at 1 and 5 at 2,
            // giving [1,3,5,9].
            foreach (T item in new UniqueList<T>(collection)) Insert(index++, item);
        }

        /// <summary>
        /// Performs an insertion sort on a specific index assuming all the items before the index are sorted.
        /// </summary>
        /// <param name="index">Index to sort.</param>
        public void SortAt(int index)
        {
            // Moves one misplaced element toward whichever neighbour it is out of order with.
            if (index > 0 && list[index].CompareTo(list[index - 1]) < 0)
                SortUpAt(index);
            else if (index < Count - 1 && list[index].CompareTo(list[index + 1]) > 0)
                SortDownAt(index);
        }

        /// <summary>
        /// Shift a item upwards in the list until it fits in the ordering or reachers index 0.
        /// </summary>
        /// <param name="index">Index to start from</param>
        /// <exception cref="ArgumentOutOfRangeException">Throws if number provided is not a valid index in the list.</exception>
        public void SortUpAt(int index)
        {
            // An invalid index throws here, whereas OrderedList ignores it.
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException();

            while (index > 0 && list[index].CompareTo(list[index - 1]) < 0)
            {
                Swap(index, index - 1);
                index--;
            }
        }

        /// <summary>
        /// Shift a item downwards in the list until it fits in the ordering or reachers the last index.
        /// </summary>
        /// <param name="index">Index to start from</param>
        /// <exception cref="ArgumentOutOfRangeException">Throws if number provided is not a valid index in the list.</exception>
        public void SortDownAt(int index)
        {
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException();

            while (index < Count - 1 && list[index].CompareTo(list[index + 1]) > 0)
            {
                Swap(index, index + 1);
                index++;
            }
        }

        /// <summary>
        /// Removes the given item from the list.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        public void Remove(T item)
        {
            // A missing item throws, whereas OrderedList.Remove returns false.
            int index = IndexOf(item);

            if (index < 0)
                throw new ArgumentException("Could not find item in the list");

            list.RemoveAt(index);
        }

        /// <summary>
        /// Removes the given item at a given index.
        /// </summary>
        /// <param name="index">Index to remove the item from.</param>
        public void RemoveAt(int index) => list.RemoveAt(index);

        /// <summary>
        /// Swaps two items of the list around.
        /// </summary>
        /// <param name="indexA">Index of the first item.</param>
        /// <param name="indexB">Index of the second item.</param>
        private void Swap(int indexA, int indexB)
        {
            T temp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = temp;
        }

    }
}
