/*
 * Floats count as equal when their absolute difference is at most the tolerance, inclusive.
 */
namespace Jalrinor.Maths
{
    public class MathHelper
    {
        public static bool Equal(float a, float b, float tolerance)
        {
            return System.Math.Abs(a - b) <= tolerance;
        }
    }
}
