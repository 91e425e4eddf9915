using System.Windows.Controls;

namespace DalbeBex.Content.DockWindows.View
{
    /// <summary>
    /// The body of a DockWindow filled by a DockWindowController (its DataContext).
    /// </summary>
    public partial class DockWindowControllerView : UserControl
    {
        public DockWindowControllerView()
        {
            InitializeComponent();
        }
    }
}
