namespace ZalraFen.Library
{
    /// <summary>
    /// Whether the player runs as a screensaver, which ends on user input, or as a plain player.
    /// </summary>
    public enum InteractionMode
    {
        /// <summary>
        /// First member, so an unset InteractionMode value is Documentary.
        /// </summary>
        Documentary,
        Screensaver
    }
}
