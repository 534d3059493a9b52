namespace ZalraFen.Library.Forms
{
    /// <summary>
    /// The steps of device registration, in order.
    /// </summary>
    public enum RegistrationState
    {
        /// <summary>
        /// Each value gets one row on the form, in this order.
        /// </summary>
        Connected,
        AcquiredId,
        WaitOver,
        Configuring
    }
}
