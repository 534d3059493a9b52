namespace ZalraFen.Library
{
    /// <summary>
    /// How the player starts. The local-options file and the settings editor name the values Unknown, FullScreen
    /// and Window; the start-up names them PromptOnStart, RunAsScreenSaver and RunAsWindow: the same three values.
    /// </summary>
    public enum StartMode
    {
        Unknown,
        FullScreen,
        Window,
        /// <summary>
        /// The aliases share the values 0, 1 and 2. For such values, Enum.ToString may return
        /// either name.
        /// </summary>
        PromptOnStart = Unknown,
        RunAsScreenSaver = FullScreen,
        RunAsWindow = Window
    }
}
