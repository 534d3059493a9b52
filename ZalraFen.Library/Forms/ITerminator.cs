namespace ZalraFen.Library.Forms
{
    /// <summary>
    /// Ends the player.
    /// </summary>
    public interface ITerminator
    {
        void Terminate();
    }
}
