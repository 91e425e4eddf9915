/*
 * A WPF user control that exposes one numbered line of text parts for its XAML to bind to: the
 * integer Nr and the strings Word, Naglos, Srodglos and Wyglos. The wrappers only call GetValue
 * and SetValue and hold no logic.
 */
using DalbeBex.Controls;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.ValleLor.KOLD.Letter.Elementy
{
    /// <summary>
    /// Interaction logic for SekcjaLine.xaml
    /// </summary>
    public partial class SekcjaLine : UserControl
    {
        /// <summary>
        /// Nr defaults to 1, and each string property defaults to the empty string rather than
        /// null, so bindings to a fresh control show blank text.
        /// </summary>
        public static readonly DependencyProperty NrProperty = DependencyProperty.Register("Nr",
       typeof(int), typeof(SekcjaLine), new PropertyMetadata(1));
        public static readonly DependencyProperty WordProperty = DependencyProperty.Register("Word",
       typeof(string), typeof(SekcjaLine), new PropertyMetadata(""));
        public static readonly DependencyProperty NaglosProperty = DependencyProperty.Register("Naglos",
       typeof(string), typeof(SekcjaLine), new PropertyMetadata(""));
        public static readonly DependencyProperty SrodglosProperty = DependencyProperty.Register("Srodglos",
       typeof(string), typeof(SekcjaLine), new PropertyMetadata(""));
        public static readonly DependencyProperty WyglosProperty = DependencyProperty.Register("Wyglos",
       typeof(string), typeof(SekcjaLine), new PropertyMetadata(""));

        /// <summary>
        /// WPF bindings set the dependency property directly and bypass this wrapper, so any logic
        /// added to a setter here would not run on bound updates.
        /// </summary>
        public int Nr
        {
            get { return (int)GetValue(NrProperty); }
            set { SetValue(NrProperty, value); }
        }
        public string Word
        {
            get { return (string)GetValue(WordProperty); }
            set { SetValue(WordProperty, value); }
        }
        public string Naglos
        {
            get { return (string)GetValue(NaglosProperty); }
            set { SetValue(NaglosProperty, value); }
        }
        public string Srodglos
        {
            get { return (string)GetValue(SrodglosProperty); }
            set { SetValue(SrodglosProperty, value); }
        }
        public string Wyglos
        {
            get { return (string)GetValue(WyglosProperty); }
            set { SetValue(WyglosProperty, value); }
        }

        public SekcjaLine()
        {
            InitializeComponent();
        }
    }
}
