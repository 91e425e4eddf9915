using System.Windows;
using System.Windows.Controls;
using CSharpClasses.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Controls.Visual.TreeHelper;
using BridaZa.Documents.General;
using BridaZa.MainContentGov;
using BridaZa.MainContentGov.Badania;

namespace BridaZa.DataGov.PlanTerapii.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_CelSzczegolowy.xaml
    /// </summary>
    public partial class KSekcja_CelSzczegolowy : UserControl
    {
        public KSekcja_CelSzczegolowy()
        {
            InitializeComponent();
        }

        public bool IsFirst { get; set; }

        public event SimpleEventHandler ButtonChangeContentClick;

        /// <summary>
        /// The scroll position is saved before the handler runs, so it can be restored after the
        /// content changes.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            using (new WaitCursor())
            {
                // Resolves to null when the section is not inside a study's dock window, in which
                // case the save is skipped.
                KDokument dokument = (KVisualTreeHelper.FindParent<DockWindow>(this)?.Content as BadanieViewModel)?.CurrentKarta?.Dokument;
                if (dokument != null)
                {
                    dokument.SaveScrollVerticalPosition();
                }

                if (ButtonChangeContentClick != null)
                {
                    ButtonChangeContentClick(this);
                }
            }
        }
    }
}
