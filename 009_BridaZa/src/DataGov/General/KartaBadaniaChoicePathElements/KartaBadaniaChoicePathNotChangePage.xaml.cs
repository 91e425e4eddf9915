/*
 * A XAML-backed user control that fulfils IBadanieContent by returning itself as the view control,
 * with no other state or logic.
 */
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.General.KartaBadaniaChoicePathElements
{
    /// <summary>
    /// Interaction logic for KartaBadaniaChoicePathNotChangePage.xaml
    /// </summary>
    public partial class KartaBadaniaChoicePathNotChangePage : UserControl, IBadanieContent
    {
        public KartaBadaniaChoicePathNotChangePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Always throws NotSupportedException on read, so any caller that queries the style
        /// definition must avoid this view.
        /// </summary>
        public DalbeBex.Common.StyleResources StyleDefinition => throw new NotSupportedException();

        public FrameworkElement GetViewControl()
        {
            return this;
        }
    }
}
