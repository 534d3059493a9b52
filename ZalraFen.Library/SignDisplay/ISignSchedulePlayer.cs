using ZalraFen.Library.SignDisplay.Scheduling;

namespace ZalraFen.Library.SignDisplay
{
  /// <summary>
  /// Plays a WeekPlan, typically loaded via Serialization.PlanFactory.LoadFromXmlIfNecessary().
  /// Consumers of ISignSchedulePlayer typically have previously implemented IVisitorPlan
  /// in such a way as to register to receive the weekplan's events.
  /// Registered consumers will typcially check the repeat times on a given event.
  /// They may then call, e.g., IBundlePlayer.PlayBundle().
  /// See IBundlePlayer.
  /// </summary>
  public interface ISignSchedulePlayer
  {
    /// <summary>
    /// The plan only raises events, and registered visitors decide whether to play bundles.
    /// </summary>
    void PlayWeekPlan( WeekPlan plan );
    /// <summary>
    /// StopPlan takes no plan argument and acts on whatever is playing.
    /// </summary>
    void StopPlan();
  }
}
