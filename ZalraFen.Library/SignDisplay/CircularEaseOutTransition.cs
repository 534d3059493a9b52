using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for circular ease out transitions.</p>
    /// </summary>
    public class CircularEaseOutTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            // t runs from -1 to 0. At the end the root is 1, which gives startValue + change.
            float t = relativeTime / duration - 1;
            return change * (float)Math.Sqrt(1 - t * t) + startValue;
        }
    }
}
