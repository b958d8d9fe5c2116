/*
 * One-dimensional kinematics for constant velocity and constant acceleration. Accelerate extension
 * overloads move a speed toward a target by at most acceleration times elapsed time.
 */
namespace GallaVia.Physics
{
    public static class Physics
    {
        // Velocity can't be Zero if you want something to happen
        public static float GetVelocity(float deltaPos, float deltaTime) { return deltaPos / deltaTime; } // [Linear VUA]
        /// <summary>
        /// v = v0 + a*t. For example, v0 = 2, a = 4, t = 3 gives 14.
        /// </summary>
        public static float GetVelocity(float startVelocity, float acceleration, float deltaTime) { return startVelocity + acceleration * deltaTime; }

        public static float GetPositionAfter(float startPos, float velocity, float deltaTime) { return startPos + velocity * deltaTime; } // [Linear PUV]
        public static float GetPositionAfter(float startPos, float startVelocity, float acceleration, float deltaTime)
        {
            // x = x0 + v0*t + a*t²/2. For example, x0 = 0, v0 = 2, a = 4, t = 3 gives 0 + 6 + 18 =
            // 24.
            return startPos + startVelocity * deltaTime + acceleration * deltaTime * deltaTime / 2;
        }

        // Acceleration can't be Zero if you want something to happen
        public static float GetTimeToPosition(float startPos, float velocity, float targetPos) { return (targetPos - startPos) / velocity; } // [Linear t]
        public static float GetTimeToPosition(float startPos, float startVelocity, float acceleration, float targetPos)
        {
            // Takes the + root of a*t²/2 + v0*t + (x0 - target) = 0. Tracing x0 = 0, v0 = 2, a =
            // 4, target = 24: the discriminant is 4 + 192 = 196, its root is 14, and (-2 + 14)/4 =
            // 3. A negative discriminant makes Math.Sqrt return NaN.
            double absoluteTime = (-startVelocity + System.Math.Sqrt(startVelocity * startVelocity - 2 * acceleration * (startPos - targetPos))) / acceleration;
            // Only the magnitude of the time is returned.
            return (float)System.Math.Abs(absoluteTime);
        }

        public static float GetAcceleration(float deltaVelocity, float deltaTime) { return deltaVelocity / deltaTime; }

        public static int Accelerate(this int currentSpeed, int desiredSpeed, int acceleration, int elapsedSeconds)
        {
            // The change is bounded to plus or minus acceleration*elapsedSeconds. For example,
            // current 10, desired 50, acceleration 5, 3 seconds: the delta of 40 is cut to 15,
            // giving 25. From 48 the delta is 2, so the result lands exactly on 50.
            return currentSpeed + Mathn.Clamp(desiredSpeed - currentSpeed, -acceleration * elapsedSeconds, acceleration * elapsedSeconds);
        }
        public static long Accelerate(this long currentSpeed, long desiredSpeed, long acceleration, long elapsedSeconds)
        {
            return currentSpeed + Mathn.Clamp(desiredSpeed - currentSpeed, -acceleration * elapsedSeconds, acceleration * elapsedSeconds);
        }
        public static float Accelerate(this float currentSpeed, float desiredSpeed, float acceleration, float elapsedSeconds)
        {
            return currentSpeed + Mathn.Clamp(desiredSpeed - currentSpeed, -acceleration * elapsedSeconds, acceleration * elapsedSeconds);
        }
        public static double Accelerate(this double currentSpeed, double desiredSpeed, double acceleration, double elapsedSeconds)
        {
            return currentSpeed + Mathn.Clamp(desiredSpeed - currentSpeed, -acceleration * elapsedSeconds, acceleration * elapsedSeconds);
        }
    }
}
