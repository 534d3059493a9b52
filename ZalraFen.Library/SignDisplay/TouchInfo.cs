/*
 * Carries one layer together with a list of group layers; the list starts empty and is never
 * replaced, only its contents change.
 */
using System.Collections.Generic;
using ZalraFen.Library.SerializationObject;

namespace ZalraFen.Library.SignDisplay
{
    public class TouchInfo
    {
        private IList<LayerNode> groupLayers = new List<LayerNode>();

        public LayerNode Layer { get; set; }
        public IList<LayerNode> GroupLayers { get { return this.groupLayers; } }
    }
}
