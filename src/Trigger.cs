/*
 * A one-shot flag: reading Triggered or calling Get returns true once and clears it, while
 * GetSilently reads it without clearing.
 */
namespace GallaVia
{
    public class Trigger
    {
        bool triggered;

        public bool Triggered
        {
            get
            {
                if (triggered)
                {
                    triggered = false;
                    return true;
                }
                else
                    return false;
            }
            set => triggered = value;
        }

        public bool Get() => Triggered;
        public bool GetSilently() => triggered;
        public void Set() => triggered = true;
        public void Set(bool value) => triggered = value;
        public void Reset() => triggered = false;

        /// <summary>
        /// Starts set when startTriggered is true, so the first Get then returns true.
        /// </summary>
        public Trigger(bool startTriggered = false) => triggered = startTriggered;
    }
}
