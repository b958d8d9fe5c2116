using MoreLinq;
using System;
using System.Collections.Generic;

namespace GallaVia.Lists
{
    /// <summary>
    /// Backed by a max heap, so the highest priority is dequeued first. Items with equal priority
    /// have no guaranteed first-in, first-out order.
    /// </summary>
    public class PriorityQueue<T>
    {
        public int Count { get => heap.Count; }
        public bool Empty { get => heap.Empty; }

        /// <summary>
        /// Internal MaxBinaryHeap to hold the PriorityQueue
        /// </summary>
        protected MaxBinaryHeap<Element> heap = new MaxBinaryHeap<Element>();

        public PriorityQueue() { }

        /// <summary>
        /// Priority defaults to 0. Negative priorities are allowed and come out after 0.
        /// </summary>
        public void Enqueue(T item, int priority = 0)
        {
            heap.Add(new Element(item, priority));
        }

        /// <summary>
        /// An empty queue throws IndexOutOfRangeException from the heap rather than returning
        /// default.
        /// </summary>
        public T Dequeue() => heap.Pop().Value;


        /// <summary>
        /// Returns the next item of the queue without removing it.
        /// </summary>
        public T Peek() => heap.Peek().Value;



        /// <summary>
        /// Element in the queue holding a value and a priority.
        /// </summary>
        protected class Element : IComparable<Element>
        {
            /// <summary>
            /// Item being held in the queue.
            /// </summary>
            public T Value { get; private set; }

            /// <summary>
            /// Priority the value has in the queue.
            /// </summary>
            public int Priority { get; private set; }

            /// <summary>
            /// Initializes a new Element object with a given value and priority.
            /// </summary>
            /// <param name="value">Value to hold.</param>
            public Element(T value, int priority) 
            { 
                Value = value; 
                Priority = priority;
            }
            
            /// <summary>
			/// Compares the priority of this element against the priority of <paramref name="other"/>.
			/// </summary>
			/// <param name="other">The element to compare against.</param>
			public int CompareTo(Element other) => Priority.CompareTo(other.Priority);
		}
    }

}
