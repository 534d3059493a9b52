namespace ZalraFen.Library
{
    /// <summary>
    /// How playback keeps time, named as the server's synchronisation_method.
    /// </summary>
    public enum SynchronizationMode
    {
        /// <summary>
        /// None is 0, the value an unset field or parse default takes.
        /// </summary>
        None,
        Ntp
    }
}
