using ZalraFen.Library.SignDisplay;
using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Animation node
    /// </summary>
    public class AnimationNode
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimationNode"/> class.
        /// </summary>
        public AnimationNode()
        {
        }

        #endregion constructors

        /// <summary>
        /// Gets or sets the objectId property
        /// </summary>
        [XmlElement("objectID")]
        public string ObjectId { get; set; }

        /// <summary>
        /// Gets the transition property
        /// </summary>
        [XmlElement("transition")]
        public string Transition { get; set; }

        /// <summary>
        /// Gets or sets the animation calculation helper to use when interpolating,
        /// if <b>Tween</b> is false for this animation node.
        /// </summary>
        [XmlIgnore]
        public IAnimationCalculation AnimationCalculation { get; set; }

        /// <summary>
        /// Gets the duration property
        /// </summary>
        [XmlElement("duration")]
        public long Duration { get; set; }

        /// <summary>
        /// Gets the start property
        /// </summary>
        [XmlElement("start")]
        public long Start { get; set; }

        /// <summary>
        /// Gets the startStyles property
        /// </summary>
        /// <value>
        /// The start styles.
        /// </value>
        [XmlElement("startStyles")]
        public StyleNode StartStyles { get; set; }

        /// <summary>
        /// Gets the endStyles property
        /// </summary>
        /// <value>
        /// The end styles.
        /// </value>
        [XmlElement("endStyles")]
        public StyleNode EndStyles { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [tween].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [tween]; otherwise, <c>false</c>.
        /// </value>
        [XmlElement("tween")]
        public bool Tween { get; set; }
    }
}
