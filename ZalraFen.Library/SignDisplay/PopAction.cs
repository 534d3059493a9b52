using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Action to pop the LivePlaylistItems off the stack and back to the Main Sequence.
    /// </summary>
    public class PopAction : ISignageAction
    {
        public void DoAction(IPlayEngine engine)
        {
            if (engine != null)
            {
                // A null engine makes this a no-op. Otherwise one engine call pops and pauses.
                engine.PopSequenceAndPause();
            }
        }
    }
}
