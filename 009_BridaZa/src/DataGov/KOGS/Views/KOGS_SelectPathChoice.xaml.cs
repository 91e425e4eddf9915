using System.Windows;
using System.Windows.Controls;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Common;

namespace BridaZa.DataGov.KOGS.Views
{
    /// <summary>
    /// The choice of the KOGS path (individual or group diagnosis), on the path card's commands.
    /// </summary>
    public partial class KOGS_SelectPathChoice : UserControl, IBadanieContent
    {
        public KOGS_SelectPathChoice() => InitializeComponent();

        public StyleResources StyleDefinition => null;
        public FrameworkElement GetViewControl() => this;
    }
}
