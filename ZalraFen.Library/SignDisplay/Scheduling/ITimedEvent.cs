/*
 * Scheduled event with a start date, a time of day, a settable one-off flag, and ordering.
 */
namespace ZalraFen.Library.SignDisplay.Scheduling
{
  public interface ITimedEvent
  {
    SimpleDate StartDate { get; }
    TimeOfDay TimeOfDay { get; }

    bool IsOneOff { get; set; }


    int CompareTo( ITimedEvent other );

  }
}
