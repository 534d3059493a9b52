namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for bounce ease in transitions.</p>
    /// </summary>
    public class BounceEaseInTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            // This mirrors ease-out by running time backwards. At relativeTime 0 the inner call
            // returns change, so the result is startValue.
            return change - BounceEaseOutTransition.CalculateEaseOutBounce(duration - relativeTime, 0, change, duration) + startValue;
        }
    }
}
