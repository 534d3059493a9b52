/*
 * Action holding a sequence name and a push flag. When it runs, both go unchanged to the engine's
 * StartSequence; a null engine does nothing.
 */
using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Action to start a specific sequence
    /// </summary>
    public class StartSequenceAction : ISignageAction
    {
        private bool push;
        private string sequenceName = string.Empty;

        public StartSequenceAction(string name, bool push)
        {
            sequenceName = name;
            this.push = push;
        }

        public void DoAction(IPlayEngine engine)
        {
            if (engine != null)
            {
                engine.StartSequence(sequenceName, push);
            }
        }
    }
}
