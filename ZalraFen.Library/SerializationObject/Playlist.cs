using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Playlist implements media information
    /// </summary>
    [XmlRoot("playlist")]
    public class Playlist : ISignData
    {
        /// <summary>
        /// Initializes a new instance of the Playlist class.
        /// </summary>
        public Playlist()
        {
            // Set here because FileNodes has no setter; XmlSerializer adds each file element to
            // this instance.
            this.fileNodes = new Collection<FileNode>();
        }

        /// <summary>
        /// Gets or sets name of the playlist
        /// </summary>
        [XmlAttribute("name")]
        public string PlaylistName { get; set; }

        /// <summary>
        /// Gets or sets type of the playlist
        /// </summary>
        [XmlAttribute("type")]
        public string PlaylistType { get; set; }

        /// <summary>
        /// Gets or sets tag of the playlist
        /// </summary>
        [XmlAttribute("tag")]
        public string PlaylistTag { get; set; }

        /// <summary>
        /// Gets or sets version of the playlist
        /// </summary>
        [XmlAttribute("ver")]
        public long PlaylistVersion { get; set; }

        /// <summary>
        /// Gets file node collection
        /// </summary>
        [XmlElement("file")]
        public Collection<FileNode> FileNodes
        {
            // File elements appear directly under the playlist root element, not inside a wrapper,
            // and keep their order from the XML.
            get { return this.fileNodes; }
        }

        #region data
        /// <summary>
        /// File node collection
        /// </summary>
        private Collection<FileNode> fileNodes;
        #endregion
    }
}
