/*
 * Holds an angle in degrees and turns it into Radians only through an explicit cast, multiplying
 * by Mathn.Deg2Rad.
 */
namespace GallaVia
{
    /// <summary>
    /// An angle in degrees.
    /// </summary>
    public struct Degrees
    {
        private readonly float value;

        public Degrees(float value) => this.value = value;

        public static explicit operator Radians(Degrees degrees) => new Radians(degrees.value * Mathn.Deg2Rad);
    }
}
