using System;

namespace GallaVia
{
    public class UpdateFrequencyHandler
    {
        public double Frequency
        {
            // Frequency and Delay are one value: frequency 4 means a Delay of 0.25 s. Frequency 0
            // gives infinite seconds, which TimeSpan.FromSeconds rejects with OverflowException.
            get => 1 / Delay.TotalSeconds; 
            set => Delay = TimeSpan.FromSeconds(1 / value); 
        }
        public TimeSpan Delay { get; set; }
        /// <summary>
        /// Starts at 0, so the first call with positive elapsed time updates at once. Reset
        /// restores this.
        /// </summary>
        public double RemainingTime { get; set; }

        public UpdateFrequencyHandler(double frequency)
        {
            Frequency = frequency;
        }
        public UpdateFrequencyHandler(TimeSpan delay)
        {
            Delay = delay;
        }

        public bool UpdateNow(double elapsedSeconds)
        {
            // if DelayTime was 10 s and elapsed is 2, then -= would be 8 s 
            if ((RemainingTime -= elapsedSeconds) < 0) 
            {
                // so that it doesn't receive a huge instant boost after a loading screen, for example
                RemainingTime = Mathn.Clamp(0, RemainingTime + Delay.TotalSeconds, Delay.TotalSeconds);
                return true;
            }
            else return false;
        }
        public bool UpdateNow(TimeSpan elapsedTime) => UpdateNow(elapsedTime.TotalSeconds);

        public void Reset() => RemainingTime = 0;
    }
}
