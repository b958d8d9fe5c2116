using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GallaVia.Lists
{
    /// <summary>
    /// An ordered list of items, supports duplicates.
    /// </summary>
    /// <typeparam name="T">Type of the items this list holds.</typeparam>
    public class OrderedList<T> : IEnumerable<T>
        where T : IComparable<T>
    {
        #region Instance properties and fields

        /// <summary>
        /// Gets or sets the element at a given <see cref="int"/> value.
        /// </summary>
        /// <param name="index">Index of the element</param>
        /// <returns>Element at the specific index.</returns>
        /// <exception cref="IndexOutOfRangeException">If index is outside of the range of indexes allowed by this list.</exception>
        public T this[int index] { get => list[index]; set => Replace(index, value); }

        /// <summary>
        /// Always kept in ascending CompareTo order. BinarySearch in IndexOf, Add and Contains is
        /// only correct while that holds.
        /// </summary>
        private readonly List<T> list;

        /// <summary>
        /// Does the list allow duplicate values?
        /// </summary>
        public bool AllowDuplicates { get; set; }

        /// <summary>
        /// Gets the current amount of elements this list is holding.
        /// </summary>
        public int Count { get => list.Count; }

        /// <summary>
        /// Gets or sets the maximum amount of elements this list can hold.
        /// </summary>
        public int Capacity { get => list.Capacity; set => list.Capacity = value; }

        #endregion Instance properties and fields


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderedList{T}"/> class that is empty and does not allow duplicates.
        /// </summary>
        public OrderedList() => list = new List<T>();


        /// <summary>
        /// Initializes a new instance of the <see cref="OrderedList{T}"/> class that is empty.
        /// </summary>
        /// <param name="allowDuplicates">Do duplicate items count as adding a unique item?</param>
        public OrderedList(bool allowDuplicates)
        {
            AllowDuplicates = allowDuplicates;
            list = new List<T>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderedList{T}"/> class that is empty, does not allow duplicates and has the specified initial capacity.
        /// </summary>
        /// <param name="capacity">The number of items that the new list can initially store.</param>
        public OrderedList(int capacity) => list = new List<T>(capacity);


        /// <summary>
        /// Initializes a new instance of the <see cref="OrderedList{T}"/> class that is empty and has the specified initial capacity.
        /// </summary>
        /// <param name="capacity">The number of items that the new list can initially store.</param>
        /// <param name="allowDuplicates">Do duplicate items count as adding a unique item?</param>
        public OrderedList(int capacity, bool allowDuplicates)
        {
            AllowDuplicates = allowDuplicates;
            list = new List<T>(capacity);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderedList{T}"/> class that contains elements copied from the specified collection
        /// </summary>
        /// <param name="collection">The collection whose elements are copied to the new list.</param>
        public OrderedList(IEnumerable<T> collection)
        {
            // AllowDuplicates stays false here, so repeated values in collection are dropped.
            // collection is enumerated twice.
            list = new List<T>(collection.Count());
            AddRange(collection);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderedList{T}"/> class that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied.
        /// </summary>
        /// <param name="collection">The collection whose elements are copied to the new list.</param>
        /// <param name="allowDuplicates">Do duplicate items count as adding a unique item?</param>
        public OrderedList(IEnumerable<T> collection, bool allowDuplicates)
        {
            // The flag must be set before AddRange, because Add reads it.
            AllowDuplicates = allowDuplicates;
            list = new List<T>(collection.Count());
            AddRange(collection);
        }
        #endregion Constructor



        #region Interface Required

        /// <summary>
        /// Adds an item to the list in the form of a binary tree, so it's normal for it's items to not maintain a chronological order.
        /// </summary>
        /// <param name="item">Item to add to the list.</param>
        /// <returns>The number returned is the index of the existing object; otherwise, its the bitwise complement of the index of the next element that is  larger than item or, if there is no larger element, the bitwise complement of Count.
        /// </returns>
        public int Add(T item)
        {
            // BinarySearch returns the index of a match, or the complement of the insertion point.
            // In [2,5,8], searching 6 gives ~2 = -3, and ~(-3) = 2 puts 6 between 5 and 8.
            int index = IndexOf(item);
            if (index < 0)
            {
                index = ~index; //Not the most intuitive, but if the item does not exist then it will add to the index given by binary search anyways.
                list.Insert(index, item);
                return index;
            }
            else if (AllowDuplicates)
            {
                // Inserting at a matching index puts the new item next to an equal one, so the
                // order holds.
                list.Insert(index, item);
                return index;
            }

            // A match index is 0 or more, so its complement is always negative. 5 found at index 1
            // returns -2, and a match at 0 returns -1. Callers tell success from rejection by the
            // sign alone.
            return ~index; //Number returned explained above.
        }

        /// <summary>
        ///	Adds all the items of an enumerable to the list in the form of a binary tree, so it's normal for it's items to not maintain a chronological order.
        /// </summary>
        /// <param name="collection">Collection to add to the list.</param>
        /// <returns>The first value in the tuple represents the amount of items that where successfully added, the second number is the amount of items that where unsuccessfully added.</returns>
        public (int success, int fails) AddRange(IEnumerable<T> collection)
        {
            // Counts rely only on the sign Add returns. Every rejected item is a duplicate while
            // AllowDuplicates is false.
            int success = 0, fails = 0;

            foreach (T item in collection)
                if (Add(item) < 0)
                    fails++;
                else
                    success++;


            return (success, fails);
        }


        /// <summary>
        /// Empties the list.
        /// </summary>
        public void Clear() => list.Clear();


        /// <summary>
        /// Checks if a item is present in the list or not.
        /// </summary>
        /// <param name="item">Item to check the list for.</param>
        public bool Contains(T item) => list.BinarySearch(item) >= 0;

        /// <summary>
        /// Returns the element at a specified index or a default value if the index is out of range.
        /// </summary>
        /// <param name="index">The zero-based index of the element to retrieve.</param>
        /// <returns>The element at the specified index in the list, or the default value for <typeparamref name="T"/> if the index is out of range.</returns>
        public T ElementAtOrDefault(int index) => list.ElementAtOrDefault(index);

        /// <summary>
        /// Returns an enumerator that can be used to iterate over the collection.
        /// </summary>
        public IEnumerator<T> GetEnumerator() => new OrderedListEnum<T>(this);

        /// <summary>
        /// Returns an enumerator that can be used to iterate over the collection.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => new OrderedListEnum<T>(this);

        #endregion Interface Required


        /// <summary>
        /// Returns the index of an item in the list.
        /// </summary>
        /// <param name="item">Item to search for</param>
        /// <returns>The number returned is the index of the existing object; otherwise, its the bitwise complement of the index of the next element that is  larger than item or, if there is no larger element, the bitwise complement of Count.</returns>
        public int IndexOf(T item) => list.BinarySearch(item);

        /// <summary>
        /// Returns the index of an item in the list using a custom implementation of <see cref="IComparer{T}"/>
        /// </summary>
        /// <param name="item">Item to search for</param>
        /// <returns>If a match is found, returns it's index., the number returned is the index of the existing object; otherwise, its the bitwise complement of the index of the next element that is  larger than item or, if there is no larger element, the bitwise complement of Count.</returns>
        public int IndexOf(T item, IComparer<T> comparer) => list.BinarySearch(item, comparer);

        /// <summary>
        /// Inserts an item in the list if it matches the ordering of the list.
        /// </summary>
        /// <param name="index">Index to insert the item at.</param>
        /// <param name="item">Item to insert in the list.</param>
        protected virtual void Insert(int index, T item)
        {
            // index may equal Count, which appends.
            if (index < 0 || index > list.Count)
                throw new ArgumentOutOfRangeException();

            // The item must be at least its left neighbour and at most its right neighbour, so
            // insertion cannot break the ordering.
            if ((index - 1 >= 0 && item.CompareTo(list[index - 1]) < 0) || (index < list.Count && item.CompareTo(list[index]) > 0))
                throw new ArgumentException("Item does not fit into index provided");

            // Contains is a binary search over the whole list, which is correct because the list
            // is sorted.
            if (!AllowDuplicates && Contains(item))
                throw new ArgumentException("Duplicates are not currently allowed");


            list.Insert(index, item);
        }


        /// <summary>
        /// Replaces an item in the list if the ordering of the list is still mantained.
        /// </summary>
        /// <param name="index">Index of the item to replace.</param>
        /// <param name="item">Item to replace the old item with.</param>
        protected virtual void Replace(int index, T item)
        {
            if (index < 0 || index > list.Count)
                throw new ArgumentOutOfRangeException();

            // The neighbours of index are compared, not the item being replaced, so any value
            // between them fits. The indexer setter goes through here, so direct assignment cannot
            // break ordering.
            if ((index - 1 >= 0 && item.CompareTo(list[index - 1]) < 0) || (index + 1 < list.Count && item.CompareTo(list[index + 1]) > 0))
                throw new ArgumentException("Item does not fit into index provided");

            // Checking only the neighbours is enough: in a sorted list any equal value would sit
            // next to this slot.
            if (!AllowDuplicates && ((index + 1 < list.Count && item.CompareTo(list[index + 1]) == 0) || (index - 1 >= 0 && item.CompareTo(list[index - 1]) == 0)))
                throw new ArgumentException("Duplicates are not currently allowed");


            list[index] = item;
        }

        /// <summary>
        /// Performs an insertion sort on a specific index of of the list, assuming all items before that index are already sorted.
        /// </summary>
        /// <param name="index">Index to sort.</param>
        protected virtual void SortAt(int index)
        {
            // Repairs a single misplaced element, for example after its value changed in place.
            // The direction is chosen by whichever neighbour it is out of order with.
            if (index > 0 && list[index].CompareTo(list[index - 1]) < 0)
                SortUpAt(index);
            else if (index < Count - 1 && list[index].CompareTo(list[index + 1]) > 0)
                SortDownAt(index);
        }

        /// <summary>
        /// Shift a item upwards in the list until it fits in the ordering or reachers index 0.
        /// </summary>
        /// <param name="index">Index to start from.</param>
        protected virtual void SortUpAt(int index)
        {
            // An invalid index is silently ignored here, whereas UniqueList throws.
            if (index < 0 || index >= Count)
                return;

            // The comparison is strict, so equal items never pass each other and their relative
            // order is kept.
            while (index > 0 && list[index].CompareTo(list[index - 1]) < 0)
            {
                Swap(index, index - 1);
                index--;
            }
        }

        /// <summary>
        /// Shift a item downwards in the list until it fits in the ordering or reachers the last index.
        /// </summary>
        /// <param name="index">Index to start from.</param>
        protected virtual void SortDownAt(int index)
        {
            // An invalid index is silently ignored, as in SortUpAt.
            if (index < 0 || index >= Count)
                return;

            while (index < Count - 1 && list[index].CompareTo(list[index + 1]) > 0)
            {
                Swap(index, index + 1);
                index++;
            }
        }

        /// <summary>
        /// Removes the first occurrence of an item in the list.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        public virtual bool Remove(T item)
        {
            // With duplicates, BinarySearch may land on any of the equal items, so which one is
            // removed is not fixed.
            int index = IndexOf(item);
            if (index < 0)
                return false;

            list.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Removes the item at a given index.
        /// </summary>
        /// <param name="index">Index to remove the item from.</param>
        public virtual void RemoveAt(int index) => list.RemoveAt(index);

        /// <summary>
        /// Swaps two items around.
        /// </summary>
        /// <param name="indexA">Index of the first item.</param>
        /// <param name="indexB">Index of the second item.</param>
        protected virtual void Swap(int indexA, int indexB) => (list[indexA], list[indexB]) = (list[indexB], list[indexA]);
    }
}
