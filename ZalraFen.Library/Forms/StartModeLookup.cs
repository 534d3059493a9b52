/*
 * Converts between StartMode values and the titles shown for them.
 */
namespace ZalraFen.Library.Forms
{
    public static class StartModeLookup
    {
        public static readonly string FullScreenTitle = "Full-Screen";
        public static readonly string WindowTitle = "Window";
        public static readonly string AskUserTitle = "Ask User";

        /// <summary>
        /// Every mode other than FullScreen and Window, Unknown included, maps to the Ask User
        /// title.
        /// </summary>
        public static string GetTitleForMode(StartMode mode)
        {
            switch (mode)
            {
                case StartMode.FullScreen:
                    return FullScreenTitle;
                case StartMode.Window:
                    return WindowTitle;
                default:
                    return AskUserTitle;
            }
        }

        public static StartMode GetModeForTitle(string title)
        {
            // Matching is exact and case-sensitive. Ask User or any other title gives Unknown, so
            // Ask User comes back as Unknown and not as its own mode. A null title throws.
            if (title.Equals(FullScreenTitle))
            {
                return StartMode.FullScreen;
            }
            else if (title.Equals(WindowTitle))
            {
                return StartMode.Window;
            }
            else
            {
                return StartMode.Unknown;
            }
        }
    }
}
