using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Sign information
    /// </summary>
    public class SignNode
    {
        /// <summary>
        /// Gets or sets sign name
        /// </summary>
        [XmlAttribute("name")]
        public string SignName { get; set; }

        /// <summary>
        /// Gets or sets sign version
        /// </summary>
        [XmlAttribute("version")]
        public long SignVersion { get; set; }
    }
}
