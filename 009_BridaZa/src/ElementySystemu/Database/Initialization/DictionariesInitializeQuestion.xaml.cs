/*
 * WPF user control whose code-behind only loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.ElementySystemu.Database.Initialization
{
    public partial class DictionariesInitializeQuestion : UserControl
    {
        public DictionariesInitializeQuestion()
        {
            // Builds the markup-declared controls; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
