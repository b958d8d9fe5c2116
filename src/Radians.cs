namespace GallaVia
{
    /// <summary>
    /// An angle in radians.
    /// </summary>
    public struct Radians
    {
        private readonly float value;

        public Radians(float value) => this.value = value;

        public static explicit operator float(Radians radians) => radians.value;
    }
}
