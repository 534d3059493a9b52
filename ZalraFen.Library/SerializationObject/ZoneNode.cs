using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Play lists can be distributed to zones and assigned to signs in a site.
    /// </summary>
    public class ZoneNode
    {
        /// <summary>
        /// The zoneDataObjects property
        /// </summary>
        private Collection<DataObjectsNode> dataObjects;
        /// <summary>
        /// Initializes a new instance of the ZoneNode class.
        /// </summary>
        public ZoneNode()
        {
            // Created here because DataObjects has no setter. XmlSerializer adds each data_object
            // element inside the data_objects wrapper to this instance. A zone with no
            // data_objects element keeps an empty collection.
            this.dataObjects = new Collection<DataObjectsNode>();
        }

        /// <summary>
        /// Gets or sets the zone's id
        /// </summary>
        [XmlAttribute("id")]
        public int ZoneId { get; set; }

        /// <summary>
        /// Gets or sets the name of the zone
        /// </summary>
        [XmlAttribute("name")]
        public string ZoneName { get; set; }

        /// <summary>
        /// Gets or sets the zone playlist type. This is either a
        /// "Sign List" or a "Sequence".
        /// </summary>
        [XmlAttribute("pltype")]
        public string ZonePlaylistType { get; set; }

        /// <summary>
        /// Gets or sets the zone playlist id
        /// </summary>
        [XmlAttribute("plid")]
        public int ZonePlaylistId { get; set; }

        /// <summary>
        /// Gets or sets the zone playlist name
        /// </summary>
        [XmlAttribute("plname")]
        public string ZonePlaylistName { get; set; }

        /// <summary>
        /// Gets or sets the signs id associated with the zone.
        /// </summary>
        [XmlAttribute("signid")]
        public int ZoneSignId { get; set; }

        /// <summary>
        /// Gets or sets the sign name associated with the zone.
        /// </summary>
        [XmlAttribute("sign")]
        public string ZoneSignName { get; set; }

        /// <summary>
        /// Gets or sets the signlists id associated with the zone.
        /// </summary>
        [XmlAttribute("sl_id")]
        public int ZoneSignlistId { get; set; }

        /// <summary>
        /// Gets or sets the signlist name associated with the zone.
        /// </summary>
        [XmlAttribute("signlist")]
        public string ZoneSignlistName { get; set; }

        /// <summary>
        /// Gets or sets the sequencen id associated with the zone.
        /// </summary>
        [XmlAttribute("seq_id")]
        public int ZoneSequenceId { get; set; }

        /// <summary>
        /// Gets or sets the sequence name associated with the zone.
        /// </summary>
        [XmlAttribute("sequence")]
        public string ZoneSequenceName { get; set; }

        /// <summary>
        /// Gets or sets a list of data objects in a zone.
        /// </summary>
        [XmlArrayItem("data_object", typeof(DataObjectsNode)), XmlArray("data_objects")]
        public Collection<DataObjectsNode> DataObjects
        {
            // The int id attributes on this class (plid, signid, sl_id, seq_id) stay 0 when the
            // attribute is absent. A stored 0 therefore cannot be told apart from a missing one. A
            // value that is not a valid integer makes deserialization throw.
            get
            {
                return this.dataObjects;
            }
        }
    }
}
