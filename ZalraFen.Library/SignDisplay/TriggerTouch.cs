using System;
using ZalraFen.Library.SignDisplay.Scheduling;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Touch action trigger
    /// </summary>
    public class TriggerTouch : ITrigger
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerTouch"/> class.
        /// </summary>
        public TriggerTouch(int layerId)
        {
            // Matched later against LayerNode.LayerId by the visitor. Whether the id exists is not
            // checked here.
            LayerId = layerId;
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets ID of layer touched
        /// </summary>
        public int LayerId { get; private set; }
        #endregion

        #region public methods
        /// <summary>
        /// Accepts visitor trigger
        /// </summary>
        /// <param name="visitor">visitor trigger</param>
        public void Accept(IVisitorTrigger visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            // Dispatches to the touch handler. An unknown id fails there, not here.
            visitor.VisitTouch(this);
        }
        #endregion
    }
}
