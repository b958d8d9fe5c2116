/*
 * Checks the ordered and bounded collections of GallaVia.Lists by what they return. Max and min
 * binary heaps and a priority queue are drained in order, while OrderedList and UniqueList must
 * keep items ascending and reject inserts or replacements that do not fit. LimitedList,
 * CircularList and UndoStack must drop their oldest items past a capacity. The rest covers a
 * MinTree that tracks each node's distance from its root, plus insertion sort and merge sort
 * extensions. PopAll drains any heap-like type through its emptiness check and pop method, so each
 * test can compare the whole pop order with a plain array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GallaVia.Lists;
using Xunit;

namespace GallaVia.Tests
{
    public class ListsTests
    {
        private static List<T> PopAll<T>(Func<bool> empty, Func<T> pop)
        {
            // Popping continues until the empty check returns true, so the list holds every
            // remaining item in pop order.
            var popped = new List<T>();
            while (!empty()) popped.Add(pop());
            return popped;
        }

        [Fact]
        public void MaxBinaryHeapPopsLargestFirst()
        {
            var heap = new MaxBinaryHeap<int>(new[] { 5, 1, 9 });
            heap.AddRange(new[] { 7, 3, 8, 2 });
            // The heap now holds eight values: 5, 1, 9, 7, 3, 8, 2 and 6.
            heap.Add(6);

            Assert.Equal(9, heap.Peek());
            Assert.True(heap.Contains(3));
            // Remove reports whether the value was present, and 4 was never added.
            Assert.True(heap.Remove(3));
            Assert.False(heap.Remove(4));
            Assert.False(heap.Contains(3));
            Assert.Equal(new[] { 9, 8, 7, 6, 5, 2, 1 }, PopAll(() => heap.Empty, heap.Pop));
            // An empty heap throws IndexOutOfRangeException on both Pop and Peek.
            Assert.Throws<IndexOutOfRangeException>(() => heap.Pop());
            Assert.Throws<IndexOutOfRangeException>(() => heap.Peek());
        }

        [Fact]
        public void MinBinaryHeapPopsSmallestFirst()
        {
            var heap = new MinBinaryHeap<int>(new[] { 5, 1, 9 });
            heap.AddRange(new[] { 7, 3, 8, 2 });

            // PeekOrDeault returns the smallest item without removing it, and the default 0 once
            // the heap is empty.
            Assert.Equal(1, heap.PeekOrDeault());
            Assert.True(heap.Remove(7));
            Assert.False(heap.Contains(7));
            Assert.True(heap.Contains(8));
            Assert.Equal(new[] { 1, 2, 3, 5, 8, 9 }, PopAll(() => heap.Empty, heap.Pop));
            Assert.Equal(0, heap.PeekOrDeault());
            Assert.Throws<IndexOutOfRangeException>(() => heap.Pop());
        }

        [Fact]
        public void HeapsStayOrderedAfterRemovingFromAnyBranch()
        {
            // The values include duplicates (41 and 15), and fifteen items fill four heap levels,
            // so removing each index in turn takes items from the root, from inner nodes and from
            // leaves.
            var values = new[] { 41, 87, 69, 41, 15, 4, 15, 19, 34, 70, 90, 92, 77, 97, 63 };
            for (int i = 0; i < values.Length; i++)
            {
                var max = new MaxBinaryHeap<int>(values);
                var min = new MinBinaryHeap<int>(values);
                // Remove takes out a single occurrence, so for 41 or 15 one copy stays, matching
                // rest, which drops only index i.
                max.Remove(values[i]);
                min.Remove(values[i]);
                var rest = values.Where((_, j) => j != i).OrderBy(v => v);

                Assert.Equal(rest.Reverse(), PopAll(() => max.Empty, max.Pop));
                Assert.Equal(rest, PopAll(() => min.Empty, min.Pop));
            }
        }

        [Fact]
        public void PriorityQueueDequeuesHighestPriorityFirst()
        {
            var queue = new PriorityQueue<string>();
            // Higher priority numbers are dequeued first.
            queue.Enqueue("low", 1);
            queue.Enqueue("high", 10);
            queue.Enqueue("middle", 5);

            Assert.Equal("high", queue.Peek());
            Assert.Equal(new[] { "high", "middle", "low" }, PopAll(() => queue.Empty, queue.Dequeue));
        }

        [Fact]
        public void OrderedListKeepsItemsAscending()
        {
            var unique = new OrderedList<int>(new[] { 5, 1, 3 });
            // Adding 4, 3 and 1 to {1, 3, 5} gives (1, 2): one item was added and two were already
            // present.
            Assert.Equal((1, 2), unique.AddRange(new[] { 4, 3, 1 }));
            Assert.Equal(new[] { 1, 3, 4, 5 }, unique);
            Assert.True(unique.Contains(4));
            Assert.True(unique.Remove(4));
            Assert.False(unique.Remove(4));
            Assert.False(unique.Contains(4));

            // The true argument allows duplicates, so all four items are added and none are turned
            // away.
            var duplicates = new OrderedList<int>(true);
            Assert.Equal((4, 0), duplicates.AddRange(new[] { 2, 1, 2, 0 }));
            Assert.Equal(new[] { 0, 1, 2, 2 }, duplicates);
        }

        [Fact]
        public void OrderedListIndexerSetKeepsTheOrder()
        {
            var list = new OrderedList<int>(new[] { 1, 3, 5 });
            // A replacement is accepted only if it still lies between its neighbours: 2 fits
            // between 1 and 5, 6 fits after 2 at the end, and 0 fits before 2.
            list[1] = 2;
            list[2] = 6;
            list[0] = 0;
            Assert.Equal(new[] { 0, 2, 6 }, list);

            // 7 is above the next item 6, 0 equals the item before index 1, and 2 equals the item
            // before index 2; each throws and leaves the list unchanged.
            Assert.Throws<ArgumentException>(() => list[1] = 7);
            Assert.Throws<ArgumentException>(() => list[1] = 0);
            Assert.Throws<ArgumentException>(() => list[2] = 2);
            Assert.Equal(new[] { 0, 2, 6 }, list);

            var duplicates = new OrderedList<int>(new[] { 1, 3, 5 }, true);
            // With duplicates allowed, a value equal to its neighbour is accepted.
            duplicates[1] = 5;
            Assert.Equal(new[] { 1, 5, 5 }, duplicates);
        }

        [Fact]
        public void UniqueListSortsAndRejectsDuplicates()
        {
            var list = new UniqueList<string>(new[] { "pear", "apple" });
            list.Add("fig");

            Assert.Equal(new[] { "apple", "fig", "pear" }, list);
            // Adding a duplicate or removing a missing item throws ArgumentException instead of
            // returning false.
            Assert.Throws<ArgumentException>(() => list.Add("fig"));
            list.Remove("fig");
            Assert.False(list.Contains("fig"));
            Assert.Throws<ArgumentException>(() => list.Remove("fig"));
        }

        [Fact]
        public void UniqueListInsertsOnlyWhereAnItemFits()
        {
            var list = new UniqueList<string>(new[] { "apple", "pear" });
            // Insert checks the item against its index: "banana" fits between "apple" and "pear",
            // and "plum" fits at the end, index 3.
            list.Insert(1, "banana");
            list.Insert(3, "plum");

            Assert.Equal(new[] { "apple", "banana", "pear", "plum" }, list);
            // An item out of order gets the fit message, while an item equal to a neighbour, on
            // either side or at the end index 4, gets the duplicate message.
            Assert.Equal("Item does not fit into index provided", Assert.Throws<ArgumentException>(() => list.Insert(0, "zebra")).Message);
            Assert.Equal("Duplicates are not allowed", Assert.Throws<ArgumentException>(() => list.Insert(1, "apple")).Message);
            Assert.Equal("Duplicates are not allowed", Assert.Throws<ArgumentException>(() => list.Insert(4, "plum")).Message);

            list[1] = "blueberry";
            Assert.Throws<ArgumentException>(() => list[1] = "zebra");
            Assert.Throws<ArgumentException>(() => list[1] = "pear");
            Assert.Equal(new[] { "apple", "blueberry", "pear", "plum" }, list);

            var numbers = new UniqueList<int>(new[] { 1, 9 });
            // The range 5, 3 is given out of order, yet the list ends ascending.
            numbers.InsertRange(1, new[] { 5, 3 });
            Assert.Equal(new[] { 1, 3, 5, 9 }, numbers);
        }

        /// <summary>
        /// The mutable Key lets a test change an item already placed in a sorted list, which breaks
        /// the order until SortAt moves it.
        /// </summary>
        private class Keyed : IComparable<Keyed>
        {
            public int Key;
            public int CompareTo(Keyed other) => Key.CompareTo(other.Key);
        }

        [Fact]
        public void UniqueListSortAtMovesAChangedItemToItsPlace()
        {
            var items = Enumerable.Range(1, 4).Select(key => new Keyed { Key = key * 10 }).ToArray();
            var list = new UniqueList<Keyed>(items);

            // The 10 item at index 0 becomes 35, and SortAt(0) moves it to just after 30.
            items[0].Key = 35;
            list.SortAt(0);
            Assert.Equal(new[] { 20, 30, 35, 40 }, list.Select(item => item.Key));

            // items[3], the 40 item, is still at index 3; with key 5 it moves to the front.
            items[3].Key = 5;
            list.SortAt(3);
            Assert.Equal(new[] { 5, 20, 30, 35 }, list.Select(item => item.Key));

            // SortAt on an item already in place changes nothing.
            list.SortAt(1);
            Assert.Equal(new[] { 5, 20, 30, 35 }, list.Select(item => item.Key));
        }

        /// <summary>
        /// Wraps OrderedList's Insert and SortAt so the test can call them with plain keys.
        /// </summary>
        private class SortableList : OrderedList<Keyed>
        {
            public SortableList(IEnumerable<Keyed> items) : base(items) { }
            public void InsertAt(int index, int key) => Insert(index, new Keyed { Key = key });
            public void SortItemAt(int index) => SortAt(index);
        }

        [Fact]
        public void OrderedListSubclassInsertsAndSortsAscending()
        {
            var items = Enumerable.Range(1, 3).Select(key => new Keyed { Key = key * 10 }).ToArray();
            var list = new SortableList(items);
            // Index 3 is the end of the three-item list, so 40 goes there, then 5 goes to the
            // front and 15 between 10 and 20.
            list.InsertAt(3, 40);
            list.InsertAt(0, 5);
            list.InsertAt(2, 15);
            Assert.Equal(new[] { 5, 10, 15, 20, 30, 40 }, list.Select(item => item.Key));
            Assert.Equal("Item does not fit into index provided", Assert.Throws<ArgumentException>(() => list.InsertAt(1, 30)).Message);
            Assert.Equal("Duplicates are not currently allowed", Assert.Throws<ArgumentException>(() => list.InsertAt(1, 10)).Message);

            // Traced: 10 becomes 35 at index 1 and moves, giving 5, 15, 20, 30, 35, 40; the 30
            // item then sits at index 3, becomes 1 and moves to the front; sorting indexes 0 and 5
            // leaves the order as it is.
            items[0].Key = 35;
            list.SortItemAt(1);
            items[2].Key = 1;
            list.SortItemAt(3);
            list.SortItemAt(0);
            list.SortItemAt(5);
            Assert.Equal(new[] { 1, 5, 15, 20, 35, 40 }, list.Select(item => item.Key));
        }

        [Fact]
        public void LimitedListDropsTheOldest()
        {
            // With capacity 3, each add beyond it drops the oldest item from the front.
            var list = new LimitedList<int>(3);
            foreach (var i in new[] { 1, 2, 3, 4 }) list.Add(i);
            Assert.Equal(new[] { 2, 3, 4 }, Enumerable.Range(0, list.Count).Select(i => list[i]));

            list.AddRange(new[] { 5, 6 });
            Assert.Equal(new[] { 4, 5, 6 }, Enumerable.Range(0, list.Count).Select(i => list[i]));

            // Reducing the capacity drops the oldest item, 4, and keeps 5 and 6.
            list.ForceReduceCapacity(2);
            Assert.Equal(2, list.Capacity);
            Assert.Equal(new[] { 5, 6 }, Enumerable.Range(0, list.Count).Select(i => list[i]));
            Assert.Throws<IndexOutOfRangeException>(() => list[2]);

            var full = new LimitedList<int>(3);
            full.AddRange(new[] { 1, 2, 3, 4, 5 });
            // Traced: 3, 4, 5 plus 6 at the end drops 3; 9 inserted at index 2 gives 4, 5, 9, 6
            // and drops 4; inserting 7 and 8 at index 1 then drops 5 and 7.
            full.Insert(3, 6);
            full.Insert(2, 9);
            Assert.Equal(new[] { 5, 9, 6 }, Enumerable.Range(0, full.Count).Select(i => full[i]));
            full.InsertRange(1, new[] { 7, 8 });
            Assert.Equal(new[] { 8, 9, 6 }, Enumerable.Range(0, full.Count).Select(i => full[i]));
            Assert.Equal(3, full.Capacity);
        }

        [Fact]
        public void CircularListKeepsTheNewest()
        {
            var list = new CircularList<int>(3);
            list.AddRange(new[] { 1, 2, 3, 4, 5 });
            Assert.Equal(3, list.Count);
            // Only the newest three of five remain, and index 0 is the oldest.
            Assert.Equal(new[] { 3, 4, 5 }, Enumerable.Range(0, list.Count).Select(i => list[i]));

            // Removing index 1 takes out 4; adding 6 fills the list again and adding 7 drops 3.
            list.RemoveAt(1);
            Assert.Equal(new[] { 3, 5 }, Enumerable.Range(0, list.Count).Select(i => list[i]));
            list.Add(6);
            list.Add(7);
            Assert.Equal(new[] { 5, 6, 7 }, Enumerable.Range(0, list.Count).Select(i => list[i]));

            // Shrinking Capacity keeps the newest two items.
            list.Capacity = 2;
            Assert.Equal(new[] { 6, 7 }, Enumerable.Range(0, list.Count).Select(i => list[i]));
            Assert.Throws<IndexOutOfRangeException>(() => list[2]);
        }

        [Fact]
        public void UndoStackForgetsTheOldestPastCapacity()
        {
            var stack = new UndoStack<string>(2);
            stack.Push("a");
            stack.Push("b");
            stack.Push("c");

            // Enumeration runs oldest to newest, while Pop takes the newest first; "a" was dropped
            // when "c" went past capacity 2.
            Assert.Equal(new[] { "b", "c" }, stack);
            Assert.Equal("c", stack.Peek());
            // Popping an empty stack returns null instead of throwing, and Peek does the same.
            Assert.Equal(new[] { "c", "b", null }, new[] { stack.Pop(), stack.Pop(), stack.Pop() });
            Assert.Null(stack.Peek());
        }

        [Fact]
        public void MinTreeTracksDistanceFromRoot()
        {
            var tree = new MinTree<string>("root");
            // Add takes a value and its parent node and returns the new node.
            var a = tree.Add("a", tree.Top);
            var b = tree.Add("b", a);
            var c = tree.Add("c", b);
            Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { tree.Top, a, b, c }.Select(n => n.DistanceFromRoot));
            // A value may appear only once in the whole tree, so "b" throws even under a different
            // parent.
            Assert.Throws<ArgumentException>(() => tree.Add("b", tree.Top));

            // Moving b under the root updates the distance of b and of its child c.
            b.ChangeParent(tree.Top);
            Assert.Equal((1, 2), (b.DistanceFromRoot, c.DistanceFromRoot));
            // b, which is nearer the root, compares below c.
            Assert.True(b.CompareTo(c) < 0);

            // Removing b takes its whole branch, so c goes too, and a stays as the root's only
            // child.
            tree.RemoveBranch(b);
            Assert.False(tree.Contains("b") || tree.Contains("c"));
            Assert.Same(a, tree.GetNode("a"));
            Assert.Equal(new[] { a }, tree.Top.Children);
            tree.Add("d", a);
            // Removing a node that belongs to another tree throws KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => tree.RemoveBranch(new MinTree<string>("other").Top));
        }

        [Fact]
        public void SortingOrdersLists()
        {
            var list = new List<int> { 4, 2, 5, 1, 3 };
            // InsertionSort sorts the list in place.
            list.InsertionSort();
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, list);

            var words = new[] { "ccc", "a", "bb", "dddd", "" };
            Assert.Equal(new[] { "dddd", "ccc", "bb", "a", "" },
                words.MergeSort(Comparer<string>.Create((x, y) => y.Length.CompareTo(x.Length))));
            Assert.Equal(new[] { 1, 2, 2, 3 }, new[] { 3, 2, 1, 2 }.MergeSort());
        }
    }
}
