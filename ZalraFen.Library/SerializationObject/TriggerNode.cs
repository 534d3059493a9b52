using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Event Trigger Node which contains the element which triggers a certain event
    /// </summary>
    public class TriggerNode
    {
        /// <summary>
        /// Gets or sets trigger type
        /// </summary>
        [XmlAttribute("type")]
        public string TriggerType { get; set; }

        /// <summary>
        /// Gets or sets layer id
        /// </summary>
        [XmlElement("layerId")]
        public int LayerId { get; set; }

        /// <summary>
        /// Gets or sets frame number
        /// </summary>
        [XmlElement("frameNo")]
        public int? FrameNumber { get; set; }
    }
}
