using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Zone DataObjectsNode
    /// </summary>
    public class DataObjectsNode
    {
        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        [XmlAttribute("name")]
        public string DataObjectName { get; set; }

        /// <summary>
        /// Gets or sets the Tier.
        /// </summary>
        [XmlAttribute("tier")]
        public string DataObjectTier { get; set; }
    }
}
