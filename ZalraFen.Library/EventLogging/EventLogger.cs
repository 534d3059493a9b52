/*
 * Records error, warning and information messages twice: in log4net, through the logger passed in
 * or one made for this type, and in bounded in-memory queues that the Messages properties hand out
 * as snapshots. The Log methods fill in a resource text or the exception's message when details
 * are missing. They then call LogDiagnostics, which adds the entry to the shared diagnostics queue
 * and to its level's queue, before writing to log4net. The private accessor properties cap the
 * queues by dropping the oldest entry once a queue is over the configured Limit. Every LogError
 * overload also sets ShowErrorMarker on the shared state manager.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using log4net;

namespace ZalraFen.Library.EventLogging
{
	public class EventLogger : IEventLogger
	{
		private ILog logger;
		/// <summary>
		/// Level buffers; reach them only through the accessor properties below, so that the Limit
		/// trim runs on each read and write.
		/// </summary>
		private ConcurrentQueue<string> errors = new ConcurrentQueue<string>();
		private ConcurrentQueue<string> warnings = new ConcurrentQueue<string>();
		private ConcurrentQueue<string> info = new ConcurrentQueue<string>();
		/// <summary>
		/// Takes entries of every level, prefixed with the upper-case level name and with no
		/// timestamp.
		/// </summary>
		private ConcurrentQueue<string> diagnostics = new ConcurrentQueue<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ZalraFen.Library.EventLogging.EventLogger"/> class.
        /// </summary>
        /// <param name="logger">Logger.</param>
        public EventLogger (ILog logger){
			this.logger = logger;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ZalraFen.Library.EventLogging.EventLogger"/> class.
        /// <remarks>Creates an instance of the default logger under ZalraFen.Library.EventLogging</remarks>
        /// </summary>
        public EventLogger(){
			logger = LogManager.GetLogger(typeof(EventLogger));
		}

		public IReadOnlyCollection<string> ErrorMessages {
			get{
				// Going through ErrorQueue runs the trim first; ToList then copies, so later
				// logging does not alter the returned collection.
				return ErrorQueue.ToList().AsReadOnly();
			}
		}
		
		public IReadOnlyCollection<string> WarningMessages {
			get{
				return WarningQueue.ToList().AsReadOnly();
			}
		}
		
		public IReadOnlyCollection<string> InformationMessages {
			get{
				return InfoMessagesQueue.ToList().AsReadOnly();
			}
		}
		
		public IReadOnlyCollection<string> DiagnosticMessages {
			get{
				return DiagnosticsCollection.ToList().AsReadOnly();
			}
		}

		/// <summary>
		/// Gets the limit of entries in the stack.
		/// </summary>
		/// <value>The limit.</value>
		private static int Limit
		{
			get
			{
				return ZalrafenStateManager.Instance.ApplicationConfiguration.Limit;
			}
		}
		
		/// <summary>
		/// Gets the error queue.
		/// </summary>
		/// <value>The error queue.</value>
		private ConcurrentQueue<string> ErrorQueue{
			get{
				string oldest = string.Empty;
				// Removes at most one entry per access. With Limit 100, a queue of 100 grows to
				// 101 on enqueue; from then each enqueue first drops the oldest, holding it at
				// 101, and a read trims it to 100 before the copy.
				if (errors.Count > Limit)
				{
					errors.TryDequeue(out oldest);
				}
				return errors;
			}
		}
		
		/// <summary>
		/// Gets the queue of warning messages.
		/// </summary>
		/// <value>The queue of warning messages.</value>
		private ConcurrentQueue<string> WarningQueue {
			get{
				string oldest = string.Empty;
				if (warnings.Count > Limit)
				{
					warnings.TryDequeue(out oldest);
				}
				return warnings;
			}
		}
		
		/// <summary>
		/// Gets the queue of information messages.
		/// </summary>
		/// <value>The queue of information messages.</value>
		private ConcurrentQueue<string> InfoMessagesQueue {
			get{
				string oldest = string.Empty;
				if (info.Count > Limit)
				{
					info.TryDequeue(out oldest);
				}
				return info;
			}
		}
		
		/// <summary>
		/// Gets the diagnostics collection.
		/// </summary>
		/// <value>The collection of diagnostics messages.</value>
		private ConcurrentQueue<string> DiagnosticsCollection{
			get{
				string oldest = string.Empty;
				if (diagnostics.Count > Limit)
				{
					diagnostics.TryDequeue(out oldest);
				}
				return diagnostics;
			}
		}

		public void LogError (string message, Exception exception)
		{
			// Set before any check, so even a call with nothing to report turns the marker on.
			ZalrafenStateManager.Instance.ShowErrorMarker = true;
			if (exception == null && string.IsNullOrEmpty(message)) {
				// No queue entry here: only the resource text reaches log4net.
				this.logger.Error(Resources.Resources.LoggerErrorNullDetials);
				return;
			}
			if (exception != null) {
				if (string.IsNullOrEmpty(message)) {
					// An exception without a message is queued and logged under its own Message
					// text.
					message = exception.Message;
				}
				this.LogDiagnostics(message, DiagnosticsType.Error);
				this.logger.Error(message, exception);
				return;
			}
			if (!string.IsNullOrEmpty(message)) {
				this.LogError(message);
			}
		}

		public void LogError (Exception exception)
		{
			ZalrafenStateManager.Instance.ShowErrorMarker = true;
			if (exception != null) {
				this.LogError(string.Empty, exception);
			} else {
				this.logger.Error(Resources.Resources.LoggerErrorNullExceptionObject);
			}
		}

		public void LogError (string message)
		{
			ZalrafenStateManager.Instance.ShowErrorMarker = true;
			if (!string.IsNullOrEmpty(message)) {
				this.LogDiagnostics(message, DiagnosticsType.Error);
				this.logger.Error(message);
			} else {
				this.LogError(Resources.Resources.LoggerErrorEmptyDetails);
			}
		}

		public void LogWarning (string message)
		{
			if (!string.IsNullOrEmpty(message)) {
				this.LogDiagnostics(message, DiagnosticsType.Warning);
				this.logger.Warn(message);
			} else {
				// An empty warning is reported as an error, which also sets the error marker.
				this.LogError(Resources.Resources.LoggerErrorEmptyDetails);
			}
		}

		public void LogWarning (string message, Exception exception)
		{
			if (exception == null && string.IsNullOrEmpty(message)) {
				// Unlike LogError, this path queues its fallback text, as an error.
				this.LogError(Resources.Resources.LoggerErrorNullDetials);
				return;
			}
			if (exception != null) {
				if (string.IsNullOrEmpty(message)) {
					message = exception.Message;
				}
				this.LogDiagnostics(message, DiagnosticsType.Warning);
				this.logger.Warn(message, exception);
				return;
			}
			if (!string.IsNullOrEmpty(message)) {
				this.LogWarning(message);
			}
		}

		public void LogInformation (string message)
		{
			if (!string.IsNullOrEmpty(message)) {
				this.LogDiagnostics(message, DiagnosticsType.Info);
				this.logger.Info(message);
			} else {
				this.LogError(Resources.Resources.LoggerErrorEmptyDetails);
			}
		}

		/// <summary>
		/// Debug text is dropped: it reaches neither log4net nor any queue.
		/// </summary>
		[ExcludeFromCodeCoverage]
		public void LogDebug (string debugInfo)
		{
		}

        /// <summary>
        /// Logs the diagnostics.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="type">Type.</param>
		private void LogDiagnostics(string message, DiagnosticsType type)
		{
			this.DiagnosticsCollection.Enqueue(string.Format(CultureInfo.InvariantCulture, "{0} - {1}", type.ToString().ToUpper(CultureInfo.InvariantCulture), message));
			// Level queues get a timestamp prefix of abbreviated weekday and month, day, 24-hour
			// time, then year. It uses the invariant culture, so the names stay English.
			message = string.Format(CultureInfo.InvariantCulture, "{0} {1}", DateTime.Now.ToString("ddd MMM d HH:mm:ss yyyy", CultureInfo.InvariantCulture), message);
			switch (type)
			{
				case DiagnosticsType.Error:
					this.ErrorQueue.Enqueue(message);
					break;
				case DiagnosticsType.Warning:
					this.WarningQueue.Enqueue(message);
					break;
				case DiagnosticsType.Info:
					this.InfoMessagesQueue.Enqueue(message);
					break;
			}
		}
	}
}
