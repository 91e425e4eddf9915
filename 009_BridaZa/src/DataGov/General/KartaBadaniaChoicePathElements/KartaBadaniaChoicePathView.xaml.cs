/*
 * A WPF user control used as the content view of the path-choice card. It hands itself out as its
 * view control and supplies no style resources.
 */
using DalbeBex.Common;
using BridaZa.Stuff.Services.Documents;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;

namespace BridaZa.DataGov.General.KartaBadaniaChoicePathElements
{
    /// <summary>
    /// Logika interakcji dla klasy KartaBadaniaChoicePathView.xaml
    /// </summary>
    public partial class KartaBadaniaChoicePathView : UserControl, IBadanieContent, IBadanieContentModelView, IContentView
    {
        public KartaBadaniaChoicePathView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Always null, so this view supplies no style definition of its own.
        /// </summary>
        public DalbeBex.Common.StyleResources StyleDefinition => null;

        /// <summary>
        /// The control is its own view, so callers receive this same instance.
        /// </summary>
        public FrameworkElement GetViewControl()
        {
            return this;
        }
    }
}
