/*
 * Circular easing in two halves of the duration: one quarter circle starts slowly, and the other
 * slows into the end value.
 */
using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for circular ease out and ease in transitions.</p>
    /// </summary>
    public class CircularEaseInOutTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            float t = relativeTime / (duration / 2);
            float tMinusTwo = t - 2;
            float result = 0;
            // At the midpoint t = 1 the second branch runs with tMinusTwo = -1, giving change / 2
            // + startValue.
            if (t < 1)
            {
                result = -change / 2 * (float)(Math.Sqrt(1 - t * t) - 1) + startValue;
            }
            else
            {
                result = change / 2 * (float)(Math.Sqrt(1 - tMinusTwo * tMinusTwo) + 1) + startValue;
            }
            return result;
        }
    }
}
