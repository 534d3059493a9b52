/*
 * Visitor with one method each for timed and touch triggers.
 */
namespace ZalraFen.Library.SignDisplay.Scheduling
{
  public interface IVisitorTrigger
  {
    void VisitTimed( TriggerTimed trigger );
    void VisitTouch( TriggerTouch trigger );
  }
}
