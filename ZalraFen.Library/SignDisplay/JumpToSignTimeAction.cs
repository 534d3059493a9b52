using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Action to jump to a specific sign time
    /// </summary>
    public class JumpToSignTimeAction : ISignageAction
    {
        private long targetTime;

        /// <summary>
        /// The target time is stored as given. A null engine makes the action do nothing.
        /// </summary>
        public JumpToSignTimeAction(long targetTime)
        {
            this.targetTime = targetTime;
        }

        public void DoAction(IPlayEngine engine)
        {
            if (engine != null)
            {
                engine.JumpSignageToSignTime(targetTime);
            }
        }
    }
}
