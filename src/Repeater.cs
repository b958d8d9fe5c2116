/*
 * Fires a callback a set number of times at a fixed interval after an optional delay, advanced by
 * elapsed time passed to Update.
 */
using System;

namespace GallaVia
{
    public class Repeater
    {
        public event Action OnRepeat;
        public float TotalInvokes { get; private set; }
        public float Interval { get; private set; }
        public float Delay { get; private set; }
        public float ElapsedTime { get; private set; }
        public int ElapsedInvokes { get; private set; }
        
        public Repeater(Action onRepeat, float totalInvokes, float interval, float delay = 0)
        {
            OnRepeat += onRepeat;
            TotalInvokes = totalInvokes;
            Interval = interval;
            Delay = delay;
            
            ElapsedTime = -delay;
            ElapsedInvokes = 0;
        }

        public bool Update(float elapsedSeconds)
        {
            ElapsedTime += elapsedSeconds;
            // At most one call per Update: with Interval 2 and Delay 1, ElapsedTime reaches 2
            // after 3 seconds and 2/2 = 1 exceeds 0 invokes, so the first call fires; if several
            // intervals pass at once, later updates catch up one by one.
            if (((int)(ElapsedTime / Interval) > ElapsedInvokes) && ElapsedInvokes < TotalInvokes)
                Invoke();

            return ElapsedInvokes >= TotalInvokes;
        }

        private void Invoke()
        {
            OnRepeat();
            ElapsedInvokes++;
        }
    }
}
