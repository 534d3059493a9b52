namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for bounce ease in and ease out transitions.</p>
    /// </summary>
    public class BounceEaseInOutTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            // Time is doubled so each half plays a full bounce-out over half the change. For
            // example, at duration/4 the mirrored call gets time duration/2.
            if (relativeTime < duration / 2)
            {
                return ((change - BounceEaseOutTransition.CalculateEaseOutBounce(duration - relativeTime * 2, 0, change, duration)) * 0.5f + startValue);
            }
            else
            {
                return (BounceEaseOutTransition.CalculateEaseOutBounce(relativeTime * 2 - duration, 0, change, duration) * 0.5f + change * 0.5f + startValue);
            }
        }
    }
}
