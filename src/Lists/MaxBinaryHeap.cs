using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;


namespace GallaVia.Lists
{
    //https://www.geeksforgeeks.org/min-heap-in-java/

    public class MaxBinaryHeap<T> where T : IComparable<T>
    {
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
        /// Gets a value indicating whether the heap is empty or not.
        /// </summary>
        public bool Empty { get => Count == 0; }
        /// <summary>
        /// Gets or sets the number of elements that the internal list can hold without resizing.
        /// </summary>
        public int Capacity { get => list.Capacity; set => list.Capacity = value; }

        /// <summary>
        /// Internal list to hold all objects in the heap.
        /// </summary>
        protected List<T> list = new List<T>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxBinaryHeap{T}"/> class that is empty.
        /// </summary>
        public MaxBinaryHeap() => list = new List<T>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxBinaryHeap{T}"/> class that is empty and has the specified initial capacity.
        /// </summary>
        /// <param name="capacity">The number of elements that the new list can initially store.</param>
        public MaxBinaryHeap(int capacity) => list = new List<T>(capacity);

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxBinaryHeap{T}"/> class that contains elements copied from the specified collection and sorted using <see cref="IComparable{T}.CompareTo"/>"/>.
        /// </summary>
        /// <param name="collection">The collection whose elements are copied to the new list.</param>
        public MaxBinaryHeap(IEnumerable<T> collection)
        {
            // collection is enumerated once to presize the list and again to add, so it must yield
            // the same items both times.
            list = new List<T>(collection.Count());
            // Each item goes through Add, so the heap rule holds after every insertion.
            AddRange(collection);
        }

        /// <summary>
        /// Determines if an index is valid for the internal list or not.
        /// </summary>
        /// <param name="index">Index to check.</param>
        /// <returns>A <see cref="bool"/>ean value of true if the index is valid, false otherwise.</returns>
        protected bool IsValid(int index) => index >= 0 && index < Count;


        /// <summary>
        /// Adds an item to the heap.
        /// </summary>
        /// <param name="item">Item to add to the list.</param>
        public void Add(T item)
        {
            // The item is appended at the last leaf and sifted up, which keeps the rule that every
            // parent compares at least as large as its children.
            list.Add(item);
            SortUpAt(list.Count - 1);
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the list.
        /// </summary>
        /// <param name="collection">The collection whose elements should be added to the end of the <see cref="List{T}"/>. The collection itself cannot be null, but it can contain elements that are null, if type T is a reference type.</param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/>is null.</exception>
        public void AddRange(IEnumerable<T> collection) => collection.ForEach(item => Add(item));

        /// <summary>
        /// Clears the list.
        /// </summary>
        public void Clear() => list.Clear();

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
        /// Calculates the index of the parent node of a given child node.
        /// </summary>
        /// <param name="pos">Index of the child.</param>
        /// <returns>Index of the parent node.</returns>
        protected int GetParentPos(int pos) => (pos - 1) / 2;

        /// <summary>
        /// Calculates the index of the left child node of a given node.
        /// </summary>
        /// <param name="pos">Index of the parent node.</param>
        /// <returns>Index of the left child node.</returns>
        protected int GetLeftChildPos(int pos) => 2 * pos + 1;

        /// <summary>
        /// Calculates the index of the right child node of a given node.
        /// </summary>
        /// <param name="pos">Index of the parent node.</param>
        /// <returns>Index of the right child node.</returns>
        protected int GetRightChildPos(int pos) => 2 * pos + 2;

        /// <summary>
        /// Returns the index of a first occurrence of an item in the internal list.
        /// </summary>
        /// <param name="item">The item to locate in the internal list.</param>
        /// <returns>The index of the first occurrence of item in the entire <see cref="List{T}"/>, if found; otherwise, -1</returns>
        private int IndexOf(T item) => IndexOf(item, 0);

        /// <summary>
        /// Returns the index of a first occurrence of an item in the internal list starting a certain index.
        /// </summary>
        /// <param name="item">The item to locate in the internal list.</param>
        /// <param name="index">Index to start the search at.</param>
        /// <returns>The index of the first occurrence of item, if found; otherwise, -1</returns>
        private int IndexOf(T item, int index)
        {
            //This algorithm does not work with recursion like an ordered tree would, because the values are not entirely sorted.
            //This leads to branches possibly containing the same item.
            //It works because a parent is always larger then any of it's children, so if node x would contain item item, 
            //then it's children would contain at least one of it. 
            if (!IsValid(index) || item.CompareTo(list[index]) > 0)
                return -1;
            else if (item.Equals(list[index]))
                return index;
            else
            {
                // A miss returns -1, which fails IsValid, so the search then tries the right
                // subtree. Siblings have no order between them, so both may need visiting. A match
                // needs Equals: an item that only compares equal is passed over and the search
                // continues below it.
                int result = IndexOf(item, GetLeftChildPos(index));
                if (IsValid(result))
                    return result;

                return IndexOf(item, GetRightChildPos(index));
            }
        }

        /// <summary>
        /// Checks if an item is in the heap or not.
        /// </summary>
        /// <param name="item">Item to search for.</param>
        /// <returns>Returns true if item is found in the heap, false otherwise.</returns>
        public bool Contains(T item) => IsValid(IndexOf(item));

        /// <summary>
        /// The root at index 0 always holds a largest element. An empty heap throws instead of
        /// returning default.
        /// </summary>
        public T Peek()
        {
            if (Empty)
                throw new IndexOutOfRangeException("Heap is empty");

            return list[0];
        }

        /// <summary>
        /// The last leaf moves to the root and sifts down. With a single item the root is copied
        /// onto itself and removed. SortDownAt(0) then sees an invalid index and does nothing.
        /// </summary>
        public T Pop()
        {
            if (Empty)
                throw new IndexOutOfRangeException("Heap is empty");

            T result = list[0];
            list[0] = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            SortDownAt(0);
            return result;
        }

        /// <summary>
        /// The found item swaps with the last leaf so removal is O(1). The leaf now at index may be
        /// larger than its new parent or smaller than its children, so both directions are checked.
        /// If index was the last slot it is invalid after removal and SortAt does nothing.
        /// </summary>
        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index >= 0)
            {
                Swap(index, Count - 1);
                list.RemoveAt(Count - 1);
                SortAt(index);
                return true;
            }
            else
                return false;
        }



        /// <summary>
        /// Sorts the heap starting from a given item.
        /// </summary>
        /// <param name="item">Item at which to sort from.</param>
        public void Sort(T item) => SortAt(IndexOf(item));

        /// <summary>
        /// Sorts downwards the heap starting from a given item.
        /// </summary>
        /// <param name="item">Item at which to sort downwards from.</param>
        public void SortDown(T item) => SortDownAt(IndexOf(item));

        /// <summary>
        /// Sorts upwards the heap starting from a given item.
        /// </summary>
        /// <param name="item">Item at which to sort upwards from.</param>
        public void SortUp(T item) => SortUpAt(IndexOf(item));


        /// <summary>
        /// Sorts the list starting from an index in the list.
        /// </summary>
        /// <param name="index">Index to start from.</param>
        protected void SortAt(int index)
        {
            // An index of -1, which Sort(T) passes for a missing item, is ignored by both passes.
            // If the item rises, the former parent now at index was already at least as large as
            // that subtree, so the downward pass stops at once.
            SortUpAt(index);
            SortDownAt(index);
        }

        /// <summary>
        /// Sorts downwards the list starting from an index in the list.
        /// </summary>
        /// <param name="index">Index to start from.</param>
        protected void SortDownAt(int index)
        {
            // The children of i sit at 2i+1 and 2i+2, so node 3 has children 7 and 8. The right
            // child replaces the left only when strictly larger, so on a tie the left child is
            // chosen.
            while (IsValid(index))
            {
                int maxPosition = index;
                int leftPosition = GetLeftChildPos(index);
                int rightPosition = GetRightChildPos(index);

                if (IsValid(leftPosition) && list[maxPosition].CompareTo(list[leftPosition]) < 0)
                    maxPosition = leftPosition;
                if (IsValid(rightPosition) && list[maxPosition].CompareTo(list[rightPosition]) < 0)
                    maxPosition = rightPosition;

                // Stop once neither child is larger; equal children do not cause a swap.
                if (maxPosition != index)
                {
                    Swap(index, maxPosition);
                    index = maxPosition;
                }
                else
                    break;
            }
        }

        /// <summary>
        /// Sorts upwards the heap starting from an index in the list.
        /// </summary>
        /// <param name="index">Index to start from.</param>
        protected void SortUpAt(int index)
        {
            while (IsValid(index))
            {
                // C# integer division truncates toward zero, so the parent of index 0 is (0 - 1) /
                // 2 = 0. Comparing the root with itself is never > 0, so the loop ends there.
                int parentPosition = GetParentPos(index);

                if (IsValid(parentPosition) && list[index].CompareTo(list[parentPosition]) > 0)
                {
                    Swap(index, parentPosition);
                    index = parentPosition;
                }
                else
                    break;
            }
        }

        /// <summary>
        /// Switches the position of two items in the heap.
        /// </summary>
        /// <param name="indexA">Index of the first item.</param>
        /// <param name="indexB">Index of the second item.</param>
        protected void Swap(int indexA, int indexB) => (list[indexA], list[indexB]) = (list[indexB], list[indexA]);

    }
}
