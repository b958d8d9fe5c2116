namespace GallaVia
{
    /// <summary>
    /// An inclusive range of whole numbers, from <see cref="Min"/> to <see cref="Max"/>.
    /// </summary>
    public struct Bounds
    {
        public int Min { get; }
        public int Max { get; }

        public Bounds(int min, int max)
        {
            Min = min;
            Max = max;
        }
    }
}
