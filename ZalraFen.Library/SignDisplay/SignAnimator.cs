/*
 * Fits a sign's canvas onto a render target and works out where each layer should be drawn at a
 * given moment of the sign's animation timeline. Initialize reads the sign's frame rate,
 * orientation and the configured display rotation, and stores a uniform scale factor, a rotation
 * scale factor and centring offsets. GetAnimatedValues starts from a layer's own position and
 * style, applies every keyframe animation that has started for that layer, then maps the canvas
 * coordinates to render target pixels using the stored scale and offsets. Initialize must run
 * before the other methods, because they read the frame rate and scale it sets.
 */
namespace ZalraFen.Library.SignDisplay
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;

    using ZalraFen.Library.SerializationObject;

    using SlimDX;

    /// <summary>
    /// <para>The SignAnimator Class.</para>
    /// </summary>
    internal class SignAnimator
    {
        /// <summary>
        /// Holds the render target width.
        /// </summary>
        private readonly float renderTargetWidth;

        /// <summary>
        /// Holds the render target height.
        /// </summary>
        private readonly float renderTargetHeight;

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="SignAnimator"/> class.</para>
        /// </summary>
        /// <param name="renderTargetSize">The render target size.</param>
        public SignAnimator(SizeF renderTargetSize)
        {
            // The one-argument constructor only records the target size; the frame rate and scale
            // stay zero until Initialize is called.
            this.renderTargetWidth = renderTargetSize.Width;
            this.renderTargetHeight = renderTargetSize.Height;
        }

        /// <summary>
        /// Rejects a null sign and then computes the scale, offsets and frame rate immediately, so
        /// the instance is ready for GetAnimatedValues.
        /// </summary>
        public SignAnimator(SizeF renderTargetSize, Sign sign)
            : this(renderTargetSize)
        {
            if (sign == null)
            {
                throw new ArgumentNullException("sign");
            }
            this.Initialize(sign);
        }

        /// <summary>
        /// Uniform canvas-to-target multiplier chosen so the whole canvas fits inside the target
        /// with its aspect ratio kept.
        /// </summary>
        public float DisplayScaleFactor { get; private set; }

        /// <summary>
        /// Extra multiplier, relative to DisplayScaleFactor, that makes the canvas fit once it is
        /// turned by 90 or 270 degrees; it is 1 for any other rotation.
        /// </summary>
        public float ScaleFactorForRotation { get; private set; }

        /// <summary>
        /// Horizontal centring margin in target pixels; it is non-zero only when the canvas is
        /// height-limited, and is added to every Left value.
        /// </summary>
        public float OffsetX { get; private set; }

        public float OffsetY { get; private set; }


        /// <summary>
        /// Frames per second read from the sign's animations; ConvertFrameToMilliseconds divides by
        /// it.
        /// </summary>
        public float FramesPerSecondSetting { get; private set; }

        /// <summary>
        /// Example on a 1920x1080 target with a 1000x1000 canvas: ratioWidth is 1.92 and
        /// ratioHeight is 1.08, so the scale is 1.08, the drawn canvas is 1080 wide and OffsetX is
        /// (1920 - 1080) / 2 = 420.
        /// </summary>
        public void Initialize(Sign sign)
        {
            this.FramesPerSecondSetting = sign.Animations.FramePerSecond;
            float scaleFactorForRotation = 0.0f;

            // Get sign dimensions taking into account orientation
            var signWidth = sign.CanvasWidth;
            var signHeight = sign.CanvasHeight;

            // A portrait sign swaps the canvas dimensions, so the fit is calculated against the
            // sign as it is displayed.
            if (!string.IsNullOrWhiteSpace(sign.Orientation) && sign.Orientation.Equals("portrait", StringComparison.OrdinalIgnoreCase))
            {
                signWidth = sign.CanvasHeight;
                signHeight = sign.CanvasWidth;
            }

            // Calculate possible factors to scale sign to the width and height of display
            var ratioWidth = this.renderTargetWidth / signWidth;
            var ratioHeight = this.renderTargetHeight / signHeight;

            // Pick the smallest scale factor to preserve aspect ratio
            var scaleFactor = Math.Min(ratioWidth, ratioHeight);

            // Special case to calculate scale factor for rotations
            if (ZalrafenStateManager.Instance.Configuration.SignageRotation == 90 || ZalrafenStateManager.Instance.Configuration.SignageRotation == 270)
            {
                // With a quarter turn, the target's width and height trade places. For a 1920x1080
                // canvas on a 1920x1080 target, these ratios are 0.5625 and 1.78; dividing the
                // minimum by the unrotated scale of 1 gives a rotation factor of 0.5625.
                var rotateRatioWidth = this.renderTargetHeight / signWidth;
                var rotateRatioHeight = this.renderTargetWidth / signHeight;

                // To properly fit the canvas rotated, we must calculate the scale factor after the rotation.
                var rotationScale = Math.Min(rotateRatioWidth, rotateRatioHeight);

                // The Scale factor for rotation is relative to the already calculated scale, so we need to divide them together
                // to get an accurate scale.
                scaleFactorForRotation = rotationScale / scaleFactor;
            }
            else
            {
                scaleFactorForRotation = 1;
            }

            // Calculate sign offsets to position it in center of display taking into account display receiver width and height
            float xOffset = 0;
            float yOffset = 0;
            // Only the axis with slack is centred. When both ratios are equal the canvas fills the
            // target exactly and both offsets stay zero. The offsets are computed from the
            // unrotated scale only.
            if (ratioWidth < ratioHeight)
            {
                var heightOfRenderedSign = signHeight * scaleFactor;
                yOffset = (this.renderTargetHeight - heightOfRenderedSign) / 2;
            }
            else if (ratioHeight < ratioWidth)
            {
                var widthOfRenderedSign = signWidth * scaleFactor;
                xOffset = (this.renderTargetWidth - widthOfRenderedSign) / 2;
            }

            this.OffsetX = xOffset;
            this.OffsetY = yOffset;
            this.DisplayScaleFactor = scaleFactor;
            this.ScaleFactorForRotation = scaleFactorForRotation;
        }

        /// <summary>
        /// Throws for a null sign or layer. Layer Left, Top, Width and Height strings must parse as
        /// numbers once any "px" is removed, or the parse throws.
        /// </summary>
        public AnimatedValues GetAnimatedValues(Sign sign, LayerNode layer, long animationTimeMilliseconds)
        {
            if (sign == null)
            {
                throw new ArgumentNullException("sign");
            }
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }

            AnimatedValues result = null;

            // Handle video layers differently
            if (layer.LayerType.Equals("video", StringComparison.OrdinalIgnoreCase))
            {
                // Video layers start with no rotation and a scale of 1, and may size themselves
                // from the canvas through PlaneSize.
                result = GetVideoLayerValues(sign, layer);
            }
            else
            {
                result = GetOriginalValues(layer);
            }
            
            // Create the animationObjectid ie 'item<layerid>'
            var animationObjectid = string.Format(CultureInfo.InvariantCulture, "item{0}", layer.LayerId);
            // Animations are matched to the layer by an object id of "item" followed by the layer
            // id, ignoring case.
            var layerAnimations = sign.Animations.AnimationNode.Where(an => an.ObjectId.Equals(animationObjectid, StringComparison.OrdinalIgnoreCase));
            // Applied in order of start frame, so an animation that started later overwrites the
            // properties an earlier one set.
            var sortedAnimations = layerAnimations.OrderBy(an => an.Start);
            // Animations whose start time is still in the future are skipped entirely and leave
            // the values untouched.
            foreach (var animation in sortedAnimations)
            {
                // Convert start frame to milliseconds
                var startInMilliseconds = this.ConvertFrameToMilliseconds(animation.Start);
                // Make sure we have started this animation.
                if (!(animationTimeMilliseconds < startInMilliseconds))
                {
                    // Convert duration frames to milliseconds
                    var durationInMilliseconds = this.ConvertFrameToMilliseconds(animation.Duration);

                    // Set start values
                    var startLeft = animation.StartStyles.Left;
                    var startTop = animation.StartStyles.Top;
                    var startWidth = animation.StartStyles.Width;
                    var startHeight = animation.StartStyles.Height;
                    var startOpacity = animation.StartStyles.Opacity;
                    var startScale = animation.StartStyles.Scale;
                    var startRotation = animation.StartStyles.Rotation;
                    var startColour = GetColour(animation.StartStyles.BackgroundColor);

                    // Set end values
                    var endLeft = animation.StartStyles.Left;
                    var endTop = animation.StartStyles.Top;
                    var endWidth = animation.StartStyles.Width;
                    var endHeight = animation.StartStyles.Height;
                    var endOpacity = animation.StartStyles.Opacity;
                    var endScale = animation.StartStyles.Scale;
                    var endRotation = animation.StartStyles.Rotation;
                    var endColour = startColour;

                    // Without end styles, the end values equal the start values and the animation
                    // holds its start state. With end styles, any missing end property falls back
                    // to its start value. This ensures an end value is never null where the start
                    // value is set.
                    if (animation.EndStyles != null)
                    {
                        endLeft = animation.EndStyles.Left ?? startLeft;
                        endTop = animation.EndStyles.Top ?? startTop;
                        endWidth = animation.EndStyles.Width ?? startWidth;
                        endHeight = animation.EndStyles.Height ?? startHeight;
                        endOpacity = animation.EndStyles.Opacity ?? startOpacity;
                        endScale = animation.EndStyles.Scale ?? startScale;
                        endRotation = animation.EndStyles.Rotation ?? startRotation;
                        endColour = GetColour(animation.EndStyles.BackgroundColor) ?? startColour;
                    }

                    // Compute how far into the animation we are
                    var timeElapsed = Math.Min(animationTimeMilliseconds - startInMilliseconds, durationInMilliseconds);

                    // timeElapsed is capped at the duration, so the time passed to the calculation
                    // never goes past the animation's end. A zero-length animation takes the other
                    // branch instead of being divided over zero time.
                    if (durationInMilliseconds > 0)
                    {
                        result.Left = CalculateAnimatedValue(result.Left, startLeft, endLeft, timeElapsed, durationInMilliseconds, animation);
                        result.Top = CalculateAnimatedValue(result.Top, startTop, endTop, timeElapsed, durationInMilliseconds, animation);
                        result.Width = CalculateAnimatedValue(result.Width, startWidth, endWidth, timeElapsed, durationInMilliseconds, animation);
                        result.Height = CalculateAnimatedValue(result.Height, startHeight, endHeight, timeElapsed, durationInMilliseconds, animation);
                        result.Opacity = CalculateAnimatedValue(result.Opacity, startOpacity, endOpacity, timeElapsed, durationInMilliseconds, animation);
                        result.Scale = CalculateAnimatedValue(result.Scale, startScale, endScale, timeElapsed, durationInMilliseconds, animation);
                        result.Rotation = CalculateAnimatedValue(result.Rotation, startRotation, endRotation, timeElapsed, durationInMilliseconds, animation);

                        // Calculate colour
                        if (startColour != null)
                        {
                            // Each colour channel is eased on its own from the start colour toward
                            // the end colour, which falls back to the start colour. No colour
                            // change is made when the animation has no start colour.
                            var redValue = animation.AnimationCalculation.Calculate(timeElapsed, startColour.Value.Red, endColour.Value.Red - startColour.Value.Red, durationInMilliseconds);
                            var greenValue = animation.AnimationCalculation.Calculate(timeElapsed, startColour.Value.Green, endColour.Value.Green - startColour.Value.Green, durationInMilliseconds);
                            var blueValue = animation.AnimationCalculation.Calculate(timeElapsed, startColour.Value.Blue, endColour.Value.Blue - startColour.Value.Blue, durationInMilliseconds);
                            var alphaValue = animation.AnimationCalculation.Calculate(timeElapsed, startColour.Value.Alpha, endColour.Value.Alpha - startColour.Value.Alpha, durationInMilliseconds);
                            result.BackgroundColour = new Color4(alphaValue, redValue, greenValue, blueValue);
                        }
                    }
                    else
                    {
                        // A zero-duration animation jumps straight to its end values, but only for
                        // properties that have a start value; other properties keep what they had.
                        result.Left = startLeft == null ? result.Left : endLeft.Value;
                        result.Top = startTop == null ? result.Top : endTop.Value;
                        result.Width = startWidth == null ? result.Width : endWidth.Value;
                        result.Height = startHeight == null ? result.Height : endHeight.Value;
                        result.Opacity = startOpacity == null ? result.Opacity : endOpacity;
                        result.Scale = startScale == null ? result.Scale : endScale;
                        result.Rotation = startRotation == null ? result.Rotation : endRotation;
                        result.BackgroundColour = startColour == null ? result.BackgroundColour : endColour;
                    }
                }
            }

            // Rescale the values
            result.Left = result.Left * this.DisplayScaleFactor;
            result.Top = result.Top * this.DisplayScaleFactor;
            result.Width = result.Width * this.DisplayScaleFactor;
            result.Height = result.Height * this.DisplayScaleFactor;

            // Add calculations for display size
            result.Left += this.OffsetX;
            // Only position and size are converted to target pixels. Opacity, Scale and Rotation
            // pass through unchanged.
            result.Top += this.OffsetY;

            // Example with scale 1.08 and OffsetX 420: a canvas Left of 100 becomes 100 * 1.08 +
            // 420 = 528.
            return result;
        }

        /// <summary>
        /// Returns the animated values of the layer's parent group. It returns null when Parent
        /// does not parse as an integer, when the layer is itself a group, or when no layer has
        /// that id. The first layer with the matching id is used.
        /// </summary>
        public AnimatedValues GetGroupAnimatedValues(Sign sign, LayerNode layer, long animationTimeMilliseconds)
        {
            AnimatedValues result = null;
            int groupLayerId;

            // Make sure layer has a parent and is not Group
            if (int.TryParse(layer.Parent, out groupLayerId) && !layer.LayerType.Equals("group", StringComparison.OrdinalIgnoreCase))
            {
                // Get the parent layer if it exists and has its own animations
                var groupLayer = sign.Layers.Where(l => l.LayerId.Equals(groupLayerId)).FirstOrDefault();
                if (groupLayer != null)
                {
                    result = GetAnimatedValues(sign, groupLayer, animationTimeMilliseconds);
                }
            }

            return result;
        }

        /// <summary>
        /// Example at 25 frames per second: each frame is 40 ms, so frame 50 is 2000 ms.
        /// </summary>
        public float ConvertFrameToMilliseconds(long frameValue)
        {
            var millisecondsPerFrame = 1000.0F / this.FramesPerSecondSetting;
            return frameValue * millisecondsPerFrame;
        }

        /// <summary>
        /// Opacity and BackgroundColour are left at their defaults for video layers.
        /// </summary>
        private static AnimatedValues GetVideoLayerValues(Sign sign, LayerNode layer)
        {
            var result = new AnimatedValues();
            result.Rotation = 0.0f;
            result.Scale = 1;
            result.Left = float.Parse(layer.Left.Replace("px", string.Empty), CultureInfo.InvariantCulture);
            result.Top = float.Parse(layer.Top.Replace("px", string.Empty), CultureInfo.InvariantCulture);
            // A positive PlaneSize divides the whole canvas. With a 1920x1080 canvas and PlaneSize
            // 2, the layer is 960x540. A zero or negative PlaneSize falls back to the layer's own
            // Width and Height. A non-numeric PlaneSize makes Convert.ToInt32 throw.
            if (!string.IsNullOrWhiteSpace(layer.PlaneSize) && Convert.ToInt32(layer.PlaneSize, CultureInfo.InvariantCulture) > 0)
            {
                var planeDivisor = Convert.ToInt32(layer.PlaneSize, CultureInfo.InvariantCulture);
                result.Width = sign.CanvasWidth / planeDivisor;
                result.Height = sign.CanvasHeight / planeDivisor;
            }
            else
            {
                result.Width = float.Parse(layer.Width.Replace("px", string.Empty), CultureInfo.InvariantCulture);
                result.Height = float.Parse(layer.Height.Replace("px", string.Empty), CultureInfo.InvariantCulture);
            }

            return result;
        }

        /// <summary>
        /// Builds the layer's unanimated state from its markup. A missing opacity or scale becomes
        /// 1, and BackgroundColour is null when the layer has no colour.
        /// </summary>
        private static AnimatedValues GetOriginalValues(LayerNode layer)
        {
            return new AnimatedValues()
            {
                Left = float.Parse(layer.Left.Replace("px", string.Empty), CultureInfo.InvariantCulture),
                Top = float.Parse(layer.Top.Replace("px", string.Empty), CultureInfo.InvariantCulture),
                Width = float.Parse(layer.Width.Replace("px", string.Empty), CultureInfo.InvariantCulture),
                Height = float.Parse(layer.Height.Replace("px", string.Empty), CultureInfo.InvariantCulture),
                Opacity = (layer.Opacity != null) ? layer.Opacity : 1,
                Scale = (layer.Scale != null) ? layer.Scale.Value : 1,
                Rotation = layer.Rotate,
                BackgroundColour = GetColour(layer.BackgroundColour)
            };
        }

        /// <summary>
        /// Wraps the nullable overload for properties held as plain floats, returning the original
        /// value whenever no result is produced.
        /// </summary>
        private static float CalculateAnimatedValue(float originalValue, float? startValue, float? endValue, float time, float duration, AnimationNode animation)
        {
            float? nullableInputValue = originalValue;
            float? result = CalculateAnimatedValue(nullableInputValue, startValue, endValue, time, duration, animation);
            if (result != null)
            {
                return result.Value;
            }
            return originalValue;
        }

        /// <summary>
        /// When the animation has no start value for a property, the current value passes through
        /// unchanged. Otherwise the animation's calculation receives the elapsed time, the start
        /// value, the total change (end minus start) and the duration.
        /// </summary>
        private static float CalculateAnimatedValue(float? originalValue, float? startValue, float? endValue, float time, float duration, AnimationNode animation)
        {
            // start and end values are nullable
            float? result = null;

            // Check if animation is animating
            if (startValue == null)
            {
                result = originalValue;
            }
            else
            {
                result = animation.AnimationCalculation.Calculate(
                    Convert.ToSingle(time, CultureInfo.InvariantCulture.NumberFormat),
                    Convert.ToSingle(startValue, CultureInfo.InvariantCulture.NumberFormat),
                    Convert.ToSingle(endValue.Value - startValue, CultureInfo.InvariantCulture.NumberFormat),
                    duration);
            }

            return Convert.ToSingle(result, CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Returns null for an empty or whitespace string, which marks the colour as not animated.
        /// Otherwise the text is read as an HTML colour, such as a hex code or a colour name, and
        /// converted to a SlimDX Color4.
        /// </summary>
        private static Color4? GetColour(string hexValue)
        {
            Color4? result = null;
            if (!string.IsNullOrWhiteSpace(hexValue))
            {
                result = (Color4)ColorTranslator.FromHtml(hexValue);
            }

            return result;
        }
    }
}
