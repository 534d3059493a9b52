using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for circular ease in transitions.</p>
    /// </summary>
    public class CircularEaseInTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            // t runs from 0 to 1. At t = 1 the root is 0, which gives startValue + change.
            float t = relativeTime / duration;
            return -change * (float)(Math.Sqrt(1 - t * t) - 1) + startValue;
        }
    }
}
