namespace ZalraFen.Library.SignDisplay.Scheduling
{
  /// <summary>
  /// Produces a custom time, see SequencePackage.
  /// </summary>
  public interface ITimeProducer
  {
    /// <summary>
    /// Time is a plain long rather than a DateTime, for a custom time base.
    /// </summary>
    long Time { get; }
  }
}
