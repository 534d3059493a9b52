/*
 * Receives progress reported as a floating-point percentage complete.
 */
namespace ZalraFen.Library.UtilityHelpers
{
  public interface IPercentComplete
  {
    void UpdatePercentComplete( float percent );
  }
}
