using System.Windows;

namespace BridaZa.Launcher.Crash;

/// <summary>
/// The window of a report run (/crashreport): shows the report of the run that failed.
/// </summary>
public partial class CrashWindow : Window
{
    public CrashWindow()
    {
        InitializeComponent();
    }
}
