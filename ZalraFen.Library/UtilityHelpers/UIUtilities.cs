namespace ZalraFen.Library.UtilityHelpers
{
    using System;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Helpers for the player's windows, screens and tray icon.
    /// </summary>
    public static class UIUtilities
    {
        private static bool exiting;

        /// <summary>
        /// Closes the player's forms and ends the player, with whatever threads it still has running.
        /// </summary>
        public static void ExitApplication()
        {
            // A second call, even one made while the first is still running, returns at once, so
            // disposal runs only once.
            if (exiting)
            {
                return;
            }

            exiting = true;
            Application.Exit();
            ZalrafenStateManager.CheckDispose();
            // Ends the process even with foreground threads still running, which Application.Exit
            // alone would not.
            Environment.Exit(0);
        }

        /// <summary>
        /// Gets the screen of a device name, or null when there is none.
        /// </summary>
        public static Screen GetScreenNamed(string screenName)
        {
            // Exact, case-sensitive match; a null or unknown name gives null.
            return Screen.AllScreens.FirstOrDefault(s => s.DeviceName == screenName);
        }

        /// <summary>
        /// Shows the tray icon with the player's menu.
        /// </summary>
        public static void InitializeSystemTrayIcon(NotifyIcon trayIcon)
        {
            trayIcon.Text = Resources.Resources.SystemTrayIconText;
            trayIcon.ContextMenu = new ZalraFen.Library.ContextMenu(ZalrafenStateManager.Instance);
            trayIcon.Visible = true;
        }
    }
}
