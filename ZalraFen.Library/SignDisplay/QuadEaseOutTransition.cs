namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for quad ease out transitions.</p>
    /// </summary>
    public class QuadEaseOutTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            float t = relativeTime / duration;
            // At half the duration, -0.5 * (-1.5) gives start + 0.75 * change.
            return -change * t * (t - 2) + startValue;
        }
    }
}
