namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for quintic ease in transitions.</p>
    /// </summary>
    public class QuintEaseInTransitions : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            // At half the duration, t = 0.5 gives start + 0.03125 * change.
            float t = relativeTime / duration;
            return change * t * t * t * t *t + startValue;
        }
    }
}
