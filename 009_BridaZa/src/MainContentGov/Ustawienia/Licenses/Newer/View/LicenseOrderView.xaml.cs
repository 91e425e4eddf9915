/*
 * Code-behind that exposes two named regions of its own layout to other code: the first as a
 * single element, the second as the children of a panel.
 */
using DalbeBex.Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View
{
    /// <summary>
    /// Interaction logic for LicenseOrderView.xaml
    /// </summary>
    public partial class LicenseOrderView : UserControl
    {
        public LicenseOrderView()
        {
            InitializeComponent();
        }

        public FrameworkElement GetFirstPart()
        {
            return block1;
        }

        public IEnumerable<FrameworkElement> GetSecondPart()
        {
            // Cast throws if a child is not a FrameworkElement, and the sequence is lazy, so it
            // reflects the panel's children when it is enumerated.
            return block2.Children.Cast<FrameworkElement>();
        }
    }
}
