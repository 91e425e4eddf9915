/*
 * Hosts the Zarządzaj view built by InitializeComponent, and presents itself as badanie content
 * that returns itself as the view and has no style resources.
 */
using CSharpClasses.Common;
using BridaZa.MainContentGov.Badania;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.PlanTerapii.BadanieContent
{
    /// <summary>
    /// Interaction logic for BCC_Zarządzaj.xaml
    /// </summary>
    public partial class BCC_Zarządzaj : UserControl, IBadanieContent
    {

        public BCC_Zarządzaj()
        {
            InitializeComponent();
        }

        #region IBadanieContent Members

        FrameworkElement IBadanieContent.GetViewControl()
        {
            return this;
        }

        StyleResources IBadanieContent.StyleDefinition
        {
            get { return null; }
        }

        #endregion
    }
}
