using System.Windows.Controls;

namespace BridaZa.Documents.Features.ObjectsFinder.Views
{
    /// <summary>
    /// A finder page: the text to find by and what it found, each with its button to add it.
    /// </summary>
    public partial class ObjectFinderView : UserControl
    {
        public ObjectFinderView()
        {
            InitializeComponent();
        }
    }
}
