/*
 * Decides, once per frame, which timed actions of the current sign fire. ProcessTimedActions walks
 * every trigger time of currentValues.Section.Sign, ProcessTriggerTime asks ShouldActivate whether
 * the sign time reached or crossed that trigger between the previous frame and this one, and the
 * actions of each firing trigger are gathered into one list. The class keeps no state, so the
 * caller must supply the last frame's sign time in lastValues, and justJumped switches to a
 * one-frame window.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using ZalraFen.Library.Resources;
using ZalraFen.Library.SerializationObject;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// The class to calculate when Timed Actions should trigger if any.
    /// </summary>
    public static class TimedActionProcessor
    {
        #region Public Methods

        /// <summary>
        /// Process the current and last values for a frame to determine if any Timed Actions should trigger.
        /// </summary>
        /// <param name="currentValues"></param>
        /// <param name="lastValues"></param>
        /// <param name="justJumped"></param>
        /// <returns></returns>
        public static IReadOnlyList<ISignageAction> ProcessTimedActions(CurrentValues currentValues, LastValues lastValues, bool justJumped)
        {
            List<ISignageAction> actions = new List<ISignageAction>();
            // Null inputs are logged as an error naming this method and yield an empty list
            // instead of an exception.
            if (currentValues == null || lastValues == null)
            {
                string methodNameParameter = MethodBase.GetCurrentMethod().Name;
                string message = string.Format(CultureInfo.InvariantCulture, Resources.Resources.UnexpectedNullParameterFormat, methodNameParameter);
                ZalrafenStateManager.Instance.LogError(message);
                return actions;
            }

            // currentValues.Section and its Sign must be non-null here; CurrentValues.Clear sets
            // Section to null.
            TimedActions timedActions = currentValues.Section.Sign.TimedActions;

            // If the Sign has no Timed Actions, no need to do anything further.
            if (timedActions.TriggerTimesCount == 0) return actions;

            // Calculate if any Timed Actions should activate and process those that apply
            int intervalBetweenFrames = currentValues.Section.FrameDuration;
            // Each trigger is tested on its own, so several triggers passed in one frame all fire,
            // in the order TimedActions lists them.
            for (int timedActionIndex = 0; timedActionIndex < timedActions.TriggerTimesCount; timedActionIndex++)
            {
                long timedActionTriggerTime = timedActions.GetTimeAt(timedActionIndex);
                IReadOnlyList<ISignageAction> actionsForCurrentTriggerTime = ProcessTriggerTime(timedActionTriggerTime,
                                                                                                lastValues.SignTime,
                                                                                                currentValues.SignTime,
                                                                                                justJumped,
                                                                                                intervalBetweenFrames,
                                                                                                timedActions);
                actions.AddRange(actionsForCurrentTriggerTime);
            }

            return actions;
        }

        #endregion Public Methods

        #region Private Methods

        private static IReadOnlyList<ISignageAction> ProcessTriggerTime(long triggerTime,
                                                                        long lastSignTime,
                                                                        long signTime,
                                                                        bool justJumped,
                                                                        int frameDurationMs,
                                                                        TimedActions timedActions)
        {
            List<ISignageAction> resultActions = new List<ISignageAction>();
            if (timedActions != null && ShouldActivate(triggerTime, lastSignTime, signTime, justJumped, frameDurationMs))
            {
                // The timed trigger should activate
                string message = string.Format(CultureInfo.InvariantCulture, Resources.Resources.TimedTriggerActivatedFormat, triggerTime);
                ZalrafenStateManager.Instance.Logger.LogInformation(message);
                resultActions.AddRange(timedActions.GetActionsForTime(triggerTime));
            }

            return resultActions;
        }

        /// <summary>
        /// Calculate if a TimedAction should trigger for passing nearby.
        /// </summary>
        /// <param name="triggerTime"></param>
        /// <param name="lastSignTime"></param>
        /// <param name="signTime"></param>
        /// <param name="justJumped"></param>
        /// <param name="frameDurationMs"></param>
        /// <returns></returns>
        private static bool ShouldActivate(long triggerTime,
                                           long lastSignTime,
                                           long signTime,
                                           bool justJumped,
                                           int frameDurationMs)
        {
            bool shouldActivate = false;

            // TimedActionTolerance is a look-ahead window: a trigger up to that many milliseconds
            // ahead of the sign time fires early, and the same window added to lastSignTime keeps
            // it from firing again on the next frame.
            long lastSignTimeTolerance = lastSignTime + ZalrafenStateManager.Instance.ApplicationConfiguration.TimedActionTolerance;
            long signTimeTolerance = signTime + ZalrafenStateManager.Instance.ApplicationConfiguration.TimedActionTolerance;
            if (justJumped)
            {
                // After a jump, only triggers within the last frame's span fire; with a 40 ms
                // frame and a signTime of 1000, those are the triggers from 961 through 1000.
                if (triggerTime <= signTime && triggerTime > signTime - frameDurationMs)
                {
                    shouldActivate = true;
                }
            }
            else
            {
                // Moving forward: triggers strictly between lastSignTime plus tolerance and
                // signTime were skipped over and fire now; those within the tolerance of
                // lastSignTime are left out, because the previous frame's look-ahead window
                // covered them.
                if (lastSignTime < signTime && lastSignTimeTolerance < triggerTime && triggerTime < signTime)
                {
                    shouldActivate = true;
                }
                // Look-ahead, on the first frame (lastSignTime below zero, as after
                // LastValues.Clear) or when moving forward. For example, with tolerance 50,
                // lastSignTime 1000 and signTime 1040, a trigger at 1080 fires; on the next frame
                // (1040 to 1080), 1080 is not above 1090, so it does not fire again.
                if ((lastSignTime < 0) || (lastSignTime < signTime && lastSignTimeTolerance < triggerTime))
                {
                    if (signTime <= triggerTime && triggerTime <= signTimeTolerance)
                    {
                        shouldActivate = true;
                    }
                }
                // The sign time went backwards, as on a loop: triggers beyond lastSignTime plus
                // tolerance, which were not reached before the wrap, fire now.
                if (signTime < lastSignTime && lastSignTimeTolerance < triggerTime)
                {
                    shouldActivate = true;
                }
                // On the first frame, or after going backwards, every trigger before the current
                // sign time fires, covering the span from the start up to here.
                if ((lastSignTime < 0) || (signTime < lastSignTime))
                {
                    if (triggerTime < signTime)
                    {
                        shouldActivate = true;
                    }
                }
            }

            // The rules combine by OR into one flag, so a trigger that matches several rules still
            // fires once per call.
            return shouldActivate;
        }

        #endregion Private Methods
    }
}
