namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// An easing: the value at a time between a start value and start value plus change.
    /// </summary>
    public interface IAnimationCalculation
    {
        /// <summary>
        /// relativeTime and duration share one unit. Every implementation here returns startValue
        /// at relativeTime 0.
        /// </summary>
        float Calculate(float relativeTime, float startValue, float change, float duration);
    }
}
