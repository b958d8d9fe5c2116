using System;
using System.Collections.Generic;
using System.Linq;

namespace GallaVia.Lists
{
    /// <summary>
    /// A list with a restricted size, will remove the first items added when limit is reached.
    /// </summary>
    /// <typeparam name="T">Type the list holds.</typeparam>
    [Obsolete("Use CircularList instead", false)]
    public class LimitedList<T>
    {
        /// <summary>
        /// Internal list to hold items.
        /// </summary>
        private readonly List<T> list;

        /// <summary>
        /// Gets or sets the item at a given <see cref="int"/> value.
        /// </summary>
        /// <param name="index">Index of the item.</param>
        /// <returns>Item at given index</returns>
        /// <exception cref="IndexOutOfRangeException">If index is out of range of the list.</exception>
        public T this[int index] { get { if (IsValid(index)) return list[index]; else throw new IndexOutOfRangeException(); } set { if (IsValid(index)) list[index] = value; else throw new IndexOutOfRangeException(); } }
        /// <summary>
        /// Gets the amount of elements in the list.
        /// </summary>
        public int Count { get => list.Count; }
        /// <summary>
        /// Gets or sets the number of elements that the internal list can hold without resizing.
        /// </summary>
        public int Capacity { get => list.Capacity; set { list.Capacity = value; } }


        /// <summary>
        /// Initializes a new instance of the <see cref="LimitedList{T}"/> class that is empty and has the specified initial capacity.
        /// </summary>
        /// <param name="capacity">The number of elements that the new list can initially store.</param>
        public LimitedList(int capacity) => list = new List<T>(capacity);

        /// <summary>
        /// Initializes a new instance of the <see cref="LimitedList{T}"/> class that contains elements copied from the specified collection.
        /// </summary>
        /// <param name="collection">The collection whose elements are copied to the new list.</param>
        public LimitedList(IEnumerable<T> collection) => list = new List<T>(collection);


        /// <summary>
        /// Determines if an index is valid for the internal list or not.
        /// </summary>
        /// <param name="index">Index to check.</param>
        /// <returns>A <see cref="bool"/>ean value of true if the index is valid, false otherwise.</returns>
        public bool IsValid(int index) => index >= 0 && index < Count;

        /// <summary>
        /// Adds an object to the end of a <see cref="LimitedList{T}"/>, removing the first item added if the capacity is full.
        /// </summary>
        /// <param name="item">Item to add to the list.</param>
        public void Add(T item)
        {
            // With zero capacity the item is dropped. Without this check List.Add would grow the
            // backing list and the limit would be lost.
            if (Capacity == 0) return;
            // The limit is the inner List's own capacity. Dropping the oldest item first keeps
            // Count below Capacity, so List.Add never grows it.
            if (list.Count == Capacity)
                list.RemoveAt(0);

            list.Add(item);
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the <see cref="LimitedList{T}"/>, automatically removing the first elements if there isn't enough free capacity.
        /// </summary>
        /// <param name="collection">The collection whose elements should be added to the end of the <see cref="List{T}"/>. The collection itself cannot be null, but it can contain elements that are null, if type T is a reference type.</param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/>is null.</exception>
        public void AddRange(IEnumerable<T> collection)
        {
            // collection is enumerated several times, so it must yield the same sequence each
            // time. Capacity 5, Count 4, adding 7 items: 4 + 7 > 5, so min(4, 6) = 4 old items are
            // removed.
            if (Count + collection.Count() > Capacity)
                list.RemoveRange(0, Math.Min(Count, Count + collection.Count() - Capacity));

            // Skip with a count of zero or less skips nothing. Otherwise only the last Capacity
            // items are kept: 7 items into capacity 5 skips 2.
            list.AddRange(collection.Skip(collection.Count() - Capacity));
        }


        /// <summary>
        /// Searches a section of the list for a given element using the default comparer and returns the zero-based index of the element.
        /// </summary>
        /// <param name="item">The object to locate.</param>
        /// <returns>
        /// The zero-based index of item in the sorted <see cref="List{T}"/>, if item is found;
        /// otherwise, a negative number that is the bitwise complement of the index of the next element that is
        /// larger than item or, if there is no larger element, the bitwise complement of <see cref="Count"/>.
        /// </returns>
        public int BinarySearch(T item) => list.BinarySearch(item);

        /// <summary>
        /// Searches a section of the list for a given element using the specified comparer and returns the zero-based index of the element.
        /// </summary>
        /// <param name="item">The object to locate.</param>
        /// <param name="comparer">The <see cref="IComparer{T}"/> implementation to use when comparing elements, or null to use the default comparer<see cref="Comparer{T}.Default"/>.</param>
        /// <returns>
        /// The zero-based index of item in the sorted <see cref="List{T}"/>, if item is found;
        /// otherwise, a negative number that is the bitwise complement of the index of the next element that is
        /// larger than item or, if there is no larger element, the bitwise complement of <see cref="Count"/>.
        /// </returns>
        public int BinarySearch(T item, IComparer<T> comparer) => list.BinarySearch(item, comparer);

        /// <summary>
        /// Clears the list.
        /// </summary>
        public void Clear() => list.Clear();

        /// <summary>
        /// Determines whether an element is in the list.
        /// </summary>
        /// <param name="item">The object to locate in the list. The value can be null for reference types.</param>
        /// <returns>
        /// true if item is found in the <see cref="List{T}"/>; otherwise, false.
        /// </returns>
        public bool Contains(T item) => list.Contains(item);

        /// <summary>
        /// Returns the element at a specified index in a list.
        /// </summary>
        /// <param name="index">The zero-based index of the element to retrieve.</param>
        /// <returns>The element at the specified index in the list.</returns>
        public T ElementAt(int index) => list.ElementAt(index);

        /// <summary>
        /// Returns the element at a specified index or a default value if the index is out of range.
        /// </summary>
        /// <param name="index">The zero-based index of the element to retrieve.</param>
        /// <returns>The element at the specified index in the list, or the default value for <typeparamref name="T"/> if the index is out of range.</returns>
        public T ElementAtOrDefault(int index) => list.ElementAtOrDefault(index);

        /// <summary>
        /// Returns the index of a the first occurrence of an item in the list.
        /// </summary>
        /// <param name="item">The item to locate in the list.</param>
        /// <returns>The index of the first occurrence of item in the entire <see cref="List{T}"/>, if found; otherwise, -1</returns>
        public int IndexOf(T item) => list.IndexOf(item);

        /// <summary>
        /// Inserts an object into the list.
        /// </summary>
        /// <param name="index">Index at which to insert the object.</param>
        /// <param name="item">Item to be inserted.</param>
        public void Insert(int index, T item)
        {
            // Zero capacity drops the item, for the same reason as in Add.
            if (Capacity == 0) return;
            if (list.Count == Capacity)
            {
                list.RemoveAt(0);
                // Removing index 0 shifts everything down by one. The target index follows so the
                // item still lands before the same element: index 3 becomes 2, and 0 stays 0.
                index = Math.Max(0, index - 1);
            }

            list.Insert(index, item);
        }

        /// <summary>
        /// Inserts the elements of a collection into the list at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item.</param>
        /// <param name="collection">The collection whose elements should be inserted into the list.</param>
        public void InsertRange(int index, IEnumerable<T> collection)
        {
            // List.InsertRange may grow the capacity, so the limit is saved here. After the oldest
            // items are trimmed it is restored. Capacity 4, Count 3, inserting 3 items: Count
            // becomes 6, 2 items are removed from the front, then Capacity is set back to 4.
            int capacity = Capacity;
            list.InsertRange(index, collection);

            if (Count > capacity)
                list.RemoveRange(0, Count - capacity);
            Capacity = capacity;
        }

        /// <summary>
        /// Removes the first occurrence of an item in the list.
        /// </summary>
        /// <param name="item">The item to remove from the list.The value can be null for reference types.</param>
        public void Remove(T item) => list.Remove(item);

        /// <summary>
        /// Removes the item at a given index.
        /// </summary>
        /// <param name="index">Index to remove the item from.</param>
        public void RemoveAt(int index) => list.RemoveAt(index);

        /// <summary>
        /// Sets the capacity to the actual number of items in the list, if that number is less than 90
        /// percent of current capacity.
        /// </summary>
        public void TrimExcess() => list.TrimExcess();


        /// <summary>
        /// The oldest items must go before Capacity is lowered, because List.Capacity throws
        /// ArgumentOutOfRangeException when set below Count.
        /// </summary>
        public void ForceReduceCapacity(int newCapacity)
        {
            if (Count > newCapacity)
                list.RemoveRange(0, Count - newCapacity);

            Capacity = newCapacity;
        }
    }
}
