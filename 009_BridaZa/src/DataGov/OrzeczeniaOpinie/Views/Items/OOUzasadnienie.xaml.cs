/*
 * Holds the justification text of a ruling or opinion card and gives it to the document layout as
 * one section that can be split. Three string dependency properties carry a hint, an explanatory
 * page text and the justification itself, and only the justification binds two way. GetSections
 * wraps the XAML body and header elements in a KSekcjaDiv. Its TextBoxDivider gets a proxy that
 * holds the callbacks for picking the inner TextBox and creating extra parts.
 */
using DalbeBex.Content.Documents;
using DalbeBex.Content.Documents.Section;
using DalbeBex.Content.Documents.Section.Division;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.OrzeczeniaOpinie.Views.Items
{
    /// <summary>
    /// Interaktionslogik für OOUzasadnienie.xaml
    /// </summary>
    public partial class OOUzasadnienie : UserControl, IKSekcjaGetter
    {
        public OOUzasadnienie()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hint dla pola z uzasadnieniem
        /// </summary>
        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            set { SetValue(HintTextProperty, value); }
        }
        public static readonly DependencyProperty HintTextProperty =
           DependencyProperty.Register("HintText", typeof(string), typeof(OOUzasadnienie));



        /// <summary>
        /// Tekst ze strony Uzasadnienie, poniżej hintu
        /// </summary>
        public string UzasadnienieText
        {
            get { return (string)GetValue(UzasadnienieTextProperty); }
            set { SetValue(UzasadnienieTextProperty, value); }
        }
        public static readonly DependencyProperty UzasadnienieTextProperty =
           DependencyProperty.Register("UzasadnienieText", typeof(string), typeof(OOUzasadnienie));


        /// <summary>
        /// Faktyczne uzasadnienie
        /// </summary>
        public string Uzasadnienie
        {
            get { return (string)GetValue(UzasadnienieProperty); }
            set { SetValue(UzasadnienieProperty, value); }
        }
        /// <summary>
        /// The default is an empty string, and the property binds two way without Mode being set,
        /// so edits in the text box flow back to the source. HintText and UzasadnienieText have no
        /// metadata, so they default to null and bind one way.
        /// </summary>
        public static readonly DependencyProperty UzasadnienieProperty =
           DependencyProperty.Register("Uzasadnienie", typeof(string), typeof(OOUzasadnienie), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        
        /// <summary>
        /// SelectInnerControl - jak podzielić tak duży control na wiele mniejszych
        /// IControlMultiPart.Create - dzielimy
        /// IControlMultiPart.Join - scalamy
        /// </summary>
        /// <returns></returns>
        public IEnumerable<KSekcja> GetSections()
        {
            // The proxy carries, as delegates, the same two callbacks that OOZalecenie implements
            // through IControlMultiPart<TextBox>. Because GetSections is an iterator, the proxy is
            // built anew on each enumeration rather than when the method is called.
            ControlMultiPartProxy<TextBox> proxy = new ControlMultiPartProxy<TextBox>
            {
                InnerControlSelector = (controlElement) => (TextBox)controlElement,
                NewPartCreator = () =>
                {
                    FrameworkElement element = new DalbeBex.Controls.ExtendedTextBox();

                    // Looks up the dynamic resource key behind the body element's Style and
                    // references it. Each new part then takes the body's style and follows later
                    // changes to that resource.
                    element.SetResourceReference(FrameworkElement.StyleProperty, DalbeBex.Common.WPFCommonFunctions.GetDynamicResourceKey(ksekcjadiv_body, FrameworkElement.StyleProperty));

                    return new KSekcja(element, true);
                }
            };

            yield return new KSekcjaDiv(new TextBoxDivider(new KSekcja(ksekcjadiv_body), proxy), new KSekcja(ksekcjadiv_header))
            {
                MinHeightOfFirstBodyPart = KartaOrzeczeniaOpinii.MinHeightOfFirstBodyPart_Area
            };
        }
    }
}
