using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// XML Serialization Object Node to represent the manifest xml
    /// </summary>
    [XmlRoot("manifest")]
    public class Manifest
    {
        /// <summary>
        /// The list of playlists
        /// </summary>
        private Collection<PlaylistNode> playlists;

        /// <summary>
        /// The list of signs
        /// </summary>
        private Collection<SignNode> signs;

        /// <summary>
        /// The list of signlists 
        /// </summary>
        private Collection<SignlistNode> signlists;

        /// <summary>
        /// The game assets node
        /// </summary>
        private Collection<AssetNode> assets;

        /// <summary>
        /// The game fonts node
        /// </summary>
        private Collection<FontNode> fonts;

        /// <summary>
        /// List of zones
        /// </summary>
        private Collection<ZoneNode> zones;

        /// <summary>
        /// The list of objects containing sign data
        /// </summary>
        private IList<ISignData> signageData;

        /// <summary>
        /// Initializes a new instance of the Manifest class.
        /// </summary>
        public Manifest()
        {
            // Every collection is created up front because the XML-mapped ones expose only
            // getters. XmlSerializer then fills these existing instances, and a manifest with a
            // missing section still gives an empty collection, not null.
            this.playlists = new Collection<PlaylistNode>();
            this.signs = new Collection<SignNode>();
            this.signlists = new Collection<SignlistNode>();
            this.assets = new Collection<AssetNode>();
            this.fonts = new Collection<FontNode>();
            this.zones = new Collection<ZoneNode>();
            this.signageData = new List<ISignData>();
        }

        /// <summary>
        /// Gets or sets the version of the manifest
        /// </summary>
        [XmlAttribute("version")]
        public long Version { get; set; }

        /// <summary>
        /// Gets the collection of playlists
        /// </summary>
        [XmlArray("playlists"), XmlArrayItem("playlist", typeof(PlaylistNode))]
        public Collection<PlaylistNode> Playlists
        {
            // Each getter returns the same instance every time, so changes made through it persist
            // in the manifest.
            get { return this.playlists; }
        }

        /// <summary>
        /// Gets the collection of signs
        /// </summary>
        [XmlArray("signs"), XmlArrayItem("sign", typeof(SignNode))]
        public Collection<SignNode> Signs
        {
            get { return this.signs; }
        }

        /// <summary>
        /// Gets the collection of signlists
        /// </summary>
        [XmlArray("signlists"), XmlArrayItem("signlist", typeof(SignlistNode))]
        public Collection<SignlistNode> Signlists
        {
            // Maps to a signlists element that wraps one signlist element per item.
            get { return this.signlists; }
        }

        /// <summary>
        /// Gets the collection of assets
        /// </summary>
        [XmlArray("assets"), XmlArrayItem("asset", typeof(AssetNode))]
        public Collection<AssetNode> Assets
        {
            get { return this.assets; }
        }

        /// <summary>
        /// Gets the collection of fonts
        /// </summary>
        [XmlArray("fonts"), XmlArrayItem("font", typeof(FontNode))]
        public Collection<FontNode> Fonts
        {
            get { return this.fonts; }
        }

        /// <summary>
        /// Gets the list of zones
        /// </summary>
        [XmlArray("zones"), XmlArrayItem("zone", typeof(ZoneNode))]
        public Collection<ZoneNode> Zones
        {
            get
            {
                // An empty zones element and a missing one both leave this collection empty.
                return this.zones;
            }
        }

        /// <summary>
        /// Not part of the XML. Holds the loaded playlist, sign, sequence and signlist objects that
        /// implement ISignData. The setter accepts null, and assigning replaces the list, so
        /// earlier references to the old list stop seeing changes.
        /// </summary>
        [XmlIgnore]
        public IList<ISignData> SignData
        {
            get
            {
                return this.signageData;
            }

            set
            {
                this.signageData = value;
            }
        }
    }
}
