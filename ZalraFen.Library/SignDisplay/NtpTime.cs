namespace ZalraFen.Library.SignDisplay
{
    using System;
    using System.Globalization;
    using ZalraFen.Library.UtilityHelpers;

    /// <summary>
    /// Provides and maintains synchronized timer with network sources through SNTP.
    /// </summary>
    public class NtpTime : ISynchronizationAgent
    {
        /// <summary>
        /// The name of the NTP server to sync time with.
        /// </summary>
        private string sntpServer = ZalrafenStateManager.Instance.Configuration.NtpServer;

        private SntpClient sntpClient;

        /// <summary>
        /// This is null until the first read, so the first correction counts as a change equal to
        /// its whole value and is logged if positive.
        /// </summary>
        private long? previousCorrection;

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="NtpTime" /> class.
        /// </summary>
        public NtpTime()
        {
            this.sntpClient = new SntpClient(this.sntpServer);
            this.sntpClient.Connect(false);
        }

        #endregion

        /// <summary>
        /// Gets the difference in milliseconds between the local clock and the 
        /// clock retrieved from a local corrected by network sources.
        /// </summary>
        /// <value>The correction in milliseconds.</value>
        public long CorrectionInMilliseconds
        {
            get
            {
                if (!this.sntpServer.Equals(ZalrafenStateManager.Instance.Configuration.NtpServer))
                {
                    // server name has changed > need to reconnect
                    this.sntpServer = ZalrafenStateManager.Instance.Configuration.NtpServer;
                    this.sntpClient = new SntpClient(this.sntpServer);
                }

                // Connect(false) runs on every read, not only once in the constructor.
                this.sntpClient.Connect(false);

                long correction = this.sntpClient.LocalClockOffset;

                long change = correction;
                if (this.previousCorrection != null)
                {
                    change = Math.Abs(correction - this.previousCorrection.Value);
                    // A jump of more than 150 ms from the last value counts as a spike. It is
                    // logged and queried once more, and the second result is kept whatever it is.
                    if (change > 150)
                    {
                        ZalrafenStateManager.Instance.Logger.LogWarning(string.Format(CultureInfo.InvariantCulture, Resources.Resources.NtpSpikeFormat, change));
                        this.sntpClient.Connect(false);
                        correction = this.sntpClient.LocalClockOffset;
                        change = Math.Abs(correction - this.previousCorrection.Value);
                    }
                }

                if (change > 0)
                {
                    ZalrafenStateManager.Instance.Logger.LogWarning(string.Format(CultureInfo.InvariantCulture, Resources.Resources.NtpSyncChangeFormat, change));
                }

                // The returned value, whether or not it came from a retry, becomes the base for
                // the next comparison.
                this.previousCorrection = correction;

                return correction;
            }
        }
    }
}
