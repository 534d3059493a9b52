/*
 * Supplies the current date and time as a DateTime through a replaceable source.
 */
using System;

namespace ZalraFen.Library.SignDisplay.Scheduling
{
  public interface IDateTimeProducer
  {
    DateTime DateTimeNow { get; }
  }
}
