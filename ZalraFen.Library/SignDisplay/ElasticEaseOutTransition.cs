/*
 * Elastic ease-out: the value jumps toward the end and oscillates around it with exponentially
 * shrinking swings.
 */
using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for elastic ease out transitions.</p>
    /// </summary>
    public class ElasticEaseOutTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            if (relativeTime == 0f)
                return startValue;

            if ((relativeTime /= duration) == 1)
                return startValue + change;

            float p = duration * 0.3f;
            float a = change;
            float s = p / 4;

            // Just after t = 0, 2^(-10t) is near 1 and the sine is near -1, so the result starts
            // near -change + change + startValue = startValue.
            return (float)(a * Math.Pow(2, -10 * relativeTime) * Math.Sin((relativeTime * duration - s) * (2 * Math.PI) / p)) + change + startValue;
        }
    }
}
