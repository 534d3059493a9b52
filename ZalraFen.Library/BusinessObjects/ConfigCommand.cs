namespace ZalraFen.Library.BusinessObjects
{
    /// <summary>
    /// The commands the server sends in a config reply.
    /// </summary>
    public enum ConfigCommand
    {
        Reboot,
        Restart,
        Unregister,
        Screenshot,
        Diagnostics
    }
}
