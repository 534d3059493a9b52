using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Signlist implements schedule information
    /// </summary>
    public class SignlistNode : ISignData
    {
        /// <summary>
        /// Initializes a new instance of the SignlistNode class.
        /// </summary>
        public SignlistNode()
        {
            // Needed because Entries has no setter. Each entry element is added to this instance
            // in document order.
            this.entry = new Collection<EntryNode>();
        }

        /// <summary>
        /// Gets or sets name of the sign
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets entries of the sequence
        /// </summary>
        [XmlElement("entry")]
        public Collection<EntryNode> Entries
        {
            // Repeated entry elements appear directly under the signlist, with no wrapping
            // element.
            get { return this.entry; }
        }

        #region data
        /// <summary>
        /// Sign schedule entries
        /// </summary>
        private Collection<EntryNode> entry;
        #endregion
    }
}
