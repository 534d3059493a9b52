/*
 * Trigger that hands itself to a trigger visitor through Accept.
 */
namespace ZalraFen.Library.SignDisplay.Scheduling
{
  public interface ITrigger
  {
    void Accept( IVisitorTrigger visitor );

  }
}
