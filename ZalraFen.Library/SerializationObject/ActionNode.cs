using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Action performed when an event is triggered
    /// </summary>
    public class ActionNode
    {
        /// <summary>
        /// Gets or sets action type
        /// </summary>
        [XmlAttribute("type")]
        public string ActionType { get; set; }

        /// <summary>
        /// Gets or sets frame number
        /// </summary>
        [XmlElement("frameNo")]
        public int? FrameNumber { get; set; }

        /// <summary>
        /// Gets or sets playlist name
        /// </summary>
        [XmlElement("playlistName")]
        public string PlaylistName { get; set; }

        /// <summary>
        /// Gets or sets whether a touch closes the action
        /// </summary>
        [XmlElement("touchToClose")]
        public bool? TouchToClose { get; set; }
    }
}
