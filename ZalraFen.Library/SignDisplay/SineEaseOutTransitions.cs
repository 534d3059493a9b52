using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for sinusoidal ease out transitions.</p>
    /// </summary>
    public class SineEaseOutTransitions : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            // At half the duration, sin(pi / 4) gives about start + 0.707 * change.
            return change * (float)Math.Sin((relativeTime / duration) * (Math.PI / 2)) + startValue;

        }
    }
}
