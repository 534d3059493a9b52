namespace ZalraFen.Library.Forms
{
    /// <summary>
    /// Tells whether the player runs as a screensaver.
    /// </summary>
    public interface IScreensaverQuery
    {
        /// <summary>
        /// The answer is read on each call; nothing here caches it.
        /// </summary>
        bool IsInScreensaverMode();
    }
}
