/*
 * A user control shown once the KOGS path is chosen, serving as its own card content: it returns
 * itself as the view and no style definition.
 */
using System.Windows;
using System.Windows.Controls;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Common;

namespace BridaZa.DataGov.KOGS.Views
{
    /// <summary>
    /// The KOGS path once chosen.
    /// </summary>
    public partial class KOGS_SelectPathChoiced : UserControl, IBadanieContent
    {
        public KOGS_SelectPathChoiced() => InitializeComponent();

        public StyleResources StyleDefinition => null;
        public FrameworkElement GetViewControl() => this;
    }
}
