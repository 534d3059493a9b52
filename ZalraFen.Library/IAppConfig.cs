using System;

namespace ZalraFen.Library
{
    /// <summary>
    /// The player's application settings.
    /// </summary>
    public interface IAppConfig
    {
        bool DisableDownload { get; }

        string CurrentExeFolder { get; }

        string CurrentExeFullPath { get; }

        string PrimaryFilesFolder { get; }

        string PrimaryReferenceFilesFolder { get; }

        string SecondaryFilesFolder { get; }

        string ImagesFolder { get; }

        string UpgraderFolder { get; }

        string PlayerVersion { get; }

        int Limit { get; }

        string FontName { get; }

        float FontSize { get; }

        int SleepTime { get; }

        string ScreenshotFile { get; }

        string DiagnosticsFile { get; }

        float OverlayScalingFactor { get; }

        int WebLoadTimeInterval { get; }

        bool EnableWebpageLayer { get; }

        /// <summary>
        /// Pixel distance on each axis within which a mouse event near the last primary touch down
        /// or up counts as a duplicate of that touch.
        /// </summary>
        int TouchDuplicateTolerance { get; }

        int TimedActionTolerance { get; }

        int DownloadIntervalSmall { get; }

        Uri ZalraFenUri();

        Uri ConfigurationUri();
    }
}
