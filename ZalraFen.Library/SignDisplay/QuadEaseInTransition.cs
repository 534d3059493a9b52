namespace ZalraFen.Library.SignDisplay
{
     /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for quad ease in transitions.</p>
    /// </summary>
    public class QuadEaseInTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            // At half the duration, t = 0.5 gives start + 0.25 * change.
            float t = relativeTime / duration;
            return change * t * t + startValue;
        }
    }
}
