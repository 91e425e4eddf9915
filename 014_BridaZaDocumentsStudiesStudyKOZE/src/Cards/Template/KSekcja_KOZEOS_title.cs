/*
 * Bold title row of a KOZE-OS card, filled with the area's title attribute from the definition.
 */
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.Documents;

namespace BridaZa.Documents.Studies.StudyKOZE.v1.Cards.Template
{
    /// <summary>
    /// The title of the area a KOZE-OS card assesses.
    /// </summary>
    public class KSekcja_KOZEOS_title : UserControl, IControlKSekcja
    {
        private readonly TextBlock _title = new TextBlock { FontWeight = FontWeights.Bold, FontSize = 14, Margin = new Thickness(0, 4, 0, 4) };

        public KSekcja_KOZEOS_title()
        {
            Content = _title;
        }

        public string Title { get => _title.Text; set => _title.Text = value; }

        /// <summary>
        /// Each read makes a new KSekcja around this same control.
        /// </summary>
        public KSekcja KSekcja => new KSekcja(this, true);
    }
}
