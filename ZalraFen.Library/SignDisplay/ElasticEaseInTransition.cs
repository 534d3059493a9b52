/*
 * Elastic ease-in: the oscillation around startValue grows exponentially until the value reaches
 * the end.
 */
using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for elastic ease in transitions.</p>
    /// </summary>
    public class ElasticEaseInTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            if (relativeTime == 0f)
                return startValue;

            if ((relativeTime /= duration) == 1)
                return startValue + change;

            float a = change;
            float p = duration * (float)(.3);
            float s = p / 4;
            // The pre-decrement makes post = t - 1. As t nears 1 the sine term nears -1, so the
            // negated product nears a and the result reaches startValue + change.
            float post = --relativeTime;
            return -(float)(a * Math.Pow(2, 10 * (post)) * Math.Sin(((post) * duration - s) * (2 * Math.PI) / p)) + startValue;
        }
    }
}
