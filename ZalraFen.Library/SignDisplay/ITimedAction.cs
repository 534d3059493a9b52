namespace ZalraFen.Library.SignDisplay
{
  /// <summary>
  /// Used by TimedActionBlock.
  /// </summary>
  public interface ITimedAction
  {
    /// <summary>
    /// Time pairs with Action to say when that action is done.
    /// </summary>
    long Time { get; }
    ISignageAction Action { get; }
  }
}
