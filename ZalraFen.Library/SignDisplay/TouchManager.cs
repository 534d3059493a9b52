/*
 * Turns pointer presses on a displayed sign into layer-touch events. TouchDown hit-tests the point
 * and remembers the layer in pressed; TouchUp hit-tests again, clears pressed every time, and
 * raises LayerTouched only if the release lands on the same layer, so a press dragged off a layer
 * is dropped. RequiresAdornment exposes the pressed layer for highlighting. Hit-testing undoes the
 * device rotation and compares the point with each layer's animated bounds at the given time.
 */
using System;
using System.Drawing;
using ZalraFen.Library.SignDisplay;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// EventArgs for LayerTouched event
    /// </summary>
    public class LayerTouchedEventArgs : EventArgs
    {
        public LayerTouchedEventArgs(SerializationObject.LayerNode layerTouched, PointF touchPoint, long animationTime)
        {
            LayerTouched = layerTouched;
            TouchPoint = touchPoint;
            AnimationTime = animationTime;
        }

        public SerializationObject.LayerNode LayerTouched { get; private set; }
        public PointF TouchPoint { get; private set; }
        public long AnimationTime { get; private set; }
    }

}

namespace ZalraFen.Library.SignDisplay
{
    using System.Linq;
    using ZalraFen.Library.SerializationObject;

    /// <summary>
    /// Finds the layer a touch lands on: a layer with touch actions that is pressed and released is touched,
    /// and is adorned while it is pressed.
    /// </summary>
    internal class TouchManager
    {
        private readonly SignAnimator signAnimator;
        /// <summary>
        /// The layer under the last TouchDown, or null; TouchDown overwrites it and TouchUp clears
        /// it.
        /// </summary>
        private TouchInfo pressed;

        public TouchManager(SignAnimator signAnimator)
        {
            this.signAnimator = signAnimator;
        }

        public event EventHandler<LayerTouchedEventArgs> LayerTouched;

        public bool RequiresAdornment(LayerNode layer)
        {
            return pressed != null && pressed.Layer == layer;
        }

        public void TouchDown(Sign sign, int deviceRotation, SizeF signSize, PointF point, long animationTime)
        {
            var layer = GetTouchedLayer(sign, deviceRotation, signSize, point, animationTime);
            // A press that lands on no touchable layer clears any earlier press.
            pressed = layer == null ? null : new TouchInfo { Layer = layer };
        }

        public void TouchUp(Sign sign, int deviceRotation, SizeF signSize, PointF point, long animationTime)
        {
            var layer = GetTouchedLayer(sign, deviceRotation, signSize, point, animationTime);
            var wasPressed = pressed != null && pressed.Layer == layer;
            pressed = null;
            if (layer != null && wasPressed && LayerTouched != null)
            {
                LayerTouched(this, new LayerTouchedEventArgs(layer, point, animationTime));
            }
        }

        /// <summary>
        /// Gets the topmost layer with touch actions under a point of the render target, or null.
        /// </summary>
        public LayerNode GetTouchedLayer(Sign sign, int deviceRotation, SizeF signSize, PointF point, long animationTime)
        {
            if (sign == null)
            {
                return null;
            }

            // Only positive rotations are mapped; zero or negative values leave the point as
            // given.
            if (deviceRotation > 0)
            {
                // undo the device rotation: the sign is rotated, then scaled, about the centre
                var center = new PointF(signSize.Width / 2f, signSize.Height / 2f);
                var scale = 1f / signAnimator.ScaleFactorForRotation;
                var angle = -deviceRotation * Math.PI / 180.0;
                var x = (point.X - center.X) * scale;
                var y = (point.Y - center.Y) * scale;
                // Example: a rotation of 90 and a scale factor of 1 give an angle of -π/2, so a
                // point 10 right of the centre (x 10, y 0) maps to about (0, -10) relative to the
                // centre.
                point = new PointF((float)(x * Math.Cos(angle) - y * Math.Sin(angle)) + center.X,
                                   (float)(x * Math.Sin(angle) + y * Math.Cos(angle)) + center.Y);
            }

            // Layers with the highest Index are tested first, so the first hit is the topmost
            // touchable layer; layers without touch actions never catch a touch.
            foreach (var layer in sign.Layers.Where(l => l.TouchActions.Count > 0).OrderByDescending(l => l.Index))
            {
                var values = signAnimator.GetAnimatedValues(sign, layer, animationTime);
                var groupValues = signAnimator.GetGroupAnimatedValues(sign, layer, animationTime);
                if (groupValues != null)
                {
                    // A layer in a group is shifted by the group's animated position less the
                    // animator's OffsetX and OffsetY.
                    values.Left += groupValues.Left - signAnimator.OffsetX;
                    values.Top += groupValues.Top - signAnimator.OffsetY;
                }

                // RectangleF.Contains includes the left and top edges but not the right and bottom
                // ones.
                if (new RectangleF(values.Left, values.Top, values.Width, values.Height).Contains(point))
                {
                    return layer;
                }
            }

            return null;
        }
    }
}
