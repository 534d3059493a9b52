using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Playlist information
    /// </summary>
    public class PlaylistNode
    {
        /// <summary>
        /// Gets or sets playlist name
        /// </summary>
        [XmlAttribute("name")]
        public string PlaylistName { get; set; }

        /// <summary>
        /// Gets or sets playlist version
        /// </summary>
        [XmlAttribute("version")]
        public long PlaylistVersion { get; set; }
    }
}
