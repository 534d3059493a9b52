/*
 * Back easing over two halves of the duration: the first half dips below startValue before rising,
 * and the second half overshoots the end before settling on it.
 */
namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for back ease in and ease out transitions.</p>
    /// </summary>
    public class BackEaseInOutTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            float s = 1.70158f;
            float t = relativeTime / (duration / 2);
            float s2 = s * 1.525f;
            float result = 0;
            // At relativeTime = duration, t = 2 and postFix = 0, so the result is change / 2 * 2 +
            // startValue, exactly the end value.
            if (t < 1)
            {
                result = change / 2 * (t * t * ((s2 + 1) * t - s2)) + startValue;
            }
            else
            {
                float postFix = t - 2;
                result = change / 2 * ((postFix) * postFix * ((s2 + 1) * postFix + s2) + 2) + startValue;
            }
            return result;
        }
    }
}
