/*
 * Visitor with one method per action kind: timeline go-to, timeline play, timeline pause, and
 * full-screen video.
 */
namespace ZalraFen.Library.SignDisplay
{
  /// <summary>
  /// Used by SignScheduleVisitor.
  /// </summary>
  public interface IVisitorAction
  {
    void VisitTimelineGoTo( ActionTimelineGoTo action );
    void VisitTimelinePlay( ActionTimelinePlay action );
    void VisitTimelinePause( ActionTimelinePause action );
    void VisitVideoFullScreen( ActionVideoFullScreen action );
  }
}
