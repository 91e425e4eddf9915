/*
 * Renders one age level of the profile as six stacked rows. Each AddResult call fills one sphere's
 * cells, aligning the entries to the bottom so the last entry lands in the lowest row. Every
 * filled cell gets text and a Tag that marks its state, and bad or correct entries also get their
 * tooltip control as the ToolTip. IsMainAge toggles a background highlight, and PoziomWieku sets
 * the header text and shows an extra overlay when that text contains a marker.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BridaZa.DataGov.KORP.Elementy.KORP_P;

namespace BridaZa.Documents.Studies.StudyKOZE.v1.View
{
    public partial class KorpP_profil_poziom_wieku : UserControl
    {
        public KorpP_profil_poziom_wieku()
        {
            InitializeComponent();
        }

        public void AddResult(bool addLine, char sfera, List<KorpP_profil_tooltip> correct, List<KorpP_profil_tooltip> bad, List<KorpP_profil_tooltip> nonComplete)
        {
            // Entries fill the last max rows. For example, with one incomplete, one bad and one
            // correct entry, max is 3 and el starts at 3, so the entries go to row4, row5 and row6
            // in that order.
            var max = correct.Count + bad.Count + nonComplete.Count;
            var el = 6 - max; //пропускаем элементы, чтобы пользоваться одной структурой для различных комбинаций данных

            foreach (var elem in nonComplete)
            {
                var border = GetRow(el).GetSferaBorder(sfera);
                GetRow(el).GetSferaTextBlock(sfera).Text = "niewypełnione";
                border.ToolTip = null;
                border.Tag = "bad";
                el++;
            }

            foreach (var elem in bad)
            {
                var border = GetRow(el).GetSferaBorder(sfera);
                GetRow(el).GetSferaTextBlock(sfera).Text = elem.ElementId.Text + " " + elem.ElementType.Text;
                border.ToolTip = elem;
                border.Tag = null;
                el++;
            }

            var addline = addLine;
            foreach (var elem in correct)
            {
                var border = GetRow(el).GetSferaBorder(sfera);
                border.Tag = "ok";
                GetRow(el).GetSferaTextBlock(sfera).Text = elem.ElementId.Text + " " + elem.ElementType.Text;

                // Only when all six rows are used does the first correct entry get a 2-unit top
                // border. Clearing addline keeps the correct entries after it at their existing
                // border.
                if (addline && max == 6)
                {
                    border.BorderThickness = new Thickness(border.BorderThickness.Left, 2, border.BorderThickness.Right, border.BorderThickness.Bottom);
                    addline = false;
                }
                border.ToolTip = elem;
                el++;
            }
        }

        /// <summary>
        /// Maps a zero-based index to a row control: 1 to 5 select row2 to row6, and 0 or any other
        /// value falls back to row1.
        /// </summary>
        private KorpP_profil_level_poziom GetRow(int i)
        {
            switch (i)
            {
                case 1: return row2;
                case 2: return row3;
                case 3: return row4;
                case 4: return row5;
                case 5: return row6;
            }

            return row1;
        }

        public bool IsMainAge
        {
            get
            {
                return borderBgColor.Visibility == System.Windows.Visibility.Visible;
            }
            set
            {
                // Hidden rather than Collapsed keeps the highlight's layout space, so toggling it
                // does not shift the other elements.
                if (value)
                    borderBgColor.Visibility = System.Windows.Visibility.Visible;
                else borderBgColor.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        public string PoziomWieku
        {
            get
            {
                return PoziomWiekuTextBlock.Text;
            }

            set
            {
                PoziomWiekuTextBlock.Text = value;

                // The overlay is re-evaluated on every set. It is shown while the text contains
                // the marker, and otherwise collapsed so it takes no space.
                if (value.IndexOf("m.ż.") >= 0)
                    DisableSphereG.Visibility = System.Windows.Visibility.Visible;
                else DisableSphereG.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

    }
}
