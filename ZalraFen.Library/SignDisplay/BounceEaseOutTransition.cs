/*
 * Bounce easing that reaches the end value and rebounds in shrinking hops; CalculateEaseOutBounce
 * is static so the bounce-in and in-out easings reuse it.
 */
namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for bounce ease out transitions.</p>
    /// </summary>
    public class BounceEaseOutTransition : IAnimationCalculation
    {
        public static float CalculateEaseOutBounce(float relativeTime, float startValue, float change, float duration)
        {
            relativeTime = relativeTime / duration;
            // Normalized time is split at 1/2.75, 2/2.75 and 2.5/2.75 into four parabolas; 7.5625
            // is 2.75 squared, so the first parabola reaches exactly 1 at t = 1/2.75.
            if (relativeTime < (1 / 2.75))
            {
                return change * (7.5625f * relativeTime * relativeTime) + startValue;
            }
            else if (relativeTime < (2 / 2.75))
            {
                float t = relativeTime - (1.5f / 2.75f);
                return change * (7.5625f * t * t + 0.75f) + startValue;
            }
            else if (relativeTime < (2.5 / 2.75))
            {
                float t = (relativeTime - (2.25f / 2.75f));
                return change * (7.5625f * t * t + 0.9375f) + startValue;
            }
            else
            {
                // At t = 1 the offset is 0.125/2.75, and 7.5625 times its square is 0.015625,
                // which plus 0.984375 gives exactly 1.
                float t = (relativeTime - (2.625f / 2.75f));
                return change * (7.5625f * t * t + 0.984375f) + startValue;
            }
        }

        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            return CalculateEaseOutBounce(relativeTime, startValue, change, duration);
        }
    }
}
