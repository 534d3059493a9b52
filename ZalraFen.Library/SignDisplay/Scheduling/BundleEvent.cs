/*
 * Timed schedule entry that carries the bundle to play once its date and time are reached.
 */
namespace ZalraFen.Library.SignDisplay.Scheduling
{
    public class BundleEvent : TimedEventStd
    {
        public BundleEvent(SimpleDate date, TimeOfDay time, Bundle bundle) : base(date, time)
        {
            this.Bundle = bundle;
        }

        public Bundle Bundle { get; private set; }
    }
}
