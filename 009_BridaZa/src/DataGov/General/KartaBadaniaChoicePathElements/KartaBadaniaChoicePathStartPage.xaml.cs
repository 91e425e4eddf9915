/*
 * A WPF user control that acts as an IBadanieContent view; InitializeComponent loads its XAML
 * layout, and GetViewControl returns the same instance.
 */
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.General.KartaBadaniaChoicePathElements
{
    /// <summary>
    /// Interaction logic for KartaBadaniaChoicePathStartPage.xaml
    /// </summary>
    public partial class KartaBadaniaChoicePathStartPage : UserControl, IBadanieContent
    {
        public KartaBadaniaChoicePathStartPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any read throws NotSupportedException, so this view provides no style resources to
        /// callers.
        /// </summary>
        public DalbeBex.Common.StyleResources StyleDefinition => throw new NotSupportedException();

        public FrameworkElement GetViewControl()
        {
            return this;
        }
    }
}
