/*
 * Action that resumes signage by calling PauseSignage(false) on a non-null engine.
 */
namespace ZalraFen.Library.SignDisplay
{
    public class ResumeAction : ISignageAction
    {
        public void DoAction(IPlayEngine engine)
        {
            if (engine != null)
            {
                engine.PauseSignage(false);
            }
        }
    }
}
