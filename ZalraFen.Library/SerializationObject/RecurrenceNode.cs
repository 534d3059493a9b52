using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Represents recurrence element
    /// </summary>
    public class RecurrenceNode
    {
        /// <summary>
        /// Gets or sets frequency value
        /// </summary>
        [XmlAttribute("freq")]
        public string Frequency { get; set; }

        /// <summary>
        /// Gets or sets days value
        /// </summary>
        [XmlAttribute("days")]
        public string Days { get; set; }
    }
}
