namespace ZalraFen.Library
{
    /// <summary>
    /// The state of the player. The start-up enters it as Initialized (a registered device: signage)
    /// or NeedSetup (registration).
    /// </summary>
    public enum ZalrafenState
    {
        None,
        Registering,
        Signage,
        Engineering,
        /// <summary>
        /// Same values as Signage and Registering; a switch may use only one name of each pair.
        /// </summary>
        Initialized = Signage,
        NeedSetup = Registering
    }
}
