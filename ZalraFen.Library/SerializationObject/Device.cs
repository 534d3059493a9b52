using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Describes a devices configuration. This is generally the entry point when retrieving configuration data from a xml configuration file.
    /// </summary>
    [XmlRoot("device")]
    public class Device
    {
        /// <summary>
        /// Gets or sets the configuration of the device.
        /// </summary>
        /// <value>The configuration.</value>
        [XmlElement("config")]
        public DeviceConfiguration Configuration { get; set; }

        /// <summary>
        /// Gets or sets the command to be executed.
        /// </summary>
        /// <value>The command.</value>
        [XmlElement("command")]
        public Command Command { get; set; }
    }
}
