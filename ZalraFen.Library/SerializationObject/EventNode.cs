using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Stores how a layer is animated during playback
    /// </summary>
    public class EventNode
    {
        /// <summary>
        /// Gets or sets trigger node
        /// </summary>
        [XmlElement("trigger")]
        public TriggerNode Trigger { get; set; }

        /// <summary>
        /// Gets or sets action node
        /// </summary>
        [XmlElement("action")]
        public ActionNode Action { get; set; }
    }
}
