using DalbeBex.Common;
using DalbeBex.Content.Documents;
using DalbeBex.Content.Documents.Section.Division;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.Documents.Notes.View
{
    /// <summary>
    /// Logika interakcji dla klasy DocumentNoteView.xaml
    /// </summary>
    public partial class DocumentNoteView : UserControl
    {
        public DocumentNoteView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Zwraca wszystkie sekcje, składające się na całą zakładkę notatki.
        /// </summary>
        /// <returns>Wszystkie sekcje, składające się na całą zakładkę notatki.</returns>
        public IEnumerable<KSekcja> GetKSekcje()
        {
            // Each child of the panel becomes one section, in panel order; an empty panel yields
            // no sections. Children that split text into parts go through the division creator,
            // every other element is wrapped whole.
            foreach (FrameworkElement element in parent.Children)
            {
                if (element is IControlMultiPart<TextBox>)
                {
                    yield return KSekcjaDivCreator.Create(element as IControlMultiPart<TextBox>);
                }
                else
                {
                    yield return new KSekcja(element);
                }
            }
        }
    }
}
