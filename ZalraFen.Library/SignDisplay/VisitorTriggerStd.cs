/*
 * Routes each parsed trigger to where its action is stored. A timed trigger files SignageAction in
 * the Sign's TimedActions under the trigger time, and a touch trigger appends it to the matching
 * layer's TouchActions. Sign and SignageAction must be set before the trigger's Accept calls a
 * Visit method.
 */
using ZalraFen.Library.SerializationObject;
using System;
using ZalraFen.Library.SignDisplay.Scheduling;
using System.Globalization;
using System.Linq;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Used to parse a signage trigger from the manifest/playlists
    /// </summary>
    public class VisitorTriggerStd : IVisitorTrigger
    {
        #region public properties
        public Sign Sign { get; set; }

        public ISignageAction SignageAction { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// Visit timed trigger
        /// </summary>
        /// <param name="trigger">Timed trigger</param>
        public void VisitTimed(TriggerTimed trigger)
        {
            if (trigger == null)
            {
                throw new ArgumentNullException("trigger");
            }

            int triggerTime = trigger.TriggerTime;
            // AddAction groups actions that share a time, so two triggers at 500 ms end up in one
            // list, and 500 is recorded once.
            Sign.TimedActions.AddAction(triggerTime, this.SignageAction);
        }

        /// <summary>
        /// Visit touch trigger
        /// </summary>
        /// <param name="trigger">Touch trigger</param>
        public void VisitTouch(TriggerTouch trigger)
        {
            if (trigger == null)
            {
                throw new ArgumentNullException("trigger");
            }

            // FirstOrDefault takes the first layer with this ID, so a later layer with the same ID
            // never receives the action.
            LayerNode layer = this.Sign.Layers.FirstOrDefault(l => l.LayerId == trigger.LayerId);

            // An unknown layer ID stops parsing with an exception rather than dropping the action.
            if (layer == null)
            {
                string errorMsg = string.Format(CultureInfo.InvariantCulture, "Element not found (ID '{0}')", trigger.LayerId);
                throw new InvalidOperationException(errorMsg);
            }

            layer.TouchActions.Add(this.SignageAction);
        }
        #endregion
    }
}
