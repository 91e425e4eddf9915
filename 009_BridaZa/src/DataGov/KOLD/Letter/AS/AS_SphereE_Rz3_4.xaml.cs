/*
 * Code-behind for a WPF user control defined in XAML; its constructor only loads that markup
 * through InitializeComponent.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace BridaZa.DataGov.KOLD.Letter.AS
{
    /// <summary>
    /// Interaction logic for AS_SphereE_Rz3_4.xaml
    /// </summary>
    public partial class AS_SphereE_Rz3_4 : UserControl
    {
        public AS_SphereE_Rz3_4()
        {
            InitializeComponent();
        }
    }
}
