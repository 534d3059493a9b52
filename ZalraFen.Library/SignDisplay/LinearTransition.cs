namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for linear transitions.</p>
    /// </summary>
    public class LinearTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            // Example: change 40, relativeTime 250, duration 1000 gives start + 10. A zero
            // duration divides by zero.
            return change * relativeTime / duration + startValue;
        }
    }
}
