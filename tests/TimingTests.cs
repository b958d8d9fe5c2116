/*
 * Drives the timing helpers with fixed elapsed times and counts what they report: a repeater, a
 * trigger that resets when read, and two frequency handlers.
 */
using System.Linq;
using Xunit;

namespace GallaVia.Tests
{
    public class TimingTests
    {
        [Fact]
        public void RepeaterInvokesAfterTheDelayOncePerIntervalUpToTheTotal()
        {
            int invokes = 0;
            var repeater = new Repeater(() => invokes++, 3, 1, 2);

            // Elapsed time totaling 4 gives two calls, and no update reports completion. One more
            // step of 5 brings the count to 3 and reports done, and later updates report done
            // without calling again.
            var done = new[] { 1f, 1f, 1f, 0.5f, 0.5f }.Select(elapsed => repeater.Update(elapsed)).ToList();
            Assert.Equal(new[] { false, false, false, false, false }, done);
            Assert.Equal(2, invokes);

            Assert.True(repeater.Update(5));
            Assert.True(repeater.Update(5));
            Assert.Equal(3, invokes);
        }

        [Fact]
        public void TriggerResetsWhenRead()
        {
            var trigger = new Trigger();
            Assert.False(trigger.Get());

            trigger.Set();
            // GetSilently leaves the flag set, but reading Triggered clears it.
            Assert.True(trigger.GetSilently());
            Assert.True(trigger.Triggered);
            Assert.False(trigger.Triggered);

            trigger = new Trigger(true);
            trigger.Reset();
            Assert.False(trigger.GetSilently());
        }

        [Fact]
        public void SpawnFrequencyHandlerSpawnsOncePerInterval()
        {
            var handler = new SpawnFrequencyHandler(250, 250);

            // Eight steps of 0.125 give four spawns, one per 0.25. A single step of 10 spawns only
            // once, so a long gap builds no backlog.
            Assert.Equal(4, Enumerable.Range(0, 8).Count(_ => handler.SpawnNow(0.125)));
            Assert.True(handler.SpawnNow(10));
            Assert.Equal(4, Enumerable.Range(0, 8).Count(_ => handler.SpawnNow(0.125)));
        }

        [Fact]
        public void UpdateFrequencyHandlerUpdatesAtItsFrequency()
        {
            var handler = new UpdateFrequencyHandler(4);

            // At 4 per second, 2 seconds of steps give 8 updates, and after the long step, 0.5
            // seconds gives 2.
            Assert.Equal(8, Enumerable.Range(0, 16).Count(_ => handler.UpdateNow(0.125)));
            Assert.True(handler.UpdateNow(10));
            Assert.Equal(2, Enumerable.Range(0, 4).Count(_ => handler.UpdateNow(0.125)));
            Assert.Equal(0.25, handler.Delay.TotalSeconds);
        }
    }
}
