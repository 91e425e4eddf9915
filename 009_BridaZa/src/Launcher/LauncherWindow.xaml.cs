using System.Windows;

namespace BridaZa.Launcher
{
    /// <summary>
    /// The start-up window: shows the current view model of SystemManager (splash, choice of
    /// configuration or message) and takes its window style and resize mode.
    /// </summary>
    public partial class LauncherWindow : Window
    {
        public LauncherWindow()
        {
            InitializeComponent();
        }
    }
}
