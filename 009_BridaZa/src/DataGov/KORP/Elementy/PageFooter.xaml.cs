/*
 * Page footer control with a bindable PageCode. GetKSekcja hands footerGrid to document layout as
 * a section joined to the previous one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CSharpClasses.Controls;
using DalbeBex.Content.Documents;

namespace BridaZa.Documents.Views.Cards
{
    public partial class PageFooter : UserControl
    {
        public PageFooter()
        {
            InitializeComponent();
        }

        public string PageCode
        {
            get { return (string)GetValue(PageCodeProperty); }
            set { SetValue(PageCodeProperty, value); }
        }

        /// <summary>
        /// Both options change footerGrid itself and persist, so a later call with the defaults
        /// does not restore the margin or the top line.
        /// </summary>
        public KSekcja GetKSekcja(bool withTopMargin = false, bool hasTopLine = true)
        {
            if (withTopMargin)
            {
                this.footerGrid.Margin = new Thickness(0, 5, 0, 0);
            }

            if (!hasTopLine)
            {
                // Keeps the left, right and bottom thickness and sets only the top to zero.
                this.footerGrid.BorderThickness = new Thickness(footerGrid.BorderThickness.Left, 0, footerGrid.BorderThickness.Right, footerGrid.BorderThickness.Bottom);
            }

            return new KSekcja(footerGrid, true)
            {
                OptionsConnectPrev = true
            };
        }

        public static readonly DependencyProperty PageCodeProperty = DependencyProperty.Register("PageCode", typeof(string), typeof(PageFooter));
    }
}
