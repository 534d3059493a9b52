using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// The font information
    /// </summary>
    public class FontNode
    {
        /// <summary>
        /// Gets or sets font name
        /// </summary>
        [XmlAttribute("name")]
        public string FontName { get; set; }
        
        /// <summary>
        /// Gets or sets font file
        /// </summary>
        [XmlAttribute("file")]
        public string FontFile { get; set; }
    }
}
