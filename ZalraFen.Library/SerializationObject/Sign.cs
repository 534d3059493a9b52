using ZalraFen.Library.SignDisplay;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// A FenralinServer Data Object
    /// </summary>
    [XmlRoot("project")]
    public class Sign : ISignData
    {
        /// <summary>
        /// layers (List [+] of Layer objects) - All sign objects (text, shapes, rectangles, etc.)
        /// </summary>
        private Collection<EventNode> events = new Collection<EventNode>();
        /// <summary>
        /// Written inside an images wrapper with one image element per item, and filled through the
        /// get-only Images property.
        /// </summary>
        private Collection<ImageNode> images = new Collection<ImageNode>();
        /// <summary>
        /// Written as repeated layer elements directly under project, with no wrapper. Order
        /// follows the XML.
        /// </summary>
        private Collection<LayerNode> layers = new Collection<LayerNode>();

        /// <summary>
        /// Animations is left null when the project has no animations element, so callers have to
        /// check it.
        /// </summary>
        public Sign()
        {
            // This constructor is the only place TimedActions is set, because the setter is
            // private. It is therefore never null. The value is XmlIgnore, so it is never loaded
            // from XML.
            this.TimedActions = new TimedActions();
        }

        /// <summary>
        /// Gets or sets version - number - increment by 1 each time the sign uploads a new iteration
        /// </summary>
        [XmlAttribute("version")]
        public long Version { get; set; }

        /// <summary>
        /// Gets or sets name - String - File Name minus extension ( previously got from project.title) Used for WPF window
        /// title and also the "project_name" attribute in the GetLabelDisplayContent method
        /// </summary>
        [XmlAttribute("name")]
        public string ProjectName { get; set; }

        /// <summary>
        /// Gets or sets projectLocked - bool - locks all children layers
        /// </summary>
        [XmlAttribute("project_locked")]
        public bool ProjectLocked { get; set; }

        /// <summary>
        /// Gets or sets preview - String - url for preview image
        /// </summary>
        [XmlAttribute("preview")]
        public string ProjectPreview { get; set; }

        /// <summary>
        /// Gets or sets orientation - String - portrait or landscape - used for the Orientation property in the WPF window for each sign
        /// </summary>
        [XmlAttribute("orientation")]
        public string Orientation { get; set; }

        /// <summary>
        /// Gets or sets canvasWidth - number - "pixels" - canvas width
        /// </summary>
        [XmlAttribute("canvaswidth")]
        public float CanvasWidth { get; set; }

        /// <summary>
        /// Gets or sets canvasHeight - number - "pixels" - canvas height
        /// </summary>
        [XmlAttribute("canvasheight")]
        public float CanvasHeight { get; set; }

        /// <summary>
        /// Gets or sets creator_version
        /// </summary>
        [XmlAttribute("creator_version")]
        public double CreatorVersion { get; set; }

        /// <summary>
        /// Gets or sets layers
        /// </summary>
        [XmlElement("layer")]
        public Collection<LayerNode> Layers { get { return this.layers; } }

        /// <summary>
        /// Gets or sets animations
        /// </summary>
        [XmlElement("animations")]
        public AnimationsNode Animations { get; set; }

        /// <summary>
        /// Gets or sets images for the sign
        /// </summary>
        [XmlArrayItem("image", typeof(ImageNode)), XmlArray("images")]
        public Collection<ImageNode> Images { get { return images; } }

        /// <summary>
        /// Gets or sets events for the sign
        /// </summary>
        [XmlArrayItem("event", typeof(EventNode)), XmlArray("events")]
        public Collection<EventNode> Events { get { return events; } }

        /// <summary>
        /// Gets timed action of the sign
        /// </summary>
        [XmlIgnore]
        public TimedActions TimedActions { get; private set; }
    }
}
