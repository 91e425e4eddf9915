/*
 * Code-behind for a header user control that exposes two dependency properties: a string Title and
 * an untyped AdditionalContent. Because of the ContentProperty attribute, a child element written
 * inside this control in XAML is assigned to AdditionalContent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
namespace BridaZa.DataGov.PlanTerapii.BadanieContent.Elems
{
    [ContentProperty("AdditionalContent")]
    public partial class BCC_Elem_Zarzadzaj_Header : UserControl
    {
        /// <summary>
        /// Both registrations use empty metadata, so each value defaults to null and has no change
        /// callback or coercion.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(BCC_Elem_Zarzadzaj_Header), new PropertyMetadata());
        public static readonly DependencyProperty AdditionalContentProperty = DependencyProperty.Register(nameof(AdditionalContent), typeof(object), typeof(BCC_Elem_Zarzadzaj_Header), new PropertyMetadata());
        public BCC_Elem_Zarzadzaj_Header()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter and setter read and write AdditionalContentProperty.
        /// </summary>
        public object AdditionalContent
        {
            get => GetValue(AdditionalContentProperty);
            set => SetValue(AdditionalContentProperty, value);
           
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
    }
}
