using ZalraFen.Library.SignDisplay;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// The distinct element within a sign
    /// </summary>
    public class LayerNode
    {
        /// <summary>
        /// Gets sign actions of sign touch
        /// </summary>
        [XmlIgnore]
        public IList<ISignageAction> TouchActions
        {
            // Always returns the same list, created by the field initializer, so callers add
            // actions to it rather than replace it; VisitorActionStd adds a PopAction here for
            // touch-to-close video. The property has no setter and is marked XmlIgnore, so these
            // actions are never read from or written to the manifest. They have to be rebuilt
            // after every deserialization.
            get { return touchActions; }
        }

        /// <summary>
        /// Gets or sets the layer's image checksum
        /// </summary>
        [XmlIgnore]
        public string ImageChecksum { get; set; }

        /// <summary>
        /// touchActions (List TouchAction objects)
        /// </summary>
        private IList<ISignageAction> touchActions = new List<ISignageAction>();

        /// <summary>
        /// Gets or sets locked - locked - same as the wpf canvas locked attribute
        /// </summary>
        [XmlAttribute("locked")]
        public bool Locked { get; set; }

        /// <summary>
        /// Gets or sets parent - String - id of parent - a group id or "" if the layer doesn't have a parent
        /// </summary>
        [XmlAttribute("parent")]
        public string Parent { get; set; }

        /// <summary>
        /// Gets or sets the name of the layer
        /// </summary>
        [XmlAttribute("name")]
        public string LayerName { get; set; }

        /// <summary>
        /// Gets or sets layer type - LayerType type
        /// </summary>
        [XmlAttribute("type")]
        public string LayerType { get; set; }

        /// <summary>
        /// Gets or sets the id of the layer
        /// </summary>
        [XmlAttribute("id")]
        public int LayerId { get; set; }

        /// <summary>
        /// Gets or sets left
        /// </summary>
        [XmlElement("left")]
        public string Left { get; set; }

        /// <summary>
        /// Gets or sets top
        /// </summary>
        [XmlElement("top")]
        public string Top { get; set; }

        /// <summary>
        /// Gets or sets width
        /// </summary>
        [XmlElement("width")]
        public string Width { get; set; }

        /// <summary>
        /// Gets or sets height
        /// </summary>
        [XmlElement("height")]
        public string Height { get; set; }

        /// <summary>
        /// Gets or sets the z index of the layer
        /// </summary>
        [XmlElement("zIndex")]
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets opacity
        /// </summary>
        [XmlElement("opacity")]
        public float? Opacity { get; set; }

        /// <summary>
        /// Gets or sets rotate
        /// </summary>
        [XmlElement("rotate")]
        public float Rotate { get; set; }

        /// <summary>
        /// Gets or sets scale
        /// </summary>
        [XmlElement("scale")]
        public float? Scale { get; set; }

        /// <summary>
        /// Gets or sets colour of the background
        /// </summary>
        [XmlElement("backgroundColor")]
        public string BackgroundColour { get; set; }

        /// <summary>
        /// Gets or sets source - String - source path i.e. movie path etc.
        /// </summary>
        [XmlElement("src")]
        public string Source { get; set; }

        /// <summary>
        /// Gets or sets plane - String - "3D" type only - plane is "xy" or "xz" etc.
        /// </summary>
        [XmlElement("plane")]
        public string Plane { get; set; }

        /// <summary>
        /// Gets or sets plane size - String - "3D" type only - grid matrix size "10,10,10"
        /// </summary>
        [XmlElement("planeSize")]
        public string PlaneSize { get; set; }

        /// <summary>
        /// Gets or sets font colour
        /// </summary>
        [XmlElement("color")]
        public string FontColour { get; set; }

        /// <summary>
        /// Gets or sets font size
        /// </summary>
        [XmlElement("fontSize")]
        public string FontSize { get; set; }

        /// <summary>
        /// Gets or sets the font family
        /// </summary>
        [XmlElement("fontFamily")]
        public string FontFamily { get; set; }

        /// <summary>
        /// Gets or sets text align
        /// </summary>
        [XmlElement("textAlign")]
        public string TextAlign { get; set; }

        /// <summary>
        /// Gets or sets space between characters
        /// </summary>
        [XmlElement("letterSpacing")]
        public string LetterSpacing { get; set; }

        /// <summary>
        /// Gets or sets space between words
        /// </summary>
        [XmlElement("wordSpacing")]
        public string WordSpacing { get; set; }

        /// <summary>
        /// Gets or sets height between lines of text
        /// </summary>
        [XmlElement("lineHeight")]
        public string LineHeight { get; set; }

        /// <summary>
        /// Gets or sets font weight
        /// </summary>
        [XmlElement("fontWeight")]
        public string FontWeight { get; set; }

        /// <summary>
        /// Gets or sets font style
        /// </summary>
        [XmlElement("fontStyle")]
        public string FontStyle { get; set; }

        /// <summary>
        /// Gets or sets text decoration
        /// </summary>
        [XmlElement("textDecoration")]
        public string TextDecoration { get; set; }

        /// <summary>
        /// Gets or sets text transform
        /// </summary>
        [XmlElement("textTransform")]
        public string TextTransform { get; set; }

        /// <summary>
        /// Gets or sets text content type for display date, zone, guide channel, or marketplace attribute names
        /// </summary>
        [XmlElement("content_type")]
        public string TextContentType { get; set; }

        /// <summary>
        /// Gets or sets text - String - text
        /// </summary>
        [XmlElement("text")]
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets date format - if the layer Is a date type only - used in the 
        /// GetLabelLayerContent In the FenralinClient.Creator.Content.Content class
        /// uses DateTime format i.e. MM/dd/yyyy
        /// </summary>
        [XmlElement("date_format")]
        public string DateFormat { get; set; }

        /// <summary>
        /// Gets or sets webPageUrl - string - use IE if web page - only used if type="webpage".
        /// Holds the full resource url (with attributes) when we embed the server url
        /// </summary>
        [XmlElement("url")]
        public string WebPageUrl { get; set; }
    }
}
