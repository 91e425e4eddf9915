using System.Windows.Controls;

namespace BridaZa.Documents.Views.ListOfDocument
{
    /// <summary>
    /// The list of documents: filters above, the documents with their actions, the next page below.
    /// </summary>
    public partial class ListOfDocumentsView : UserControl
    {
        public ListOfDocumentsView()
        {
            InitializeComponent();
        }
    }
}
