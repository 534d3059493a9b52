/*
 * Implements ITerminator by exiting the whole application through UIUtilities.
 */
using ZalraFen.Library.UtilityHelpers;

namespace ZalraFen.Library.Forms
{
    public class TerminatorMain : ITerminator
    {
        #region ITerminator

        public void Terminate()
        {
            UIUtilities.ExitApplication();
        }

        #endregion // ITerminator
    }
}
