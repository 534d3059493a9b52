/*
 * Routes a key press. Any key first lets the screensaver manager end the program while in
 * screensaver mode. After that, 'W' or 'F' sets the state manager's window mode to a normal window
 * or to full screen.
 */
namespace ZalraFen.Library.Forms
{
    public static class KeyPressHandler
    {
        public static void ProcessKeyPress(ZalrafenStateManager stateMan, ScreensaverManager screensaverMan, char key)
        {
            // Every key reaches the screensaver check, not only W or F.
            if (screensaverMan != null)
            {
                screensaverMan.CheckTerminate();
            }

            if (stateMan == null)
            {
                return;
            }

            ProcessKeyPress(stateMan, key);
        }

        public static void ProcessKeyPress(ZalrafenStateManager stateMan, char key)
        {
            CheckKey(key, stateMan, 'W', WindowMode.NormalWindow);
            CheckKey(key, stateMan, 'F', WindowMode.FullScreen);
        }

        private static void CheckKey(char key, ZalrafenStateManager stateMan, char expectedKey, WindowMode newMode)
        {
            WindowMode oldMode = stateMan.CurrentWindowMode;

            // Matching is case-sensitive, so only upper-case 'W' and 'F' switch modes. The mode is
            // written only when it changes; for example, 'F' while already FullScreen does
            // nothing.
            if (key == expectedKey && oldMode != newMode)
            {
                stateMan.CurrentWindowMode = newMode;
            }
        }
    }
}
