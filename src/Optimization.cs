using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace GallaVia
{
    public static class Optimization
    {
        /// <summary>
        /// Runs synchronously the provided method once as JIT warm-up, then [reps] times as benchmark, returning each time individually.
        /// </summary>
        public static long[] Measure(int reps, Action action)
        {
            // This warm-up call is not timed, so first-call JIT cost stays out of the results.
            // With reps 0 it still runs once and returns an empty array.
            action.Invoke();

            var stopwatch = new Stopwatch();
            var results = new long[reps];

            for (int i = 0; i < reps; i++)
            {
                stopwatch.Restart();
                action.Invoke();
                stopwatch.Stop();

                // These are Stopwatch ticks, not TimeSpan ticks. Divide by Stopwatch.Frequency to
                // get seconds.
                results[i] = stopwatch.ElapsedTicks;
            }

            return results;
        }

        /// <summary>
        /// Runs asynchronously the provided method once as JIT warm-up, then [reps] times as benchmark, returning each time individually.
        /// </summary>
        public static async Task<long[]> MeasureAsync(int reps, Action action)
        {
            // The warm-up runs on the caller's thread. The timed runs below include Task.Run
            // scheduling overhead.
            action.Invoke();

            var stopwatch = new Stopwatch();
            var results = new long[reps];

            for (int i = 0; i < reps; i++)
            {
                stopwatch.Restart();
                await Task.Run(action);
                stopwatch.Stop();

                results[i] = stopwatch.ElapsedTicks;
            }

            return results;
        }

        /// <summary>
        /// Runs asynchronously the provided method once as JIT warm-up, then [reps] times as benchmark, for a number [taskCount] of concurrent tasks, returning each task's, and each time individually.
        /// </summary>
        public static async Task<long[][]> MeasureAsync(int reps, int taskCount, Action action)
        {
            // All measurements start before any is awaited, so they run concurrently, each with
            // its own warm-up. WhenAll keeps the start order in the result.
            var tasks = new System.Collections.Generic.List<Task<long[]>>(taskCount);

            for (int i = 0; i < taskCount; i++)
                tasks.Add(Optimization.MeasureAsync(reps, action));

            return await Task.WhenAll(tasks);
        }
    }
}
