/*
 * Single line of a card showing a title and a description.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.KORP.Elementy
{
    public partial class KORP_O_Line : UserControl
    {
        public KORP_O_Line()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both properties pass straight through to the text elements; the control stores no value
        /// of its own.
        /// </summary>
        public string Title
        {
            get { return tbType.Text; }
            set { tbType.Text = value; }
        }

        public string Description
        {
            get { return edInfo.Text; }
            set { edInfo.Text = value; }
        }

        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(KORP_O_Line));
    }
}
