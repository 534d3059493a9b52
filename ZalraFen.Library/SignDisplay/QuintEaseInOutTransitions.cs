namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for quintic ease out and ease in transitions.</p>
    /// </summary>
    public class QuintEaseInOutTransitions : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            // t runs 0 to 2. At t = 1, the second branch gives (-1 + 2) / 2, so start + change /
            // 2, which matches the first half's end.
            float t = relativeTime / (duration / 2);
            float tMinusTwo = t - 2;
            float result = 0;
            if (t < 1)
                result = change / 2 * t * t * t * t * t + startValue;
            else
                result = change / 2 * (tMinusTwo * tMinusTwo * tMinusTwo * tMinusTwo * tMinusTwo + 2) + startValue;
            return result;
        }
    }
}
