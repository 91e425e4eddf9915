namespace DalbeBex.Diagnostic
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.IO;
    using System.Reflection;

    public class LogFileObject : ILogFile
    {
        private Boolean canReport = true;              /* Hook variable to enable or disable the logger */
        private TraceSource traceSource;			 /* Interface to the .NET logger structure */
        /// <summary>
        /// This method creates a log file at the specified path.
        /// </summary>
        public virtual void CreateLogFile(string pathToFolder)
        {
            pathToFolder = Path.Combine(pathToFolder, "logs");
            /* *************************** */
            /* The logfile name is generated using the excecutable name 
			 * and incresing serie numbers.
			 */
            string ExecName = Application.Current.ToString();

            // Drops a trailing ".app" from the application's type name; the length check keeps
            // Substring from failing on names shorter than four characters.
            if (ExecName.Length > 5 && ExecName.ToLower().Substring(ExecName.Length - 4) == ".app")
            {
                ExecName = ExecName.Substring(0, ExecName.Length - 4);
            }

            string logFilePath = "";
            int i = -1;
            try
            {
                if (!Directory.Exists(pathToFolder))
                {
                    Directory.CreateDirectory(pathToFolder);
                }
            }
            catch (Exception ex)
            {
                // A failure to create the folder is only shown; the listener below is still
                // created and may then fail on the missing path.
                Error = ex.Message;
                MessageBox.Show("Wystąpił błąd przy próbie tworzenia plików loga aplikacji.\n\n" + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            // Picks the first name in the sequence Name.log, Name_1.log, Name_2.log… that is
            // missing, or at most 10 MB (10485760 bytes) and writable, so an existing small log is
            // appended to rather than replaced.
            do
            {
                i++;
                logFilePath = Path.Combine(pathToFolder, ExecName + (i == 0 ? "" : "_" + i.ToString()) + ".log");
            }
            while (File.Exists(logFilePath) && (new FileInfo(logFilePath).Length > 10485760L || new FileInfo(logFilePath).IsReadOnly));
            /* *************************** */
            if (traceSource != null)
            {
                // When the log is created again, the old source records where logging moves before
                // it is replaced.
                traceSource.TraceData(TraceEventType.Stop, -1, "Ponowne tworzenie pliku logu na ścieżce: " + logFilePath);
            }

            FilePath = logFilePath;
            var t = new TextWriterTraceListener(logFilePath);
            /* Here you can create as many Listeners as you want, diferent levels, etc.
			 * For simplicity in this template only one listener is defined with the 
			 * most verbosed level to save all the logs to the specified text file.
			 */
            var sourceSwitch = new SourceSwitch("SourceSwitch", "Verbose");

            #region CreateLogFormat
            traceSource = new TraceSource(ExecName) { Switch = sourceSwitch };
            traceSource.Listeners.Add(t);
            traceSource.Switch.Level = SourceLevels.All;
            // AutoFlush writes every entry at once, so the file stays complete if the process ends
            // abruptly.
            Trace.AutoFlush = true;
            #endregion
            /* *************************** */
            traceSource.TraceInformation("Current time (UTC)........ : " + DateTime.UtcNow.ToString());
            traceSource.TraceInformation("System version............ : " + Environment.OSVersion?.ToString());
            var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            var version = versionInfo.FileVersion;
            traceSource.TraceInformation("Application version....... : " + version);


            /* *************************** */
        }
        /// <summary>
        /// Path of the log file that CreateLogFile chose.
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// Message of the error met while creating the log folder, null when there was none.
        /// </summary>
        public string Error { get; private set; }

        /// <summary>
        /// Property to enable or disable the log to file behaviours.
        /// </summary>
        public Boolean CanReport
        {
            get
            {
                 return this.canReport;
            }
            set
            {
                // Only a real change is reported; disabling is written before turning off is
                // impossible, so the "disable" message is dropped while the "enable" one is kept.
                if (value != canReport)
                {
                    canReport = value;
                    Report(TraceEventType.Information, 0, "Application logged is " + (value ? "enable." : "disable."));
                }
            }
        }
         /// <summary>
        /// This method writes the log information to the log file.
        /// </summary>
        public virtual void Report(TraceEventType type, int code, string text)
        {
            // Calls before CreateLogFile, or while disabled, are silently ignored.
            if (this.canReport && traceSource != null)
            {
                this.traceSource.TraceEvent(type, code, text);
            }
        }
        public virtual void Report(TraceEventType type, Exception exception)
        {
            // The exception's HResult becomes the event id.
            Report(type, exception.HResult, "#### EXCEPTION ####:" + exception.GetType().FullName + ":   " + exception.Message + "\n" + exception.StackTrace);
        }
    }
}
