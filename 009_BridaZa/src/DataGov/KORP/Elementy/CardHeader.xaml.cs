/*
 * Card header whose Title reads and writes the title element's text directly.
 */
using System.Windows.Controls;

namespace BridaZa.DataGov.KORP.Elementy
{
    public partial class CardHeader : UserControl
    {
        public CardHeader()
        {
            InitializeComponent();
        }

        public string Title
        {
            get { return this.title.Text; }
            set { this.title.Text = value; }
        }
    }
}
