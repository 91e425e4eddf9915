/*
 * Shows one numbered recommendation of a ruling or opinion card and gives its text to the document
 * layout as a section that can be split into parts. A header block shows only on the first item.
 * Lp, Opis, HintText and Zalecenie are dependency properties, and Zalecenie holds the entered text
 * and binds two way. Unlike OOUzasadnienie, the control implements IControlMultiPart<TextBox>
 * itself and passes itself to the TextBoxDivider, which can then call its CreateNewPart and
 * SelectInnerControl.
 */
using DalbeBex.Common;
using DalbeBex.Content.Documents;
using DalbeBex.Content.Documents.Section;
using DalbeBex.Content.Documents.Section.Division;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.OrzeczeniaOpinie.Views.Items
{
    /// <summary>
    /// Interaktionslogik für OOZalecenie.xaml
    /// </summary>
    public partial class OOZalecenie : UserControl, IKSekcjaGetter, IControlMultiPart<TextBox>
    {
        public OOZalecenie()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nagłówek zaleceń, wyświetlony jak Lp == "1)"
        /// </summary>
        public Visibility VisibilityHeader
        {
            // Compares Lp as an exact string: "1)" gives Visible, while "2)", "1" or null give
            // Collapsed. It is a plain getter with no change notification, so a binding takes the
            // value at the moment it evaluates.
            get
            {
                if (Lp == "1)")
                    return Visibility.Visible;
                else return Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Lp. np. 1), 2) ...
        /// </summary>
        public string Lp
        {
            get { return (string)GetValue(LpProperty); }
            set { SetValue(LpProperty, value); }
        }
        public static readonly DependencyProperty LpProperty =
           DependencyProperty.Register("Lp", typeof(string), typeof(OOZalecenie));


        /// <summary>
        /// Sugestia odnośnie rodzaju zalecenia, np. "W dniu pożyczki służbowej:" lub "W związku z wyznaczonymi czynnościami służbowymi:"
        /// </summary>
        public string Opis
        {
            get { return (string)GetValue(OpisProperty); }
            set { SetValue(OpisProperty, value); }
        }
        public static readonly DependencyProperty OpisProperty =
           DependencyProperty.Register("Opis", typeof(string), typeof(OOZalecenie));


        /// <summary>
        /// Hint dla TextBoxa
        /// </summary>
        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            set { SetValue(HintTextProperty, value); }
        }
        public static readonly DependencyProperty HintTextProperty =
           DependencyProperty.Register("HintText", typeof(string), typeof(OOZalecenie));


        /// <summary>
        /// Faktyczny opis zlecenia
        /// </summary>
        public string Zalecenie
        {
            get { return (string)GetValue(ZalecenieProperty); }
            set { SetValue(ZalecenieProperty, value); }
        }
        /// <summary>
        /// The default is an empty string, and the property binds two way without Mode being set,
        /// so typed text returns to the bound source. The other properties default to null.
        /// </summary>
        public static readonly DependencyProperty ZalecenieProperty =
           DependencyProperty.Register("Zalecenie", typeof(string), typeof(OOZalecenie), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        /// <summary>
        /// SelectInnerControl - jak podzielić tak duży control na wiele mniejszych
        /// IControlMultiPart.Create - dzielimy
        /// IControlMultiPart.Join - scalamy
        /// </summary>
        /// <returns></returns>
        public IEnumerable<KSekcja> GetSections()
        {
            // Yields a single section. The divider gets this control as its
            // IControlMultiPart<TextBox> callbacks, and the XAML body and header elements as its
            // parts.
            yield return new KSekcjaDiv(new TextBoxDivider(new KSekcja(ksekcjadiv_body), this), new KSekcja(ksekcjadiv_header))
            {
                MinHeightOfFirstBodyPart = KartaOrzeczeniaOpinii.MinHeightOfFirstBodyPart_Area
            };
        }

        KSekcja IControlMultiPart<TextBox>.CreateNewPart()
        {
            // Each new part is a fresh ExtendedTextBox whose Style is a dynamic reference to the
            // same resource key as the body's, which keeps all parts alike.
            FrameworkElement element = new DalbeBex.Controls.ExtendedTextBox();

            element.SetResourceReference(FrameworkElement.StyleProperty, WPFCommonFunctions.GetDynamicResourceKey(ksekcjadiv_body, FrameworkElement.StyleProperty));

            return new KSekcja(element, true);
        }

        TextBox IControlMultiPart<TextBox>.SelectInnerControl(FrameworkElement multiPartControl)
        {
            // Any part that is not a TextBox makes this cast throw InvalidCastException.
            return (TextBox)multiPartControl;
        }
    }
}
