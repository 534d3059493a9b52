using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for exponential ease in transitions.</p>
    /// </summary>
    public class ExpoEaseInTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            // Time 0 is special-cased because 2^-10 is about 0.000977, not 0, so the formula alone
            // misses startValue.
            return (relativeTime == 0f) ? startValue : (change * (float)(Math.Pow(2, 10 * (relativeTime / duration - 1))) + startValue);
        }
    }
}
