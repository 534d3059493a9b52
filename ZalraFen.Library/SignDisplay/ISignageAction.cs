namespace ZalraFen.Library.SignDisplay
{
  /// <summary>
  /// A signage action provides information to the Repeater, which at the appropriate playback
  /// time does signActionObject.doAction().  That's a bit odd -- it's like a "callback."
  /// DoAction() might issue commands to the JumpTo, Play, Pause, Stop, etc., see below.
  /// </summary>
  public interface ISignageAction
  {
    /// <summary>
    /// The engine is passed on each call, so an action need not keep its own reference to it.
    /// </summary>
    void DoAction( IPlayEngine engine );
  }
}
