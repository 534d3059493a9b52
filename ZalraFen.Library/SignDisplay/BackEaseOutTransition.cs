namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// <p>Implementation of the AnimationCalculation interface for back ease out transitions.</p>
    /// </summary>
    public class BackEaseOutTransition : IAnimationCalculation
    {
        public float Calculate(float relativeTime, float startValue, float change, float duration)
        {
            float s = 1.70158f;
            // t runs -1 to 0. At t = -1 the bracket is 0 (start), and at t = 0 it is 1 (start +
            // change).
            float t = relativeTime / duration - 1;
            return change * ((t) * t * ((s + 1) * t + s) + 1) + startValue;
        }
    }
}
