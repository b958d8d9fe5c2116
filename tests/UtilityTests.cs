/*
 * Tests the utility helpers: memoizing a function, timing an action over repetitions, a task pool
 * that limits how many tasks run at once and reports faults from WaitAll, running every item of a
 * sequence, and a singleton base with a reset. The async facts update their counters with
 * Interlocked because the actions run concurrently.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace GallaVia.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void MemoizedFunctionRunsOncePerArgument()
        {
            int calls = 0;
            Func<int, int> square = x => { calls++; return x * x; };
            var memoized = square.Memoize();

            // The four lookups call the function only for the two distinct arguments, 3 and 4.
            Assert.Equal(new[] { 9, 9, 16, 9 }, new[] { 3, 3, 4, 3 }.Select(memoized));
            Assert.Equal(2, calls);
        }

        [Fact]
        public async Task MeasureRunsOnceMoreThanTheReps()
        {
            int runs = 0;
            // Each measurement runs the action once more than the reps it times. Three reps return
            // 3 timings but run 4 times, two async reps add 3 runs, and three tasks of two reps
            // each add 3·3 = 9, for 16 in all.
            Assert.Equal(3, Optimization.Measure(3, () => runs++).Length);
            Assert.Equal(4, runs);

            Assert.Equal(2, (await Optimization.MeasureAsync(2, () => Interlocked.Increment(ref runs))).Length);
            Assert.Equal(7, runs);

            var perTask = await Optimization.MeasureAsync(2, 3, () => Interlocked.Increment(ref runs));
            Assert.Equal(new[] { 2, 2, 2 }, perTask.Select(times => times.Length));
            Assert.Equal(16, runs);
        }

        [Fact]
        public async Task TaskPoolRunsNoMoreThanItsCapacityAtOnce()
        {
            var pool = new TaskPool(2);
            int running = 0, most = 0, finished = 0;
            foreach (var _ in Enumerable.Range(0, 6))
                await pool.EnqueueTaskAsync(() =>
                {
                    int now = Interlocked.Increment(ref running);
                    lock (pool) most = Math.Max(most, now);
                    Thread.Sleep(30);
                    Interlocked.Decrement(ref running);
                    Interlocked.Increment(ref finished);
                });
            await pool.WaitAll();

            Assert.Equal(2, pool.Capacity);
            Assert.Equal(6, finished);
            Assert.InRange(most, 1, 2);
        }

        [Fact]
        public async Task TaskPoolWaitAllReportsAFaultedTaskAfterItsPlaceIsTaken()
        {
            var pool = new TaskPool(1);
            await pool.EnqueueTaskAsync(() => throw new InvalidOperationException("failed"));
            await pool.EnqueueTaskAsync(() => { });

            // With capacity 1, the second task takes the failing task's place, yet WaitAll still
            // rethrows the first task's exception.
            Assert.Equal("failed", (await Assert.ThrowsAsync<InvalidOperationException>(() => pool.WaitAll())).Message);
        }

        [Fact]
        public async Task RunAllRunsEveryItem()
        {
            var seen = new ConcurrentBag<int>();
            var indexes = new ConcurrentBag<int>();
            await TaskPool.RunAll(Enumerable.Range(0, 20), i => seen.Add(i), indexes.Add);
            await TaskPool.RunAll(Enumerable.Range(20, 5), async i => { await Task.Delay(1); seen.Add(i); });

            Assert.Equal(Enumerable.Range(0, 25), seen.OrderBy(i => i));
            // The extra callback of the first call receives each value from 1 to 20 once.
            Assert.Equal(Enumerable.Range(1, 20), indexes.OrderBy(i => i));
        }

        private class Counter : Singleton<Counter>
        {
            public static Counter Current => Instance;
        }

        [Fact]
        public void SingletonKeepsOneInstanceUntilReset()
        {
            var first = Counter.Current;
            Assert.Same(first, Counter.Current);

            // After ResetInstance, the next access returns a different instance.
            Counter.ResetInstance();
            Assert.NotSame(first, Counter.Current);
        }
    }
}
