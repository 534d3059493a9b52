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
