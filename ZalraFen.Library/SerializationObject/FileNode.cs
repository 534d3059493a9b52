using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// FenralinServer Data Object
    /// </summary>
    public class FileNode
    {
        /// <summary>
        /// Gets or sets file path of the file node
        /// </summary>
        [XmlAttribute("path")]
        public string PlaylistFilePath { get; set; }

        /// <summary>
        /// Gets or sets file name of the file node
        /// </summary>
        [XmlAttribute("name")]
        public string PlaylistFileName { get; set; }

        /// <summary>
        /// Gets or sets hash value of the file node
        /// </summary>
        [XmlAttribute("mac")]
        public string PlaylistFileChecksum { get; set; }

        /// <summary>
        /// Gets or sets file length of the file node
        /// </summary>
        [XmlAttribute("len")]
        public int PlaylistFileLength { get; set; }

        /// <summary>
        /// Gets slice node details of the file node
        /// </summary>
        [XmlIgnore]
        public Slice Slice { get; set; }
    }
}
