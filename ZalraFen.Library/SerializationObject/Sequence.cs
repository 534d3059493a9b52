using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// SignQuery FenralinServer Data Object
    /// </summary>
    [XmlRoot("query")]
    public class Sequence : ISignData
    {
        /// <summary>
        /// the rows node
        /// </summary>
        private Collection<RowNode> rowNodes;

        /// <summary>
        /// Creates the row collection that XmlSerializer fills through the get-only RowNodes.
        /// </summary>
        public Sequence()
        {
            this.rowNodes = new Collection<RowNode>();
        }

        /// <summary>
        /// Gets the row nodes
        /// </summary>
        [XmlElement("row")]
        public Collection<RowNode> RowNodes
        {
            // Rows are repeated row elements under the query root. Name has no XML attribute, so
            // XmlSerializer maps it to an element called Name by default.
            get
            {
                return this.rowNodes;
            }
        }

        /// <summary>
        /// Gets or sets the query name
        /// </summary>
        public string Name { get; set; }
    }
}
