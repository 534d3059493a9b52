namespace ZalraFen.Library.EventLogging
{
    /// <summary>
    /// The kind of a logged message.
    /// </summary>
    public enum DiagnosticsType
    {
        /// <summary>
        /// Upper-cased, the name heads each diagnostics entry, as in "ERROR - ...".
        /// </summary>
        Error,
        Warning,
        Info
    }
}
