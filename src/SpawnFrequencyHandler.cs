/*
 * Decides, from elapsed time passed in each frame, when to spawn next, waiting a random interval
 * between the given millisecond bounds after each spawn.
 */
using System;

namespace GallaVia
{
    public class SpawnFrequencyHandler
    {
        int minInterval, maxInterval;
        Random rnd;

        double timeToNextUpdate = 0;

        public SpawnFrequencyHandler(int minInterval, int maxInterval)
        {
            this.minInterval = minInterval;
            this.maxInterval = maxInterval;

            rnd = new Random();
        }

        public bool SpawnNow(double elapsedSeconds)
        {
            if ((timeToNextUpdate -= elapsedSeconds) < 0)
            {
                // Random.Next excludes the upper bound, so with 500 and 1500 the wait is 0.5 to
                // 1.499 seconds; the negative remainder is added to the draw, so an overshoot of
                // -0.2 turns a 1.0 second draw into 0.8 before bounding.
                double res = rnd.Next(minInterval, maxInterval) / 1000.0;
                // so that it doesn't receive a huge instant boost after a loading screen, for example
                timeToNextUpdate = Mathn.Clamp(0, timeToNextUpdate + res, maxInterval / 1000.0);
                return true;
            }
            else return false;
        }
    }
}
