namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for quartic ease out transitions.</p>
    /// </summary>
    public class QuartEaseOutTransitions : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            // At half the duration, t = -0.5 gives start + 0.9375 * change.
            float t = relativeTime / duration - 1;
            return -change * (t * t * t * t - 1) + startValue;
        }
    }
}
