using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for exponential ease out transitions.</p>
    /// </summary>
    public class ExpoEaseOutTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            // The end is special-cased because 1 - 2^-10 is not 1, so the formula alone never
            // reaches start + change.
            return (relativeTime == duration) ? (startValue + change) : (change * (float)(-Math.Pow(2, -10 * relativeTime / duration) + 1) + startValue);
        }
    }
}
