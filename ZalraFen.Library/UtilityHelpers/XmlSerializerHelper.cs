namespace ZalraFen.Library.UtilityHelpers
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;
    using System.Xml.XPath;
    using ZalraFen.Library.SerializationObject;
    using ZalraFen.Library.SignDisplay;

    /// <summary>
    /// Reads the server's XML into its classes and writes them back to files.
    /// </summary>
    public static class XmlSerializerHelper
    {
        /// <summary>
        /// Reads XML into an object of the type, or gives null when it is not of that type.
        /// A sign gets its easings and its layers' image checksums; a sign or sequence read for a
        /// manifest entry gets that entry's name; a playlist gets its files' slice information.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <param name="type">The type to read.</param>
        /// <param name="resourceName">The manifest's name for a sign or sequence, or null.</param>
        public static object Deserialize(IXPathNavigable xml, Type type, string resourceName = null)
        {
            object result;
            try
            {
                // ReadSubtree limits the serializer to the navigator's own node and its children.
                using (var reader = xml.CreateNavigator().ReadSubtree())
                {
                    result = new XmlSerializer(type).Deserialize(reader);
                }
            }
            catch (InvalidOperationException e)
            {
                // XmlSerializer reports malformed XML or a root of another type this way; other
                // exceptions still propagate.
                ZalrafenStateManager.Instance.Logger.LogError(e);
                return null;
            }

            var sign = result as Sign;
            if (sign != null)
            {
                // Without a manifest name, the name read from the XML stays.
                sign.ProjectName = resourceName ?? sign.ProjectName;
                // A sign with no animations block gets no easings.
                foreach (var animation in sign.Animations == null ? Enumerable.Empty<AnimationNode>() : sign.Animations.AnimationNode)
                {
                    animation.AnimationCalculation = AnimationCalculationFactory.Create(animation.Transition);
                }

                // Layers without a source keep whatever checksum they had.
                foreach (var layer in sign.Layers.Where(l => !string.IsNullOrEmpty(l.Source)))
                {
                    // Suffix match, case-insensitive, first image wins: "img/Logo.PNG" takes
                    // "logo.png". No match clears the checksum.
                    var image = sign.Images.FirstOrDefault(i => layer.Source.EndsWith(i.ImageName, StringComparison.OrdinalIgnoreCase));
                    layer.ImageChecksum = image != null ? image.ImageChecksum : null;
                }
            }

            var sequence = result as Sequence;
            // Without a manifest name the sequence keeps its own.
            if (sequence != null && resourceName != null)
            {
                sequence.Name = resourceName;
            }

            var playlist = result as Playlist;
            if (playlist != null)
            {
                foreach (var file in playlist.FileNodes)
                {
                    file.Slice = DownloadAssessor.GetSlice(file);
                }
            }

            return result;
        }

        /// <summary>
        /// Writes an object as XML to a file, making its folder when needed.
        /// </summary>
        /// <param name="value">The object.</param>
        /// <param name="path">The file.</param>
        public static void SaveXml(object value, string path)
        {
            // GetFullPath first, so a bare file name still yields a folder rather than an empty
            // string, which CreateDirectory rejects.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            // false overwrites any existing file.
            using (var writer = new StreamWriter(path, false))
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value);
            }
        }
    }
}
