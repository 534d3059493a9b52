namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for quad ease out and ease in transitions.</p>
    /// </summary>
    public class QuadEaseInOutTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            float result = 0f;
            // t counts half-durations. The first half eases in to startValue + change/2, and the
            // second half eases out to startValue + change at t = 2.
            float t = relativeTime / (duration / 2);
            float tMinusOne = t - 1;
            if (t < 1)
                result = change / 2 * t * t + startValue;
            else
                result = -change / 2 * ((tMinusOne) * (tMinusOne - 2) - 1) + startValue;
            return result;
        }
    }
}
