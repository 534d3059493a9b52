using System.Linq;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// The results returned from the IPlayEngine GetNextFrameResults method.
    /// These results basically fix-up the values to prepare for rendering.
    /// </summary>
    public class EngineResult
    {
        /// <summary>
        /// This is a plain data holder with no checks. Each property is null, 0 or false until it
        /// is set.
        /// </summary>
        public SignDisplay.Section Section { get; set; }
        public SignDisplay.Section ExpectedNextSection { get; set; }
        public long SectionTime { get; set; }
        public long SignTime { get; set; }
        public Video Video { get; set; }
        public long VideoTime { get; set; }
        public bool IsVideoInPreDelay { get; set; }
        public bool IsVideoPaused { get; set; }
        public long WallTime { get; set; }
        public int BackgroundPercent { get; set; }
        public bool ShowError { get; set; }
        public bool IsSynchronized { get; set; }
    }
}
