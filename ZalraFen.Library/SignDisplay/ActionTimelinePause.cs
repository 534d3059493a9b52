using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Pauses the sign's timeline.
    /// </summary>
    public class ActionTimelinePause : IAction
    {
        /// <summary>
        /// Accepts visitor action
        /// </summary>
        /// <param name="visitor">visitor action</param>
        public void Accept(IVisitorAction visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            // Dispatches to the visitor's pause handler. This action carries no data.
            visitor.VisitTimelinePause(this);
        }
    }
}
