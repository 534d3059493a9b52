using System;
using ZalraFen.Library.SignDisplay.Scheduling;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Timed action trigger
    /// </summary>
    public class TriggerTimed : ITrigger
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerTimed"/> class.
        /// </summary>
        public TriggerTimed(int triggerTime)
        {
            // Milliseconds on the sign timeline. There is no range check, so any int, including a
            // negative one, is stored.
            TriggerTime = triggerTime;
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets time on the timeline of the signage in milliseconds
        /// </summary>
        public int TriggerTime { get; private set; }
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

            // Double dispatch: the visitor handles a timed trigger without testing the trigger's
            // type.
            visitor.VisitTimed(this);
        }
        #endregion
    }
}
