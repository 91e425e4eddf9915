/*
 * Code-behind for a WPF user control whose layout is defined in XAML; the constructor only loads
 * it through InitializeComponent.
 */
using BridaZa.DataGov.KOLD.ExtensionsForCards;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace BridaZa.DataGov.KOLD.Letter.AS
{
    /// <summary>
    /// Interaction logic for AS_SphereE_Rz2.xaml
    /// </summary>
    public partial class AS_SphereE_Rz2 : UserControl
    {
        public AS_SphereE_Rz2()
        {
            InitializeComponent();
        }
    }
}
