/*
 * Code-behind for PrimaryDocumentView.xaml, whose constructor only loads the markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace BridaZa.Documents.Features.Documents.Views
{
    /// <summary>
    /// Interaction logic for PrimaryDocumentView.xaml
    /// </summary>
    public partial class PrimaryDocumentView : UserControl
    {
        public PrimaryDocumentView()
        {
            InitializeComponent();
        }
    }
}
