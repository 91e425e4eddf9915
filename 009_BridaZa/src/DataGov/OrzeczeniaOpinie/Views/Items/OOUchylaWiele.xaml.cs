using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridaZa.DataGov.OrzeczeniaOpinie.Views.Items
{
    /// <summary>
    /// Interaktionslogik für OOUchylaWiele.xaml
    /// </summary>
    public partial class OOUchylaWiele : UserControl
    {
        public OOUchylaWiele()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Faktyczny Nagłówek np. III5 oraz podpunkt dla drukowanego
        /// </summary>
        public string Naglowek
        {
            get { return (string)GetValue(NaglowekProperty); }
            set { SetValue(NaglowekProperty, value); }
        }
        public static readonly DependencyProperty NaglowekProperty =
           DependencyProperty.Register("Naglowek", typeof(string), typeof(OOUchylaWiele));


        /// <summary>
        /// Lp. np. 1), 2) ...
        /// </summary>
        public string Lp
        {
            get { return (string)GetValue(LpProperty); }
            set { SetValue(LpProperty, value); }
        }
        public static readonly DependencyProperty LpProperty =
           DependencyProperty.Register("Lp", typeof(string), typeof(OOUchylaWiele));

        /// <summary>
        /// Opis np. "w związku z zajmowanym stanowiskiem", "w związku z czynnościami..."
        /// </summary>
        public string OCzym
        {
            get { return (string)GetValue(OCzymProperty); }
            set { SetValue(OCzymProperty, value); }
        }
        public static readonly DependencyProperty OCzymProperty =
           DependencyProperty.Register("OCzym", typeof(string), typeof(OOUchylaWiele));


        /// <summary>
        /// Typ np.  "decyzja" lub "orzeczenie"
        /// </summary>
        public string Typ
        {
            get { return (string)GetValue(TypProperty); }
            set { SetValue(TypProperty, value); }
        }
        public static readonly DependencyProperty TypProperty =
           DependencyProperty.Register("Typ", typeof(string), typeof(OOUchylaWiele));


        /// <summary>
        /// Zespołowych np. "w związku z zajmowanym stanowiskiem", "w związku z czynnościami ... służbowymi
        /// </summary>
        public string Zespolowych
        {
            get { return (string)GetValue(ZespolowychProperty); }
            set { SetValue(ZespolowychProperty, value); }
        }
        public static readonly DependencyProperty ZespolowychProperty =
           DependencyProperty.Register("Zespolowych", typeof(string), typeof(OOUchylaWiele));

        /// <summary>
        /// "Za swoją służbę, w grupie pracowników..."
        /// </summary>
        public string Indywidualnych
        {
            get { return (string)GetValue(IndywidualnychProperty); }
            set { SetValue(IndywidualnychProperty, value); }
        }
        public static readonly DependencyProperty IndywidualnychProperty =
           DependencyProperty.Register("Indywidualnych", typeof(string), typeof(OOUchylaWiele));

        /// <summary>
        /// "Za swoją służbę, w grupie pracowników..."
        /// </summary>
        public string IndywidualnychPart2
        {
            get { return (string)GetValue(IndywidualnychPropertyPart2); }
            set { SetValue(IndywidualnychPropertyPart2, value); }
        }
        public static readonly DependencyProperty IndywidualnychPropertyPart2 =
           DependencyProperty.Register("IndywidualnychPart2", typeof(string), typeof(OOUchylaWiele));



        /// <summary>
        /// Tekst dla wariantu indywidualnych-zespołowych.
        /// </summary>
        public string ZespolowychIndywidualnych
        {
            get { return (string)GetValue(ZespolowychIndywidualnychProperty); }
            set { SetValue(ZespolowychIndywidualnychProperty, value); }
        }
        /// <summary>
        /// Binds two-way by default, as do the other fields edited through this block, so XAML
        /// bindings write the user's input back without setting Mode.
        /// </summary>
        public static readonly DependencyProperty ZespolowychIndywidualnychProperty =
           DependencyProperty.Register("ZespolowychIndywidualnych", typeof(string), typeof(OOUchylaWiele), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        /// <summary>
        /// Nr decyzji którą uchylamy np. "służbową 23/2022/JR"
        /// </summary>
        public string UchylaNr
        {
            get { return (string)GetValue(UchylaNrProperty); }
            set { SetValue(UchylaNrProperty, value); }
        }
        public static readonly DependencyProperty UchylaNrProperty =
           DependencyProperty.Register("UchylaNr", typeof(string), typeof(OOUchylaWiele), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        /// <summary>
        /// Data decyzji którą uchylamy, DateTime.MinValue zamieniany jest na null.
        /// </summary>
        public DateTime? UchylaZDnia
        {
            get { return (DateTime?)GetValue(UchylaZDniaProperty); }
            set { SetValue(UchylaZDniaProperty, value); }
        }
        /// <summary>
        /// The registered default is null, which is the empty date. The change callback
        /// does not run for a default, so reads return that value until something is assigned.
        /// </summary>
        public static readonly DependencyProperty UchylaZDniaProperty =
           DependencyProperty.Register("UchylaZDnia", typeof(DateTime?), typeof(OOUchylaWiele), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
               UchylaZDniaPropertyChanged));
        /// <summary>
        /// Folds DateTime.MinValue into null, so an empty date is always stored as null. Assigning
        /// null re-enters this callback once, and the second pass stops because the value no longer
        /// changes.
        /// </summary>
        private static void UchylaZDniaPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DateTime? d = ((OOUchylaWiele)sender).UchylaZDnia;
            if (d == DateTime.MinValue || d == null) ((OOUchylaWiele)sender).UchylaZDnia = null;
        }


        /// <summary>
        /// Przez kogo została ta decyzja np. "Szefa Kancelarii Prezesa Rady Ministrów",
        /// w przypadk orzeczeń to `Ministra Rozwoju i Technologii`, Generalnego lub Wojewódzkiego Konserwatora
        /// </summary>
        public string UchylaWydanePrzez
        {
            get { return (string)GetValue(UchylaWydanePrzezProperty); }
            set { SetValue(UchylaWydanePrzezProperty, value); }
        }
        public static readonly DependencyProperty UchylaWydanePrzezProperty =
           DependencyProperty.Register("UchylaWydanePrzez", typeof(string), typeof(OOUchylaWiele), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));



        /// <summary>
        /// Czy zajęcia RW dotyczą każdego z pracowników osobno, czy np kilku pracowników razem
        /// </summary>
        public bool? UchylaZajeciaRWZespolowe
        {
            get { return (bool?)GetValue(UchylaZajeciaRWZespoloweProperty); }
            set { SetValue(UchylaZajeciaRWZespoloweProperty, value); }
        }
        /// <summary>
        /// Tri-state value: true for team, false for individual, and null for no choice. The click
        /// handlers below rely on null meaning nothing is selected.
        /// </summary>
        public static readonly DependencyProperty UchylaZajeciaRWZespoloweProperty =
           DependencyProperty.Register("UchylaZajeciaRWZespolowe", typeof(bool?), typeof(OOUchylaWiele), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        
        
        
        /// <summary>
        /// Widoczność rozwijanego panelu, jeżeli pierwszy wiersz w tabelce to pokazuję UI kontrolki.
        /// </summary>
        public Visibility VisibilityUchyla
        {
            // This is a plain property computed from Lp on each read, not a dependency property. A
            // later change to Lp sends no notification, so a binding keeps the value it first
            // read.
            get
            {
                // Only the row whose Lp is exactly "1)" shows the panel. Any other text, including
                // null or "1", collapses it.
                if (Lp == "1)")
                    return Visibility.Visible;
                else return Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Pytamy o flagę przed kliknięciem czy aktualnie wybrana opcja to ta na którą wskazaliśmy myszką,
        /// jeżeli tak to przywracamy w radio `Zespołowych` lub `Indywidualnych` stan braku wyboru (null),
        /// </summary>
        bool? flagZajeciaRWZespolowe;
        /// <summary>
        /// Runs before the RadioButton's Click, so it records the choice as it was before this
        /// click changes it. Keyboard activation does not raise this event, so the flag can then
        /// still hold an earlier value.
        /// </summary>
        private void ZajeciaRWZespolowe_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            flagZajeciaRWZespolowe = UchylaZajeciaRWZespolowe;
        }
        /// <summary>
        /// Lets the user clear the choice back to null by clicking the option that was already
        /// selected. A click on the other option keeps the value the binding just set.
        /// </summary>
        private void ZajeciaRWZespolowe_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            // The clicked button is identified only by its TextBlock text. A button with other
            // content is never cleared, and if Zespolowych and Indywidualnych hold the same text,
            // either button can clear the choice.
            if (rb.Content is TextBlock)
            {
                // true pairs with the Zespolowych text and false with Indywidualnych. A previous
                // null never matches, so the first click always keeps its selection.
                if (flagZajeciaRWZespolowe == true && ((TextBlock)rb.Content).Text == Zespolowych
                    || flagZajeciaRWZespolowe == false && ((TextBlock)rb.Content).Text == Indywidualnych)
                    UchylaZajeciaRWZespolowe = null;
            }
        }
    }
}
