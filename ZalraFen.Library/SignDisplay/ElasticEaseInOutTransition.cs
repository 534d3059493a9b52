/*
 * Elastic easing in two halves: the value swings with growing amplitude toward the midpoint, then
 * with shrinking amplitude around the end value.
 */
using ZalraFen.Library.SignDisplay;
using System;
namespace ZalraFen.Library.SignDisplay { 
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for elastic ease in and ease out transitions.</p>
    /// </summary>
    public class ElasticEaseInOutTransition : IAnimationCalculation
{
	public float Calculate(float relativeTime, float startValue, float change, float duration)
    {
		float result = 0f;
		if (relativeTime == 0f)
			return startValue;
		
		float t = relativeTime / (duration / 2);
		if (t == 2) 
			return startValue + change;
		
		// p is the oscillation period, 0.45 of the duration; s = p / 4 shifts the sine so that it
		// equals -1 at t = 1; a sets the size of the swings.
		float p = duration * (.3f + .15f);
		float a = change;
		float s = p / 4;
		float pPrefix = t - 1;
		if (t < 1)
		{
	        result = (float)(-.5 * (a * Math.Pow(2, 10 * (pPrefix)) * Math.Sin(((pPrefix) * duration - s) * (2.0 * Math.PI) / p)) + startValue);
		}
        else
        {
			result = (float)(a * Math.Pow(2, -10 * (pPrefix)) * Math.Sin(((pPrefix) * duration - s) * (2.0 * Math.PI) / p) * .5 + change + startValue);
		}
		return result;
    }
}
}
