namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for back ease in transitions.</p>
    /// </summary>
    public class BackEaseInTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            float s = 1.70158f;
            float t = relativeTime / duration;
            // The result starts at startValue and ends at start + change. For t below about 0.63
            // the term is negative, so the value dips below start first.
            return change * t * t * ((s + 1) * t - s) + startValue;
        }
    }
}
