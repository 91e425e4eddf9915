/*
 * Takes its XAML content through the Child property and passes each size change of the vb element
 * to ChangeSize.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.BadanieContent
{
    /// <summary>
    /// Logika interakcji dla klasy BCC_ViewBoxFrame.xaml
    /// </summary>
    [System.Windows.Markup.ContentProperty("Child")]
    public partial class BCC_ViewBoxFrame : UserControl
    {
        public BCC_ViewBoxFrame()
        {
            this.InitializeComponent();
        }

        private void vb_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only the new size is forwarded; the previous size in the event arguments is not
            // used.
            ChangeSize(e.NewSize);
        }
        private void ChangeSize(Size value)
        {
        }
    }
}
