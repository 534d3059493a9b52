/*
 * Ends the program through the injected terminator when the screensaver query reports screensaver
 * mode and the user presses a key or moves the mouse. The mouse overload records the first
 * position it sees and terminates only on a later, different position.
 */
namespace ZalraFen.Library.Forms
{
    public class ScreensaverManager
    {
        private int lastMouseX;
        private int lastMouseY;

        private ITerminator terminator;
        private IScreensaverQuery screensaver;

        public ScreensaverManager(ITerminator terminator, IScreensaverQuery screensaver)
        {
            this.screensaver = screensaver;
            this.terminator = terminator;
            this.lastMouseX = 0;
            this.lastMouseY = 0;
        }

        public void CheckTerminate()
        {
            if (this.screensaver.IsInScreensaverMode())
            {
                this.terminator.Terminate();
            }
        }

        public void CheckTerminate(int mouseX, int mouseY)
        {
            if (this.screensaver.IsInScreensaverMode())
            {
                // A stored (0,0) means no position has been recorded yet. For example, (0,0) then
                // (120,40) only records, then (121,40) terminates. A real first position of (0,0)
                // also counts as unrecorded.
                if ((lastMouseX == 0) && (lastMouseY == 0))
                {
                    lastMouseX = mouseX;
                    lastMouseY = mouseY;
                }
                else if ((lastMouseX != mouseX) || (lastMouseY != mouseY))
                {
                    this.terminator.Terminate();
                }
            }
        }
    }
}
