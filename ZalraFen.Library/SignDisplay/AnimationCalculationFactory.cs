using System;
using System.Collections.Generic;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Maps an animation's transition name to its easing.
    /// </summary>
    public static class AnimationCalculationFactory
    {
        /// <summary>
        /// Keys match case-insensitively, so "EaseInQuad" and "easeinquad" pick the same easing.
        /// Each value is a factory, so every lookup returns a new instance and no two animations
        /// share one. Adding a transition needs a new entry here; names without one fall back to
        /// linear in Create.
        /// </summary>
        private static readonly Dictionary<string, Func<IAnimationCalculation>> Transitions =
            new Dictionary<string, Func<IAnimationCalculation>>(StringComparer.OrdinalIgnoreCase)
            {
                { "linear", () => new LinearTransition() },
                { "easeInQuad", () => new QuadEaseInTransition() },
                { "easeOutQuad", () => new QuadEaseOutTransition() },
                { "easeInOutQuad", () => new QuadEaseInOutTransition() },
                { "easeInCubic", () => new CubicEaseInTransition() },
                { "easeOutCubic", () => new CubicEaseOutTransition() },
                { "easeInOutCubic", () => new CubicEaseInOutTransition() },
                { "easeInQuart", () => new QuartEaseInTransitions() },
                { "easeOutQuart", () => new QuartEaseOutTransitions() },
                { "easeInOutQuart", () => new QuartEaseInOutTransitions() },
                { "easeInQuint", () => new QuintEaseInTransitions() },
                { "easeOutQuint", () => new QuintEaseOutTransition() },
                { "easeInOutQuint", () => new QuintEaseInOutTransitions() },
                { "easeInSine", () => new SineEaseInTransitions() },
                { "easeOutSine", () => new SineEaseOutTransitions() },
                { "easeInOutSine", () => new SineEaseInOutTransition() },
                { "easeInExpo", () => new ExpoEaseInTransition() },
                { "easeOutExpo", () => new ExpoEaseOutTransition() },
                { "easeInOutExpo", () => new ExpoEaseInOutTransitions() },
                { "easeInCirc", () => new CircularEaseInTransition() },
                { "easeOutCirc", () => new CircularEaseOutTransition() },
                { "easeInOutCirc", () => new CircularEaseInOutTransition() },
                { "easeInElastic", () => new ElasticEaseInTransition() },
                { "easeOutElastic", () => new ElasticEaseOutTransition() },
                { "easeInOutElastic", () => new ElasticEaseInOutTransition() },
                { "easeInBack", () => new BackEaseInTransition() },
                { "easeOutBack", () => new BackEaseOutTransition() },
                { "easeInOutBack", () => new BackEaseInOutTransition() },
                { "easeInBounce", () => new BounceEaseInTransition() },
                { "easeOutBounce", () => new BounceEaseOutTransition() },
                { "easeInOutBounce", () => new BounceEaseInOutTransition() }
            };

        /// <summary>
        /// Gets the easing for a transition name; an unknown or missing name moves linearly.
        /// </summary>
        /// <param name="transition">The transition name.</param>
        public static IAnimationCalculation Create(string transition)
        {
            Func<IAnimationCalculation> create;
            // Null is checked first because TryGetValue throws ArgumentNullException on a null
            // key. Any name not in the table also gets linear rather than failing.
            return transition != null && Transitions.TryGetValue(transition, out create) ? create() : new LinearTransition();
        }
    }
}
