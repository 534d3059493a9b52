/*
 * Exponential ease in and out over two halves of the duration.
 */
using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for exponential ease out and ease in transitions.</p>
    /// </summary>
    public class ExpoEaseInOutTransitions : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            float result = 0f;
            // The exact endpoint returns are needed because at t = 0 the formula gives change / 2
            // * 2^-10, not zero, so it never lands exactly on startValue.
            if (relativeTime == 0f)
                return startValue;
            if (relativeTime == duration)
                return startValue + change;
			// At the midpoint t = 1, both branches give change / 2 + startValue.
			if ((relativeTime /= duration / 2) < 1) 
				result = change / 2 * (float)(Math.Pow(2, 10 * (relativeTime - 1))) + startValue;
			else 
				result = change / 2 * (float)(-Math.Pow(2, -10 * --relativeTime) + 2) + startValue;
			return result;
        }
    }
}
