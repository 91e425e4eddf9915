/*
 * Provides a WPF user control that acts as badanie content by returning itself from
 * GetViewControl; the constructor only loads the XAML through InitializeComponent, so layout and
 * any bindings live in the markup.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Stuff.Services.Documents;
using System.Windows;
using System.Windows.Controls;
namespace BridaZa.DataGov.DJ
{
    /// <summary>
    /// Logika interakcji dla klasy BCC_DJ_KartyKontrolne.xaml
    /// </summary>
    public partial class BCC_DJ_KartyKontrolne : UserControl, IBadanieContent
    {
        public StyleResources StyleDefinition { get; private set; }

        public BCC_DJ_KartyKontrolne()
        {
            InitializeComponent();
        }

        public FrameworkElement GetViewControl()
        {
            return this;
        }
    }
}
