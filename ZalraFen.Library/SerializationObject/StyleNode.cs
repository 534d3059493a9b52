using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Styles node has width, height, left, top values
    /// </summary>
    public class StyleNode
    {
        /// <summary>
        /// Gets or sets the width property
        /// </summary>
        [XmlElement("width")]
        public float? Width { get; set; }

        /// <summary>
        /// Gets or sets the height property
        /// </summary>
        [XmlElement("height")]
        public float? Height { get; set; }

        /// <summary>
        /// Gets or sets the left property
        /// </summary>
        [XmlElement("left")]
        public float? Left { get; set; }

        /// <summary>
        /// Gets or sets the top property
        /// </summary>
        [XmlElement("top")]
        public float? Top { get; set; }

        /// <summary>
        /// Gets or sets the back colour property.
        /// </summary>
        [XmlElement("backgroundColor")]
        public string BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets opacity value
        /// </summary>
        [XmlElement("opacity")]
        public float? Opacity { get; set; }

        /// <summary>
        /// Gets or sets rotation value
        /// </summary>
        [XmlElement("rotation")]
        public float? Rotation { get; set; }

        /// <summary>
        /// Gets or sets scaling value
        /// </summary>
        [XmlElement("scale")]
        public float? Scale { get; set; }
    }
}
