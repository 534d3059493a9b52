using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for sinusoidal ease out and ease in transitions.</p>
    /// </summary>
    public class SineEaseInOutTransition : IAnimationCalculation
    {

        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {

            // The cosine runs from 1 to -1 over the duration. At half the duration it is 0, giving
            // start + change / 2.
            return -change / 2 * (float)(Math.Cos(Math.PI * relativeTime / duration) - 1) + startValue;
        }
    }
}
