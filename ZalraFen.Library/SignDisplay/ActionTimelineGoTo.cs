using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Moves the sign's timeline to a time.
    /// </summary>
    public class ActionTimelineGoTo : IAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionTimelineGoTo"/> class.
        /// </summary>
        /// <param name="goToTime">the time in milliseconds</param>
        public ActionTimelineGoTo(int goToTime)
        {
            // Stored as given, with no range check.
            GoToTime = goToTime;
        }

        /// <summary>
        /// Gets the time to go to, in milliseconds
        /// </summary>
        public int GoToTime { get; private set; }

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

            // Double dispatch: the visitor's go-to handler runs with this instance, so it can read
            // GoToTime.
            visitor.VisitTimelineGoTo(this);
        }
    }
}
