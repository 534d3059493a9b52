namespace ZalraFen.Library
{
    /// <summary>
    /// How a form is shown: a sizable window (NormalWindow, which the start-up calls ResizableWindow)
    /// or borderless full screen (FullScreen, which the start-up calls Panel).
    /// </summary>
    public enum WindowMode
    {
        NormalWindow,
        FullScreen,
        /// <summary>
        /// Aliases share the value, so ToString and a switch cannot tell the two names apart.
        /// </summary>
        ResizableWindow = NormalWindow,
        Panel = FullScreen
    }
}
