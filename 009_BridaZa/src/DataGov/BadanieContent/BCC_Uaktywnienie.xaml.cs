/*
 * Shows a description, a main title and an attention text, all exposed as dependency properties so
 * XAML can bind them. Whenever the attention text changes, its BBCode markup is rendered into the
 * inlines of tbAttention. The CLR setter of AttentionText also switches the private
 * AttentionVisible property. Values set by binding or style go straight to the dependency property
 * and skip that setter, so they leave the visibility as it was.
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
    public partial class BCC_Uaktywnienie : UserControl, IBadanieContent
    {
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(BCC_Uaktywnienie), new PropertyMetadata(null));
        /// <summary>
        /// This default title shows until a caller or binding supplies one.
        /// </summary>
        public static readonly DependencyProperty MainTextTitleProperty = DependencyProperty.Register("MainTextTitle", typeof(string), typeof(BCC_Uaktywnienie), new PropertyMetadata("Tekst górny"));
        /// <summary>
        /// The change callback keeps tbAttention's inlines in sync with the current attention text.
        /// </summary>
        public static readonly DependencyProperty AttentionTextProperty = DependencyProperty.Register("AttentionText", typeof(string), typeof(BCC_Uaktywnienie), new PropertyMetadata("Tekst dolny", new PropertyChangedCallback(OnAttentionChanged)));
        /// <summary>
        /// AttentionVisible starts as Visible, matching the non-empty default attention text.
        /// </summary>
        private static readonly DependencyProperty AttentionVisibleProperty = DependencyProperty.Register("AttentionVisible", typeof(Visibility), typeof(BCC_Uaktywnienie), new PropertyMetadata(Visibility.Visible));

        public StyleResources StyleDefinition { get; private set; }

        public delegate PropertyChangedCallback AttentionTextPropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);
        public BCC_Uaktywnienie() : base()
        {
            this.InitializeComponent();
        }
        public string Description { get { return (string)GetValue(DescriptionProperty); } set { SetValue(DescriptionProperty, value); } }
        public string MainTextTitle
        {
            get { return (string)GetValue(MainTextTitleProperty); }
            set { SetValue(MainTextTitleProperty, value); }
        }
        public string AttentionText
        {
            get { return (string)GetValue(AttentionTextProperty); }
            set
            {
                SetValue(AttentionTextProperty, value);
                // A null or empty text collapses the attention area. For example, "" gives
                // Collapsed and "x" gives Visible.
                if (value == null)
                    AttentionVisible = Visibility.Collapsed;
                else
                {
                    if (value.Length > 0)
                        AttentionVisible = Visibility.Visible;
                    else
                        AttentionVisible = Visibility.Collapsed;
                }
            }
        }
        private static void OnAttentionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BCC_Uaktywnienie bCC_Uaktywnienie = (BCC_Uaktywnienie)d;
            // The callback reads the property's new value back through AttentionText and converts
            // its BBCode into tbAttention's inlines.
            BBCode.ConvertBBCodeToInline(bCC_Uaktywnienie.tbAttention.Inlines, bCC_Uaktywnienie.AttentionText);
        }
        Visibility AttentionVisible
        {
            get { return (Visibility)GetValue(AttentionVisibleProperty); }
            set { SetValue(AttentionVisibleProperty, value); }
        }

        /// <summary>
        /// The control serves as its own view.
        /// </summary>
        public FrameworkElement GetViewControl()
        {
            return this;
        }
    }
}
