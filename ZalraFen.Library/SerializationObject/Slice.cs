using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// FenralinServer Data Object
    /// </summary>
    [XmlRoot("slice")]
    public class Slice
    {
        /// <summary>
        /// Gets or sets slice ID of a file
        /// </summary>
        [XmlAttribute("id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets slice file ID of a file
        /// </summary>
        [XmlAttribute("file_id")]
        public string FileId { get; set; }

        /// <summary>
        /// Gets or sets slice file path of a file
        /// </summary>
        [XmlAttribute("file_path")]
        public string FilePath { get; set; }

        /// <summary>
        /// Gets or sets slice file name of a file
        /// </summary>
        [XmlAttribute("file_name")]
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets slice file hash of a file
        /// </summary>
        [XmlAttribute("file_hash")]
        public string FileHash { get; set; }

        /// <summary>
        /// Gets or sets image slice width of a file
        /// </summary>
        [XmlAttribute("slice_width")]
        public string SliceWidth { get; set; }

        /// <summary>
        /// Gets or sets image slice height of a file
        /// </summary>
        [XmlAttribute("slice_height")]
        public string SliceHeight { get; set; }

        /// <summary>
        /// Gets or sets slice status of a file
        /// </summary>
        [XmlAttribute("status")]
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets duration of a file
        /// </summary>
        [XmlAttribute("duration")]
        public long Duration { get; set; }
    }
}
