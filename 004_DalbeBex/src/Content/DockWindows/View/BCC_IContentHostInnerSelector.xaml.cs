using System.Windows.Controls;

namespace DalbeBex.Content.DockWindows.View
{
    /// <summary>
    /// Host of a view model that changes its content (IContent.Content) and chooses the view of each content itself,
    /// through its own InnerTemplateSelector.
    /// </summary>
    public partial class BCC_IContentHostInnerSelector : UserControl
    {
        public BCC_IContentHostInnerSelector()
        {
            InitializeComponent();
        }
    }
}
