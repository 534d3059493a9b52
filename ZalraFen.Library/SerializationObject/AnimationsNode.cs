using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Animations of a sign
    /// </summary>
    public class AnimationsNode
    {
        /// <summary>
        /// Animation node collection
        /// </summary>
        private Collection<AnimationNode> animation;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimationsNode"/> class.
        /// </summary>
        public AnimationsNode()
        {
            // Created here because AnimationNode has no setter. XmlSerializer adds each
            // deserialized animation element to this existing instance, so it must never be null.
            this.animation = new Collection<AnimationNode>();
        }

        /// <summary>
        /// Gets or sets the slide length
        /// </summary>
        [XmlElement("slideLength")]
        public long SlideLength { get; set; }

        /// <summary>
        /// Gets or sets the frames per second
        /// </summary>
        [XmlElement("fps")]
        public int FramePerSecond { get; set; }

        /// <summary>
        /// Gets or sets the preview frame
        /// </summary>
        [XmlElement("previewFrame")]
        public long PreviewFrame { get; set; }

        /// <summary>
        /// Gets the animation nodes
        /// </summary>
        [XmlElement("animation")]
        public Collection<AnimationNode> AnimationNode
        {
            // XmlElement on a collection means repeated animation elements sit directly under the
            // parent, with no wrapping element. With no such elements the collection is empty
            // rather than null.
            get { return this.animation; }
        }
    }
}
