/*
 * Shows a header whose Title is a dependency property, empty by default. GetKSekcja wraps the
 * whole control in a new KSekcja with OptionsConnectNextStrong set.
 */
using DalbeBex.Content.Documents;
using System.Windows;
using System.Windows.Controls;
namespace BridaZa.DataGov.KORP.Version.Elementy
{
    /// <summary>
    /// Логика взаимодействия для CardHeader.xaml
    /// </summary>
    public partial class CardHeader : UserControl
    {
        public CardHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Заголовок c длинным описанием
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
                "Title", typeof(string), typeof(CardHeader), new PropertyMetadata(string.Empty));

        public KSekcja GetKSekcja()
        {
            // Each call builds a fresh section around this control rather than reusing one.
            return new KSekcja(this, true)
            {
                OptionsConnectNextStrong = true
            };
        }
    }
}
