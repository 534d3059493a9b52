using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Image node has image name, path, checksum and length in bytes
    /// </summary>
    public class ImageNode
    {
        /// <summary>
        /// Gets or sets local file path of image
        /// </summary>
        [XmlAttribute("path")]
        public string ImagePath { get; set; }

        /// <summary>
        /// Gets or sets name of image
        /// </summary>
        [XmlAttribute("name")]
        public string ImageName { get; set; }

        /// <summary>
        /// Gets or sets checksum of image file
        /// </summary>
        [XmlAttribute("mac")]
        public string ImageChecksum { get; set; }

        /// <summary>
        /// Gets or sets length of image file in bytes
        /// </summary>
        [XmlAttribute("len")]
        public int ImageLength { get; set; }
    }
}
