/*
 * Holds a footnote's marker and text and displays them. A paragraph is built either from explicit
 * strings or from a known number, and only FOOTNOTE_INFOZWYWIADU maps to the asterisk and its
 * fixed text. The control copies both into its id and ds text blocks, and GetKSekcja wraps its
 * grid as a section linked to the previous one.
 */
using DalbeBex.Content.Documents;
using System.Windows;
using System.Windows.Controls;
namespace BridaZa.DataGov.KORP.Version.Elementy
{
    /// <summary>
    /// Структура хранения информации о сноске
    /// </summary>
    public class FootNoteParagraph
    {
        /// <summary>
        /// Номер сноски - информация из wywiadu (обозначается звездочкой)
        /// </summary>        
        public const int FOOTNOTE_INFOZWYWIADU = 1;
            
        public string Id;
        public string Description;

        public FootNoteParagraph(string id,string description)
        {
            Id = id;
            Description = description;
        }

        /// <summary>
        /// Any number other than FOOTNOTE_INFOZWYWIADU leaves Id and Description unset.
        /// </summary>
        public FootNoteParagraph(int footNoteId)
        {
            switch (footNoteId)
            {
                case FOOTNOTE_INFOZWYWIADU:
                    Id = "*";
                    Description = "Jeżeli nie jest możliwe wykonanie obserwacji własnej, do oceny umiejętności należy wykorzystać informacje z wywiadu z opiekunem dziecka.";
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Логика взаимодействия для FootNote.xaml
    /// </summary>
    public partial class FootNote : UserControl
    {
        private FootNoteParagraph _footNotes;

        public FootNote(FootNoteParagraph footNotes = null)
        {
            InitializeComponent();

            _footNotes = footNotes;
            // With no paragraph, both text blocks keep their XAML content.
            if (footNotes != null)
            {
                id.Text = _footNotes.Id;
                ds.Text = _footNotes.Description;
            }

            // An empty description collapses both the marker and the text, so a blank footnote
            // takes no space.
            if (ds.Text.Length == 0)
            {
                ds.Visibility = Visibility.Collapsed;
                id.Visibility = Visibility.Collapsed;
            }
        }

        public KSekcja GetKSekcja()
        {
            // The section wraps footNoteGrid, not the whole control, and sets OptionsConnectPrev.
            return new KSekcja(footNoteGrid, true)
            {
                OptionsConnectPrev = true
            };
        }
    }
}
