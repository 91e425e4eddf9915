using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using BridaZa.Launcher;
using BridaZa.Launcher.Crash;

namespace BridaZa
{
    /// <summary>
    /// The program: a report run (/crashreport) shows the crash report of a failed run; any other
    /// run opens the launcher window and starts the start-up sequence of SystemManager.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            if (AppCrashHandler.HasArgsErrorReport(e.Args))
                return;

            var systemManager = new SystemManager(e, Dispatcher);
            var window = new LauncherWindow { DataContext = systemManager };
            systemManager.Window = window;
            window.Show();
            systemManager.Start();
        }

        /// <summary>
        /// Starts a new instance of the program with the arguments of this one (elevated when asked).
        /// </summary>
        public static void RunBridaZaAnotherTime(bool asAdministrator = false)
        {
            var args = Environment.GetCommandLineArgs().Skip(1).Select(a => a.Contains(' ') ? "\"" + a + "\"" : a);
            var startInfo = new ProcessStartInfo(Environment.ProcessPath!, string.Join(" ", args)) { UseShellExecute = true };
            if (asAdministrator)
                startInfo.Verb = "runas";
            Process.Start(startInfo);
        }
    }
}
