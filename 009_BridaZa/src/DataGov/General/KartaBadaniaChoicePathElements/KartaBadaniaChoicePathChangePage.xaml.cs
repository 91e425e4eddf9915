/*
 * A WPF user control, built from its XAML by the constructor, that serves as an IBadanieContent
 * view by handing itself back from GetViewControl.
 */
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.General.KartaBadaniaChoicePathElements
{
    /// <summary>
    /// Interaction logic for KartaBadaniaChoicePathChangePage.xaml
    /// </summary>
    public partial class KartaBadaniaChoicePathChangePage : UserControl, IBadanieContent
    {
        public KartaBadaniaChoicePathChangePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reading this property always throws NotSupportedException, so callers must not ask this
        /// view for style resources.
        /// </summary>
        public DalbeBex.Common.StyleResources StyleDefinition => throw new NotSupportedException();

        public FrameworkElement GetViewControl()
        {
            return this;
        }
    }
}
