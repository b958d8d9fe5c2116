/*
 * Runs actions or task-returning functions with at most a fixed number in flight, the list's
 * capacity. Enqueueing adds a task while there is room, and otherwise polls under a lock until
 * some task has completed and starts the new work in its slot; the enqueue call finishes once the
 * work is started, not when it ends. WaitAll awaits every slot, and the static RunAll helpers feed
 * a sequence through a new pool sized to the processor count, then wait for all of it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GallaVia
{
    /// <summary>
    /// Execute a collection of tasks in a queue of a given capacity of concurrent operations. 
    /// Defaults to number of machine's virtual processor cores. 
    /// </summary>
    public class TaskPool
    {
        protected volatile List<Task> taskList;

        /// <summary>
        /// Static, so every TaskPool instance serializes on the same lock.
        /// </summary>
        protected static object QueueLock { get; } = new object();
        public IEnumerable<Task> TaskList => taskList;
        protected int Count => taskList.Count;
        /// <summary>
        /// Tasks are added only while Count is below Capacity, so the list never grows past the
        /// capacity it was created with.
        /// </summary>
        public int Capacity => taskList.Capacity;

        // Creates a task pool with size of the number of processor cores
        public TaskPool() : this(Environment.ProcessorCount) { }

        // Creates a task pool with the specified capacity
        public TaskPool(int capacity) => taskList = new List<Task>(capacity);

        // Enqueues a task, waiting for a finished task if the queue is full
        [Obsolete("Use EnqueueTaskAsync().Wait() instead")]
        public void EnqueueTask(Action action, int retryInterval = 1) => EnqueueTaskAsync(action, retryInterval).Wait();

        /// <summary>
        /// Blocks the calling thread until the function has been given a slot.
        /// </summary>
        [Obsolete("Use EnqueueTaskAsync().Wait() instead")]
        public void EnqueueTask(Func<Task> func, int retryInterval = 1) => EnqueueTaskAsync(func, retryInterval).Wait();

        public async Task EnqueueTaskAsync(Action action, int retryInterval = 1)
        {
            lock (QueueLock)
            {
                // If there's spare capacity
                if (Count < Capacity)
                {
                    taskList.Add(Task.Run(action));
                    return;
                }
            }

            // No room was free, so slots are scanned every retryInterval milliseconds for a
            // finished task; the lock is released during the delay so other enqueuers can take it.
            while (true)
            {
                lock (QueueLock)
                {
                    // Starts a new task when one finishes
                    var index = taskList.FindIndex(t => t.IsCompleted);
                    if (index >= 0)
                    {
                        // A faulted task is not dropped: it is combined with the new one through
                        // Task.WhenAll, so its exception still surfaces from WaitAll while the
                        // slot tracks the new work.
                        taskList[index] = taskList[index].IsFaulted ? Task.WhenAll(taskList[index], Task.Run(action)) : Task.Run(action);
                        break;
                    }
                }
                await Task.Delay(retryInterval);
            }
        }

        public async Task EnqueueTaskAsync(Func<Task> func, int retryInterval = 1)
        {
            lock (QueueLock)
            {
                // If there's spare capacity
                if (Count < Capacity)
                {
                    // Task.Run with a Func<Task> returns a proxy for the inner task, so the slot
                    // stays occupied until the function's own task finishes, not just until its
                    // first await.
                    taskList.Add(Task.Run(func));
                    return;
                }
            }

            while (true)
            {
                lock (QueueLock)
                {
                    // Starts a new task when one finishes
                    var index = taskList.FindIndex(t => t.IsCompleted);
                    if (index >= 0)
                    {
                        taskList[index] = taskList[index].IsFaulted ? Task.WhenAll(taskList[index], Task.Run(func)) : Task.Run(func);
                        break;
                    }
                }
                await Task.Delay(retryInterval);
            }
        }

        public async Task EnqueueTaskAsync(IEnumerable<Action> actions, int retryInterval = 1)
        {
            foreach (var action in actions)
            {
                await EnqueueTaskAsync(action, retryInterval);
                // A fixed 10 ms pause follows each enqueue, whether or not room is free.
                await Task.Delay(10);
            }
        }

        public async Task EnqueueTaskAsync(IEnumerable<Func<Task>> funcs, int retryInterval = 1)
        {
            foreach (var func in funcs)
            {
                await EnqueueTaskAsync(func, retryInterval);
                await Task.Delay(10);
            }
        }

        /// <summary>
        /// Awaits the slots present at the time of the call; work enqueued afterwards is not
        /// included.
        /// </summary>
        public Task WaitAll() => Task.WhenAll(TaskList.Where(t => t != null));

        public static async Task RunAll<T>(IEnumerable<T> enumerable, Action<T> action)
        {
            // A null sequence or delegate returns at once without running anything.
            if (enumerable == null || action == null) return;

            // Each call builds a fresh pool, so separate RunAll calls do not share capacity,
            // though they share the static lock.
            var pool = new TaskPool();
            foreach (var t in enumerable)
                await pool.EnqueueTaskAsync(() => action(t));

            await pool.WaitAll();
        }

        public static async Task RunAll<T>(IEnumerable<T> enumerable, Action<T> action, Action<int> indexAction)
        {
            if (enumerable == null || action == null) return;

            var pool = new TaskPool();
            int index = 0;
            foreach (var t in enumerable)
            {
                await pool.EnqueueTaskAsync(() => action(t));
                // indexAction receives a 1-based count after each item has been started, not
                // finished, so with 3 items it sees 1, 2, 3 before WaitAll.
                indexAction(++index);
            }

            await pool.WaitAll();
        }

        public static async Task RunAll<T>(IEnumerable<T> enumerable, Func<T, Task> func)
        {
            if (enumerable == null || func == null) return;

            var pool = new TaskPool();
            foreach (var t in enumerable)
                await pool.EnqueueTaskAsync(async () => await func(t));

            await pool.WaitAll();
        }

        public static async Task RunAll<T>(IEnumerable<T> enumerable, Func<T, Task> func, Action<int> indexAction)
        {
            if (enumerable == null || func == null) return;

            var pool = new TaskPool();
            int index = 0;
            foreach (var t in enumerable)
            {
                await pool.EnqueueTaskAsync(async () => await func(t));
                indexAction(++index);
            }

            await pool.WaitAll();
        }
    }
}
