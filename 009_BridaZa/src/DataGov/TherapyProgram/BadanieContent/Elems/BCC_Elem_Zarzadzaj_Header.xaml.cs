/*
 * Code-behind for a WPF header control that exposes Title and AdditionalContent as dependency
 * properties, so both can be set, bound or styled from XAML. The ContentProperty attribute sends
 * anything nested between the control's XAML tags to AdditionalContent instead of Content, so it
 * does not replace the markup loaded by InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace BridaZa.DataGov.TherapyProgram.BadanieContent.Elems {
    [ContentProperty("AdditionalContent")]
    public partial class BCC_Elem_Zarzadzaj_Header : UserControl {
        public BCC_Elem_Zarzadzaj_Header() {
            InitializeComponent();
        }
        #region DP Title
        public string Title {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        /// <summary>
        /// The empty PropertyMetadata sets no default value, so Title stays null until it is set.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title",
            typeof(string), typeof(BCC_Elem_Zarzadzaj_Header), new PropertyMetadata());
        #endregion
        #region DP AdditionalContent
        public object AdditionalContent {
            get { return GetValue(AdditionalContentProperty); }
            set { SetValue(AdditionalContentProperty, value); }
        }
        /// <summary>
        /// The registered name must match the CLR property name for XAML and bindings, and nameof
        /// keeps the two the same.
        /// </summary>
        public static readonly DependencyProperty AdditionalContentProperty = DependencyProperty.Register(nameof(AdditionalContent),
            typeof(object), typeof(BCC_Elem_Zarzadzaj_Header), new PropertyMetadata());
        #endregion
    }
}
