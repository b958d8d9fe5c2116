using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GallaVia.Lists
{
    /// <summary>
    /// A stack with a restricted size, will remove the first items added when limit is reached.
    /// </summary>
    /// <typeparam name="T">Type of stack items</typeparam>
    [Obsolete("This class needs revisiting to make sure it works as intended")]
    public class UndoStack<T> : IEnumerable<T>, ICollection, IReadOnlyCollection<T>
    {
        /// <summary>
        /// The oldest item is at index 0 and the top of the stack is the last item.
        /// </summary>
        protected List<T> list;
        /// <summary>
        /// The amount of items this object can hold
        /// </summary>
        public int Capacity
        {
            get => list.Capacity;
            // The oldest items are dropped first, because List.Capacity throws when set below
            // Count.
            set
            {
                while (list.Count > value)
                    list.RemoveAt(0);

                list.Capacity = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoStack{T}"/> class with a specified inicial capacity.
        /// </summary>
        /// <param name="capacity">The number of items that a new list will initially be able to hold.</param>
        /// <exception cref="ArgumentOutOfRangeException">Capacity cannot be negative.</exception>
        public UndoStack(int capacity) => list = new List<T>(capacity);



        /// <summary>
        /// Adds an item at the top of the list.
        /// </summary>
        /// <param name="t">Item to add to the top of the list.</param>
        public void Push(T t)
        {
            // With zero capacity the push is ignored. Otherwise List.Add would grow the list and
            // the limit would be lost.
            if (list.Capacity == 0) return;
            // Dropping the bottom item first keeps Count below Capacity, so List.Add never grows
            // the list.
            if (list.Count == list.Capacity)
                list.RemoveAt(0);

            list.Add(t);
        }

        /// <summary>
        /// Returns the item at the top of the list.
        /// </summary>
        /// <returns>Item at the top of the list. If there are no items left, returns the default value for T. For reference types that is null.</returns>
        public T Peek()
        {
            // An empty stack gives default(T).
            return list.LastOrDefault();
        }

        /// <summary>
        /// Returns the item at the top of the list and removes it. 
        /// </summary>
        /// <returns>Item at the top of the list and removes it. If there are no items left, returns the default value for T. For reference types that is null.</returns>
        public T Pop()
        {
            // An empty stack returns default, which cannot be told apart from a stored default
            // value.
            if (list.Count > 0)
            {
                T result = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);

                return result;
            }
            else
                return default;
        }


        /// <summary>
        /// Gets the number of items in the list.
        /// </summary>
        public int Count => list.Count;

        /// <summary>
        /// Gets an object that can be used to synchronize access to the ICollection.
        /// </summary>
        object ICollection.SyncRoot => ((ICollection)list).SyncRoot;

        /// <summary>
        /// Returns a value indicating whether access to the ICollection is synchronized (thread safe).
        /// </summary>
        bool ICollection.IsSynchronized => ((ICollection)list).IsSynchronized;

        public void Clear() => list.Clear();
        /// <summary>
        /// Enumeration runs from bottom to top, oldest first, which is the reverse of
        /// Stack&lt;T&gt;.
        /// </summary>
        public IEnumerator<T> GetEnumerator() => list.GetEnumerator();


        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();

        void ICollection.CopyTo(Array array, int index) => ((ICollection)list).CopyTo(array, index);
    }
}
