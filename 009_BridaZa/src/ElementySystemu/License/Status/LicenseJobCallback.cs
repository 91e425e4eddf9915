/*
 * Delivers license-status job notifications through one event, either directly on the calling
 * thread or queued onto the WPF application dispatcher. JobEventArg carries the notifier, the
 * notify kind, an optional message and optional data, and JobResultEventArg adds a job result. On
 * the dispatcher path, handler exceptions are logged and shown in a message box instead of
 * reaching the caller.
 */
using DalbeBex.Diagnostic;
using System;
using System.Diagnostics;
using System.Windows;

namespace BridaZa.ElementySystemu.License.Status {
	public class LicenseJobCallback {
		#pragma warning disable
		/// <summary>
		/// Zdarzenie do informowania
		/// </summary>
		public event EventHandler<JobEventArg>? OnJobNotify;
		#pragma warning restore

		public class JobEventArg : EventArgs {
			public object? NotifiedBy { get; }
			public LicenseStatusJobNotify JobNotified { get; }
			public string? Message { get; }
			public object? Data { get; }
			public JobEventArg(object? notifiedBy, LicenseStatusJobNotify jobNotified, string? message, object? data) {
				NotifiedBy = notifiedBy; JobNotified = jobNotified;
				Message = message; Data = data;
			}
		}
		public class JobResultEventArg : JobEventArg {
			public LicenseStatusJobResult JobResult { get; }
			public JobResultEventArg(object? notifiedBy, LicenseStatusJobNotify jobNotified, string? message, object? data, LicenseStatusJobResult jobResult) 
					: base(notifiedBy, jobNotified, message, data) {
				JobResult = jobResult;
			}
		}

		/// <summary>
		/// Element do dowolnego wykorzystania przez klienta
		/// </summary>
		public object? Tag;

		/// <summary>
		/// Defaults to true, so notifications go through the application dispatcher unless a caller
		/// clears this.
		/// </summary>
		public bool NotifyViaDispatcher = true;

		public void NotifyJobNotify(object? notifiedBy, LicenseStatusJobNotify finishedJob, string? message = null, object? data = null) {
			NotifyJobNotify(new JobEventArg(notifiedBy, finishedJob, message, data));
		}
		public void NotifyJobNotify(JobEventArg jea) {
			if(NotifyViaDispatcher) {
				// With no current WPF application, the notification is dropped without being
				// raised.
				if(Application.Current != null) {
					// BeginInvoke only queues the call, so the caller returns before any handler
					// runs.
					Application.Current.Dispatcher.BeginInvoke(new Action<JobEventArg>(JobFinished_InvokeByApplicationDispatcher), jea);
				}
			}
			else {
				// Handlers run on the calling thread here, and their exceptions reach the caller.
				OnJobNotify?.Invoke(this, jea);
			}
		}
		private void JobFinished_InvokeByApplicationDispatcher(JobEventArg jea) {
			try {
				OnJobNotify?.Invoke(this, jea);
			}
			catch(Exception exc) {
				LogFile.Report(TraceEventType.Error, exc);
				MessageBox.Show("LicenseJobCallback.JobFinished_InvokeByApplicationDispatcher: " + exc.Message, "Internal error", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}
	}
}
