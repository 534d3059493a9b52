using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Asset information
    /// </summary>
    public class AssetNode
    {
        /// <summary>
        /// Gets or sets asset type
        /// </summary>
        [XmlAttribute("type")]
        public int AssetType { get; set; }

        /// <summary>
        /// Gets or sets asset name
        /// </summary>
        [XmlAttribute("name")]
        public string AssetName { get; set; }

        /// <summary>
        /// Gets or sets asset path
        /// </summary>
        [XmlAttribute("path")]
        public string AssetPath { get; set; }

        /// <summary>
        /// Gets or sets asset checksum
        /// </summary>
        [XmlAttribute("mac")]
        public string AssetMac { get; set; }

        /// <summary>
        /// Gets or sets asset bytes length
        /// </summary>
        [XmlAttribute("len")]
        public int AssetLength { get; set; }
    }
}
