/*
 * Code-behind that loads the control's XAML and exposes two named parts of it, so other code can
 * place them separately.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View
{
    public partial class IdentifiersOrderView : UserControl
    {
        public IdentifiersOrderView()
        {
            InitializeComponent();
        }

        public FrameworkElement GetFirstPart()
        {
            return block1;
        }

        public IEnumerable<FrameworkElement> GetSecondPart()
        {
            // Deferred: the children are read and cast when the sequence is enumerated, not when
            // this method returns.
            return block2.Children.Cast<FrameworkElement>();
        }
    }
}
