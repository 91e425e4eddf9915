/*
 * Two WPF user controls expose their text fields as dependency properties and supply their layout
 * to the document-section system as KSekcja objects. Each GetSections pairs a header element with
 * a body element in a KSekcjaDiv. The body is wrapped in a TextBoxDivider, which is given a way to
 * create extra text-box parts and to find the TextBox inside a part. OODiagnoza supplies those two
 * operations itself through IControlMultiPart<TextBox>, while OODodatkoweInformacje builds them as
 * lambdas in a ControlMultiPartProxy. The named elements such as ksekcjadiv_body are set by
 * InitializeComponent, so GetSections depends on the constructor having run.
 */
using DalbeBex.Common;
using DalbeBex.Content.Documents;
using DalbeBex.Content.Documents.Section;
using DalbeBex.Content.Documents.Section.Division;
using DalbeBex.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.OrzeczeniaOpinie.Views.Items
{
    public partial class OODiagnoza : UserControl, IKSekcjaGetter, IControlMultiPart<TextBox>
    {
        /// <summary>
        /// Opis and HintText are registered without metadata, so they start as null rather than an
        /// empty string.
        /// </summary>
        public static readonly DependencyProperty OpisProperty = DependencyProperty.Register(nameof(Opis), typeof(string), typeof(OODiagnoza));
        public static readonly DependencyProperty HintTextProperty = DependencyProperty.Register(nameof(HintText), typeof(string), typeof(OODiagnoza));
        /// <summary>
        /// Diagnoza defaults to an empty string and binds two-way by default, so a binding on it
        /// writes edits back to its source without an explicit Mode.
        /// </summary>
        public static readonly DependencyProperty DiagnozaProperty = DependencyProperty.Register
            (nameof(Diagnoza), typeof(string), typeof(OODiagnoza), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string Opis
        {
            get
            {
                return (string)GetValue(OpisProperty);
            }
            set
            {
                SetValue(OpisProperty, value);
            }
        }
        public string HintText
        {
            get
            {
                return (string)GetValue(HintTextProperty);
            }
            set
            {
                SetValue(HintTextProperty, value);
            }
        }
        public string Diagnoza
        {
            get
            {
                return (string)GetValue(DiagnozaProperty);
            }
            set
            {
                SetValue(DiagnozaProperty, value);
            }
        }

        public OODiagnoza()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is an iterator, so every enumeration builds a new KSekcjaDiv, divider and KSekcja
        /// objects instead of returning cached ones. The divider receives this control as its
        /// IControlMultiPart&lt;TextBox&gt;, and that is how it reaches CreateNewPart and
        /// SelectInnerControl.
        /// </summary>
        public IEnumerable<KSekcja> GetSections()
        {
            yield return new KSekcjaDiv(new TextBoxDivider(new KSekcja(ksekcjadiv_body, true), this), new KSekcja(ksekcjadiv_header, true)) { MinHeightOfFirstBodyPart = KartaOrzeczeniaOpinii.MinHeightOfFirstBodyPart_Area };
        }

        /// <summary>
        /// Builds an extra body part as a new ExtendedTextBox. Its Style is a dynamic resource
        /// reference to the key that GetDynamicResourceKey returns for ksekcjadiv_body, so it keeps
        /// following that resource if the resource changes.
        /// </summary>
        KSekcja IControlMultiPart<TextBox>.CreateNewPart()
        {
            FrameworkElement newElement = new ExtendedTextBox();
            newElement.SetResourceReference(StyleProperty, WPFCommonFunctions.GetDynamicResourceKey(ksekcjadiv_body, StyleProperty));
            return new KSekcja(newElement, true);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any element that is not a TextBox.
        /// </summary>
        TextBox IControlMultiPart<TextBox>.SelectInnerControl(FrameworkElement multiPartControl)
        {
            return (TextBox)multiPartControl;
        }
    }

    public partial class OODodatkoweInformacje : UserControl, IKSekcjaGetter
    {
        /// <summary>
        /// These two label texts have no metadata and start as null. The two value properties
        /// further down default to an empty string and bind two-way.
        /// </summary>
        public static readonly DependencyProperty DodatkoweInformacjeTextProperty = DependencyProperty.Register(nameof(DodatkoweInformacjeText), typeof(string), typeof(OODodatkoweInformacje));
        public static readonly DependencyProperty WyjasnienieTextProperty = DependencyProperty.Register(nameof(WyjasnienieText), typeof(string), typeof(OODodatkoweInformacje));

        public static readonly DependencyProperty HintTextProperty = DependencyProperty.Register(nameof(HintText), typeof(string), typeof(OODodatkoweInformacje));
        public static readonly DependencyProperty DodatkoweInformacjeProperty = DependencyProperty.Register
            (nameof(DodatkoweInformacje), typeof(string), typeof(OODodatkoweInformacje), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty WyjasnienieProperty = DependencyProperty.Register
            (nameof(Wyjasnienie), typeof(string), typeof(OODodatkoweInformacje), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string DodatkoweInformacjeText
        {
            get
            {
                return (string)GetValue(DodatkoweInformacjeTextProperty);
            }
            set
            {
                SetValue(DodatkoweInformacjeTextProperty, value);
            }
        }
        public string WyjasnienieText
        {
            get
            {
                return (string)GetValue(WyjasnienieTextProperty);
            }
            set
            {
                SetValue(WyjasnienieTextProperty, value);
            }
        }
        public string HintText
        {
            get
            {
                return (string)GetValue(HintTextProperty);
            }
            set
            {
                SetValue(HintTextProperty, value);
            }
        }
        public string DodatkoweInformacje
        {
            get
            {
                return (string)GetValue(DodatkoweInformacjeProperty);
            }
            set
            {
                SetValue(DodatkoweInformacjeProperty, value);
            }
        }
        public string Wyjasnienie
        {
            get
            {
                return (string)GetValue(WyjasnienieProperty);
            }
            set
            {
                SetValue(WyjasnienieProperty, value);
            }
        }

        public OODodatkoweInformacje()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rather than implementing IControlMultiPart, this method builds one proxy whose lambdas
        /// do the same casting and part creation as OODiagnoza's explicit members. A new proxy is
        /// made on each enumeration.
        /// </summary>
        public IEnumerable<KSekcja> GetSections()
        {
            var cmpp = new DalbeBex.Content.Documents.Section.Division.ControlMultiPartProxy<TextBox>()
            {
                InnerControlSelector = (FrameworkElement controlElement) => { return (TextBox)controlElement; },
                NewPartCreator = () =>
                {
                    FrameworkElement newElement = new ExtendedTextBox();
                    // Both dividers below share this proxy, so new parts for either section take
                    // the style key of ksekcjadiv_body1, including those for ksekcjadiv_body2.
                    newElement.SetResourceReference(StyleProperty, WPFCommonFunctions.GetDynamicResourceKey(ksekcjadiv_body1, StyleProperty));
                    return new KSekcja(newElement, true);
                }
            };
            // Sections are yielded in order: body1 with header1 first, then body2 with header2.
            // Both use the same minimum height for their first body part.
            yield return new KSekcjaDiv(new TextBoxDivider(new KSekcja(ksekcjadiv_body1, true), cmpp), new KSekcja(ksekcjadiv_header1, true)) { MinHeightOfFirstBodyPart = KartaOrzeczeniaOpinii.MinHeightOfFirstBodyPart_Area };
            yield return new KSekcjaDiv(new TextBoxDivider(new KSekcja(ksekcjadiv_body2, true), cmpp), new KSekcja(ksekcjadiv_header2, true)) { MinHeightOfFirstBodyPart = KartaOrzeczeniaOpinii.MinHeightOfFirstBodyPart_Area };
        }
    }
}
