using System;

namespace BridaZa.ElementySystemu.License.Status
{
    /// <summary>
    /// A progress notice of a licence job; Notice is null when only the job state changes.
    /// </summary>
    public class ProcessNoticeEventArgs : EventArgs
    {
        public string? Notice { get; }
        public LicenseStatusCurrentJob CurrentJob { get; }
        /// <summary>The job the notice tells of as started (its current job).</summary>
        public LicenseStatusCurrentJob StartedAction => CurrentJob;

        public ProcessNoticeEventArgs(string? notice, LicenseStatusCurrentJob currentJob)
        {
            Notice = notice;
            CurrentJob = currentJob;
        }
    }
}
