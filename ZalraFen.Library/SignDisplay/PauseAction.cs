/*
 * Action that pauses signage by calling PauseSignage(true) on a non-null engine.
 */
namespace ZalraFen.Library.SignDisplay
{
    public class PauseAction : ISignageAction
    {
        public void DoAction(IPlayEngine engine)
        {
            if (engine != null)
            {
                engine.PauseSignage(true);
            }
        }
    }
}
