using System;
using System.Collections.Generic;

namespace GallaVia.Lists
{
    [Obsolete("This class needs revisiting to make sure it works as intended")]
    public class CircularList<T>
    {
        /// <summary>
        /// Array for internal use.
        /// </summary>
        private T[] array;

        /// <summary>
        /// Index used as the start of the list in the array.
        /// </summary>
        private int start;

        /// <summary>
        /// Shifts the internal array index by the value of start to provide the corrected index.
        /// </summary>
        /// <param name="index">Index to be corrected.</param>
        /// <returns>Corrected index.</returns>
        private int CorrectIndex(int index) => (start + index) % array.Length;

        /// <summary>
        /// Gets or Sets the element at a given <see cref="int"/> value.
        /// </summary>
        /// <param name="index">Index of the element</param>
        /// <returns>Element at the specific index.</returns>
        /// <exception cref="IndexOutOfRangeException">If index is outside of the range of indexes allowed by this list.</exception>
        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new IndexOutOfRangeException();

                return array[CorrectIndex(index)];
            }
            set
            {
                if (index < 0 || index >= Count)
                    throw new IndexOutOfRangeException();

                array[CorrectIndex(index)] = value;
            }
        }

        /// <summary>
        /// Gets the current amount of elements this list is holding.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Gets or sets the maximum amount of elements this list can hold.
        /// </summary>
        public int Capacity { get => array.Length; set => SetCapacity(value); }


        /// <summary>
        /// Rebuilds the array with the items in logical order starting at slot 0. If newCapacity is
        /// below Count, Add's overwrite rule keeps only the newest items: five items moved into
        /// capacity 3 keep the last three.
        /// </summary>
        private void SetCapacity(int newCapacity)
        {
            T[] copy = array;
            int copyStart = start;
            int copyCount = Count;
            int copyCapacity = array.Length;
            
            array = new T[newCapacity];
            start = 0;
            Count = 0;

            for (int i = 0; i < copyCount; i++)
                Add(copy[(copyStart + i) % copyCapacity]);

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CircularList{T}"/> class.
        /// </summary>
        /// <param name="capacity">Maximum amount of elements this list can hold</param>
        public CircularList(int capacity)
        {
            array = new T[capacity];
            start = 0;
            Count = 0;
        }

        /// <summary>
        /// When full, logical index Count maps to the slot at start, which holds the oldest item.
        /// That item is overwritten and start moves forward, so Count stays at capacity. Capacity 3
        /// holding a,b,c with start 0: Add d writes slot 0, start becomes 1, and the order reads
        /// b,c,d.
        /// </summary>
        public void Add(T item)
        {
            array[CorrectIndex(Count)] = item;
            if (Count == array.Length)
                start++;
            else
                Count++;
        }

        public void AddRange(IEnumerable<T> collection)
        {
            foreach (T item in collection)
                Add(item);
        }

        /// <summary>
        /// Later items shift left by one slot. The freed last slot is set to default so it no
        /// longer holds a reference.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (index < 0 || index >= Count)
                throw new IndexOutOfRangeException();

            for (int i = index; i < Count - 1; i++)
                array[CorrectIndex(i)] = array[CorrectIndex(i + 1)];

            array[CorrectIndex(--Count)] = default;
        }

        /// <summary>
        /// Slots are reset to default so no references linger. start can return to 0 because the
        /// list is empty.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < Count; i++)
                array[CorrectIndex(i)] = default;

            start = 0;
            Count = 0;
        }
    }
}
