/*
 * Shows a main title and a BBCode attention text, both exposed as bindable dependency properties.
 * Each change to AttentionText is rendered into tbAttention's inlines through the change callback.
 * Only the CLR setter of AttentionText updates the private AttentionVisible property, and it
 * starts collapsed.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Controls;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Stuff.Services.Documents;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.BadanieContent
{
    /// <summary>
    /// Logika interakcji dla klasy BCC_UaktywnieniePytanie.xaml
    /// </summary>
    public partial class BCC_UaktywnieniePytanie : UserControl, IBadanieContent
    {
        public static readonly DependencyProperty MainTextTitleProperty = DependencyProperty.Register("MainTextTitle", typeof(string), typeof(BCC_UaktywnieniePytanie), new PropertyMetadata("Tekst górny"));
        public static readonly DependencyProperty AttentionTextProperty = DependencyProperty.Register("AttentionText", typeof(string), typeof(BCC_UaktywnieniePytanie), new PropertyMetadata("Tekst dolny", new PropertyChangedCallback(OnAttentionChanged)));
        /// <summary>
        /// AttentionVisible starts as Collapsed, so the default attention text stays hidden until
        /// the CLR setter receives a non-empty value.
        /// </summary>
        private static readonly DependencyProperty AttentionVisibleProperty = DependencyProperty.Register("AttentionVisible", typeof(Visibility), typeof(BCC_UaktywnieniePytanie), new PropertyMetadata(Visibility.Collapsed));


        public StyleResources StyleDefinition { get; private set; }

        public delegate PropertyChangedCallback AttentionTextPropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

        public BCC_UaktywnieniePytanie() : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The control serves as its own view.
        /// </summary>
        public FrameworkElement GetViewControl()
        {
            return this;
        }

        public string MainTextTitle
        {
            get { return (string)GetValue(MainTextTitleProperty); }
            set { SetValue(MainTextTitleProperty, value); }
        }
        private static void OnAttentionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BCC_UaktywnieniePytanie bCC_Uaktywnienie = (BCC_UaktywnieniePytanie)d;
            // The new text is read back through AttentionText and converted from BBCode into
            // tbAttention's inlines.
            BBCode.ConvertBBCodeToInline(bCC_Uaktywnienie.tbAttention.Inlines, bCC_Uaktywnienie.AttentionText);
        }
        public string AttentionText
        {
            get { return (string)GetValue(AttentionTextProperty); }
            set
            {
                SetValue(AttentionTextProperty, value);
                // Null and "" both collapse the attention area; any other string shows it.
                if (!string.IsNullOrEmpty(value))
                    AttentionVisible = Visibility.Visible;
                else
                    AttentionVisible = Visibility.Collapsed;
            }
        }

        Visibility AttentionVisible
        {
            get { return (Visibility)GetValue(AttentionVisibleProperty); }
            set { SetValue(AttentionVisibleProperty, value); }
        }
    }
    
}
