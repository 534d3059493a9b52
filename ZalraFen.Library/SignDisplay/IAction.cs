namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// An action of a sign's event, run through a visitor.
    /// </summary>
    public interface IAction
    {
        /// <summary>
        /// Hands this action to the visitor, which decides what running it does.
        /// </summary>
        void Accept(IVisitorAction visitor);
    }
}
