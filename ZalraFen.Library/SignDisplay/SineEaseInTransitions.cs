using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for sinusoidal ease in transitions.</p>
    /// </summary>
    public class SineEaseInTransitions : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            // At time 0 the cosine is 1, so -change + change cancels and startValue is returned.
            return -change * (float)Math.Cos((relativeTime / duration) * (Math.PI / 2)) + change + startValue;
        }
    }
}
