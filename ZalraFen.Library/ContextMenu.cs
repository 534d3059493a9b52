namespace ZalraFen.Library
{
    using System.Linq;
    using System.Windows.Forms;
    using ZalraFen.Library.UtilityHelpers;

    /// <summary>
    /// The tray icon's menu: switch the player's mode, pick the display it shows on, exit.
    /// </summary>
    public class ContextMenu : System.Windows.Forms.ContextMenu
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContextMenu"/> class.
        /// </summary>
        /// <param name="stateManager">The state manager the menu acts on.</param>
        public ContextMenu(ZalrafenStateManager stateManager)
        {
            // Each mode item asks the state manager for a transition; the menu keeps no state of
            // its own.
            var modes = this.MenuItems.Add(Resources.Resources.Modes);
            modes.MenuItems.Add(Resources.Resources.Signage, (sender, e) => stateManager.Transition(ZalrafenState.Signage));
            modes.MenuItems.Add(Resources.Resources.Engineering, (sender, e) => stateManager.Transition(ZalrafenState.Engineering));
            modes.MenuItems.Add(Resources.Resources.Registration, (sender, e) => stateManager.Transition(ZalrafenState.Registering));

            var displays = this.MenuItems.Add(Resources.Resources.Displays);
            // The display list is read once, when the menu is built, so a display connected later
            // is not listed.
            foreach (var screenName in Screen.AllScreens.Select(s => s.DeviceName))
            {
                // Each pass of foreach has its own screenName, so every item's handler holds its
                // own display name.
                displays.MenuItems.Add(screenName, (sender, e) =>
                {
                    // The preferred screen is set before CheckApplyWindowMode runs, so that call
                    // sees the new choice.
                    stateManager.SetPreferredScreen(screenName);
                    stateManager.CheckApplyWindowMode();
                });
            }

            this.MenuItems.Add(Resources.Resources.Exit, (sender, e) => UIUtilities.ExitApplication());
        }
    }
}
