/*
 * Keeps items in a list laid out as an implicit binary tree where every parent compares no greater
 * than its children, so index 0 always holds the smallest item. Add appends at the end and sifts
 * up. Pop moves the last item into the root and sifts down. Remove swaps the target with the last
 * item, drops it, and sifts the moved item both ways. Value lookups (Contains, Remove, Sort,
 * SortUp, SortDown) go through a depth-first search that skips any subtree whose root is already
 * greater than the item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;

namespace GallaVia.Lists
{
    public class MinBinaryHeap<T> where T : IComparable<T>
    {
        /// <summary>
        /// Tree storage: the item at position p has children at 2p+1 and 2p+2 and its parent at
        /// (p-1)/2.
        /// </summary>
        protected List<T> list = new List<T>();

        public T this[int index]
        {
            get { return (IsValid(index) ? list[index] : throw new IndexOutOfRangeException()); }
            set { if (IsValid(index)) list[index] = value; else throw new IndexOutOfRangeException(); }
        }

        public int Count { get { return list.Count; } }
        public bool Empty { get { return Count == 0; } }
        public int Capacity { get { return list.Capacity; } set { list.Capacity = value; } }

        public MinBinaryHeap () { list = new List<T>(); }
        public MinBinaryHeap (int capacity) { list = new List<T>(capacity); }
        public MinBinaryHeap (T startingElement) : this() { Add(startingElement); }
        public MinBinaryHeap (IEnumerable<T> collection)
        {
            // Count() walks the collection once to size the list, and AddRange walks it again.
            // Every item goes through Add, so building costs one sift-up per item.
            list = new List<T>(collection.Count());
            AddRange(collection);
        }

        protected bool IsValid(int index) { return index >= 0 && index < Count; }

        public void Add(T item)
        {
            list.Add(item);
            SortUpAt(list.Count - 1);
        }
        public void AddRange(IEnumerable<T> collection) { collection.ForEach(item => Add(item)); }

        public void Clear() { list.Clear(); }

        public T ElementAt(int index) { return list.ElementAt(index); }
        public T ElementAtOrDefault(int index) { return list.ElementAtOrDefault(index); }

        /// <summary>
        /// Integer division rounds toward zero, so positions 1 and 2 both give 0. The root gives
        /// (0-1)/2 = 0, which is itself, and SortUpAt then stops because an item is never less than
        /// itself.
        /// </summary>
        protected int GetParentPos(int pos) { return (pos - 1) / 2; }
        protected int GetLeftChildPos(int pos) { return 2 * pos + 1; }
        protected int GetRightChildPos(int pos) { return 2 * pos + 2; }

        private int IndexOf(T item) { return IndexOf(item, 0); }
        private int IndexOf(T item, int index)
        {
            // Every descendant is at least its ancestor, so an item smaller than this node cannot
            // be anywhere below it and the whole subtree is skipped.
            if (!IsValid(index) || item.CompareTo(list[index]) < 0) return -1;
            
            // A match needs Equals, not CompareTo == 0, so items that tie in order but are not
            // equal keep the search going.
            if (item.Equals(list[index])) return index;

            int result = IndexOf(item, GetLeftChildPos(index));
            // The left subtree is searched first; a -1 from it fails IsValid, and the search moves
            // on to the right subtree.
            return IsValid(result) ? result : IndexOf(item, GetRightChildPos(index));
        }
        public bool Contains(T item) { return IsValid(IndexOf(item)); }

        public T Peek()
        {
            if (Empty) throw new IndexOutOfRangeException("Heap is empty");
            return list[0];
        }
        public T PeekOrDeault()
        {
            return Empty ? default(T) : list[0];
        }

        public T Pop()
        {
            if (Empty) throw new IndexOutOfRangeException("Heap is empty");
            T ret = list[0];
            // With a single item this writes it onto itself and the RemoveAt empties the list.
            // SortDownAt(0) then returns at once because IsValid(0) is false.
            list[0] = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            SortDownAt(0);
            return ret;
        }

        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index >= 0)
            {
                // Moving the target to the end lets RemoveAt drop it without shifting other
                // elements. If the target was already last, index becomes invalid and SortAt does
                // nothing.
                Swap(index, Count - 1);
                list.RemoveAt(Count - 1);
                // The item moved into the hole may be smaller than its new parent or larger than
                // its children, so it is sifted in both directions.
                SortAt(index);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// An item that is not found gives -1, and both sift loops exit on it without changes.
        /// </summary>
        public void Sort(T item) { SortAt(IndexOf(item)); }
        public void SortDown(T item) { SortDownAt(IndexOf(item)); }
        public void SortUp(T item) { SortUpAt(IndexOf(item)); }
        protected void SortAt(int index)
        {
            SortUpAt(index);
            SortDownAt(index);
        }
        protected void SortDownAt(int index)
        {
            while (IsValid(index))
            {
                int smaller = index;
                int leftChild = GetLeftChildPos(index);
                int rightChild = GetRightChildPos(index);

                // Strict > means that on a tie the parent stays put. For example, a parent 5 with
                // children 3 and 2 first picks 3, then 2 beats 3, so the parent swaps with the
                // right child.
                if (IsValid(leftChild) && list[smaller].CompareTo(list[leftChild]) > 0) smaller = leftChild;
                if (IsValid(rightChild) && list[smaller].CompareTo(list[rightChild]) > 0) smaller = rightChild;

                if (smaller != index)
                {
                    Swap(index, smaller);
                    index = smaller;
                }
                else return;
            }
        }
        protected void SortUpAt(int index)
        {
            while (IsValid(index))
            {
                var parentPos = GetParentPos(index);
                if (IsValid(parentPos) && list[index].CompareTo(list[parentPos]) < 0)
                {
                    Swap(index, parentPos);
                    index = parentPos;
                }
                else return;
            }
        }

        protected void Swap(int indexA, int indexB)
        {
            T temp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = temp;
        }
    }
}
