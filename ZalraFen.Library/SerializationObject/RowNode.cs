using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Row Data Object
    /// </summary>
    public class RowNode
    {
        /// <summary>
        /// Gets or sets the row identifier
        /// </summary>
        [XmlAttribute("id")]
        public int RowId { get; set; }

        /// <summary>
        /// Gets or sets the sequence identifier
        /// </summary>
        [XmlAttribute("sequence_id")]
        public int SequenceId { get; set; }

        /// <summary>
        /// Gets or sets the sign identifier
        /// </summary>
        [XmlAttribute("sign_id")]
        public int SignId { get; set; }

        /// <summary>
        /// Gets or sets the row order
        /// </summary>
        [XmlAttribute("order")]
        public int Order { get; set; }

        /// <summary>
        /// Gets or sets the repeat number per day
        /// </summary>
        [XmlAttribute("repeat")]
        public int Repeat { get; set; }

        /// <summary>
        /// Gets or sets the play list identifier
        /// </summary>
        [XmlAttribute("playlist_id")]
        public int PlaylistId { get; set; }

        /// <summary>
        /// Gets or sets the channel identifier
        /// </summary>
        [XmlAttribute("channel_id")]
        public int ChannelId { get; set; }

        /// <summary>
        /// Gets or sets the playlist type
        /// </summary>
        [XmlAttribute("pltype")]
        public string PlaylistType { get; set; }

        /// <summary>
        /// Gets or sets the playlist name.
        /// </summary>
        [XmlAttribute("playlist_name")]
        public string PlaylistName { get; set; }

        /// <summary>
        /// Gets or sets the sign name identifier
        /// </summary>
        [XmlAttribute("sign_name")]
        public string SignName { get; set; }

        /// <summary>
        /// Gets or sets 1 if it is interactive, otherwise 0
        /// </summary>
        [XmlAttribute("interactive")]
        public int Interactive { get; set; }
    }
}
