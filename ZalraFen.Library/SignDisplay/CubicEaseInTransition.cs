namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for cubic ease in transitions.</p>
    /// </summary>
    public class CubicEaseInTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            // At half the duration, t = 0.5 gives start + 0.125 * change.
            float t = relativeTime / duration;
            return change * t * t * t + startValue;
        }
    }
}
