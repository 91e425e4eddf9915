/*
 * Holds a footnote as a marker and text, and shows it in a control that can be handed to document
 * layout as a section joined to the one before it.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.KORP.Elementy
{
    public class FootNoteParagraph
    {
        /// <summary>
        /// Code that selects the built-in footnote about using interview information.
        /// </summary>
        public const int FOOTNOTE_INFOZWYWIADU = 1;

        public string Id;
        public string Description;

        public FootNoteParagraph(string id, string description)
        {
            Id          = id;
            Description = description;
        }

        /// <summary>
        /// Any code other than FOOTNOTE_INFOZWYWIADU leaves both Id and Description unset.
        /// </summary>
        public FootNoteParagraph(int footNoteId)
        {
            if (footNoteId == FOOTNOTE_INFOZWYWIADU)
            {
                Id          = "*";
                Description = "Jeżeli nie jest możliwe wykonanie obserwacji własnej, do oceny umiejętności należy wykorzystać informacje z wywiadu z opiekunem dziecka.";
            }
        }
    }

    public partial class FootNote : UserControl
    {
        public FootNote(FootNoteParagraph footNotes = null)
        {
            this.InitializeComponent();
            this._footNotes = footNotes;
            if (footNotes != null)
            {
                this.id.Text = this._footNotes.Id;
                this.ds.Text = this._footNotes.Description;
            }

            // With no footnote text the marker and text are both collapsed, so an empty footnote
            // takes up no visible space.
            if (this.ds.Text.Length == 0)
            {
                this.ds.Visibility = Visibility.Collapsed;
                this.id.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Wraps footNoteGrid in a KSekcja with OptionsConnectPrev set.
        /// </summary>
        public DalbeBex.Content.Documents.KSekcja GetKSekcja()
        {
            return new DalbeBex.Content.Documents.KSekcja(footNoteGrid, true)
            {
                OptionsConnectPrev = true
            };
        }

        private FootNoteParagraph _footNotes;
    }
}
