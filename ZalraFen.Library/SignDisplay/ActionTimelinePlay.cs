using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Resumes the sign's timeline.
    /// </summary>
    public class ActionTimelinePlay : IAction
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

            // Dispatches to the visitor's play handler. Like pause, this action carries no data.
            visitor.VisitTimelinePlay(this);
        }
    }
}
