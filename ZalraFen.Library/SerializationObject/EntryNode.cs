using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Sign list can contain multiple sequences each with their own recurrence and time
    /// </summary>
    public class EntryNode
    {
        /// <summary>
        /// Creates Recurrence so it is not null for entries that have no recur element.
        /// </summary>
        public EntryNode()
        {
            // When a non-null value is serialized, XmlSerializer writes it out, so an entry built
            // in code gets an empty recur element. A recur element in the input replaces this
            // instance through the setter.
            Recurrence = new RecurrenceNode();
        }

        /// <summary>
        /// Gets or sets sign name
        /// </summary>
        [XmlAttribute("sign")]
        public string Sign { get; set; }

        /// <summary>
        /// Gets or sets sequence name
        /// </summary>
        [XmlAttribute("sequence")]
        public string Sequence { get; set; }

        /// <summary>
        /// Gets or sets time
        /// </summary>
        [XmlAttribute("time")]
        public string Time { get; set; }

        /// <summary>
        /// Gets or sets date
        /// </summary>
        [XmlAttribute("date")]
        public string Date { get; set; }

        /// <summary>
        /// Gets or sets recurrence
        /// </summary>
        [XmlElement("recur")]
        public RecurrenceNode Recurrence { get; set; }
    }
}
