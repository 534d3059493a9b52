using System.Collections.Generic;
using System.Linq;
using ZalraFen.Library.SignDisplay;

namespace ZalraFen.Library.SerializationObject
{
    /// <summary>
    /// Timed actions parsed from the sign manifest
    /// </summary>
    public class TimedActions
    {
        #region data
        /// <summary>
        /// Collection of times, in the order they were added, at which a trigger occurs
        /// </summary>
        private List<long> triggerTimes = new List<long>();

        /// <summary>
        /// Trigger times, action associated with the trigger time
        /// </summary>
        private Dictionary<long, List<ISignageAction>> timedActions = new Dictionary<long, List<ISignageAction>>();
        #endregion

        #region properties
        /// <summary>
        /// Gets the count of total time triggers
        /// </summary>
        public int TriggerTimesCount
        {
            get { return triggerTimes.Count; }
        }
        #endregion

        /// <summary>
        /// Adds a timed action
        /// </summary>
        /// <param name="signTime">Sign time to add (in milliseconds)</param>
        /// <param name="action">SignageAction to add</param>
        public void AddAction(long signTime, ISignageAction action)
        {
            // The existing list for a time is reused, so actions at one time keep the order they
            // were added in.
            List<ISignageAction> actions = new List<ISignageAction>();
            if (timedActions.ContainsKey(signTime))
            {
                actions = timedActions[signTime];
            }

            actions.Add(action);
            timedActions[signTime] = actions;

            // Each time is listed once however many actions share it. The list stays in order of
            // first addition and is not sorted.
            if (!triggerTimes.Contains(signTime))
            {
                triggerTimes.Add(signTime);
            }
        }

        /// <summary>
        /// Get the actions that are associated with the given time
        /// </summary>
        /// <param name="signTime">Time to get the trigegrs for</param>
        /// <returns>List of ISignageAction, associated with the given time</returns>
        public IReadOnlyList<ISignageAction> GetActionsForTime(long signTime)
        {
            // Throws KeyNotFoundException for a time that has no action added.
            return timedActions[signTime];
        }

        /// <summary>
        /// Gets the time at a given index.
        /// </summary>
        /// <param name="index">Index at which time is required</param>
        /// <returns>Time at the given index</returns>
        public long GetTimeAt(int index)
        {
            // An index out of range, negative included, returns 0 rather than throwing.
            return triggerTimes.ElementAtOrDefault(index);
        }
    }
}
