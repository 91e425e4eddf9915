using System.Windows;
using System.Windows.Controls;
using DalbeBex.Common;
using BridaZa.MainContentGov.Badania.Utility.Model.Manager;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.DataGov.BadanieContent
{
    /// <summary>
    /// A card's content that shows a form of a model (such as the user's certificate form) inside
    /// the card; the model's manager is the window the form belongs to.
    /// </summary>
    public class BCC_FrameWindows : ContentControl, IBadanieContent
    {
        public ModelContentManager ModelWindowManager { get; set; }

        public StyleResources StyleDefinition => null;

        public FrameworkElement GetViewControl() => this;
    }
}
