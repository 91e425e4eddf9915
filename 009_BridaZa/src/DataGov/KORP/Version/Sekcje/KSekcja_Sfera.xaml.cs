using PropertyChanged;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe;

namespace BridaZa.DataGov.KORP.Version.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_Sfera.xaml
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public partial class KSekcja_Sfera : UserControl
    {
        #region FieldValues & Properties:
        /// <summary>
        /// Czy dane zostały załadowane
        /// </summary>
        /// <value>
        /// <c>true</c> jeżeli zostały załadowane; w przeciwnym razie, <c>false</c>
        /// </value>
        public bool isSet { get; private set; }
        //==============================================
        /// <summary>
        /// Tytuł sekcji, będąca stroną KORP
        /// </summary>
        public string Title {
            get { return _title; }
            // Fody adds change notification to this setter; the early return skips it when the
            // value is equal.
            private set {
                if (string.Equals(_title, value))
                    return;
                _title = value;
            }
        }
        private string _title = "Title";
        //==============================================
        /// <summary>
        /// Poziom wiekowy
        /// </summary>
        public string AgeTitle {
            get { return _ageTitle; }
            private set {
                if (string.Equals(_ageTitle, value))
                    return;
                _ageTitle = value;
            }
        }
        private string _ageTitle = "test";
        //==============================================
        /// <summary>
        /// Widoczność wieku
        /// </summary>
        /// <value>
        /// The show age.
        /// </value>
        public Visibility ShowAge
        {
            get { return _showAge; }
            set
            {
                if (_showAge == value)
                    return;
                _showAge = value;
            }
        }
        private Visibility _showAge = Visibility.Visible;
        //==============================================
        /// <summary>
        /// Dane łwiadczenia KORP
        /// </summary>
        public Structure.KorpAbility Stage {
            get { return _stage; }
            private set {
                if (Equals(_stage, value))
                    return;
                _stage = value;
            }
        }
        private Structure.KorpAbility _stage;
        //==============================================
        /// <summary>
        /// <c>Kolekcja</c> elementów zawierajaca wszystkie elementy tej sekcji
        /// </summary>
        public List<Elementy.CardFieldSfera> Elements
        {
            get { return _elements; }
            private set
            {
                if (Equals(_elements, value))
                    return;
                _elements = value;
            }
        }
        private List<Elementy.CardFieldSfera> _elements;
        //==============================================
        /// <summary>
        /// Czy istnieją ratingi z gwiazd
        /// </summary>
        /// <value>
        ///   <c>true</c> jeśli istnieją ratingi z gwiazd; w przeciwnym razie, <c>false</c>
        /// </value>
        public bool HasStars
        {
            get { return _hasStars; }
            private set
            {
                if (_hasStars == value)
                    return;
                _hasStars = value;
            }
        }
        private bool _hasStars;
        private bool _sfereTitleAge;
        #endregion

        #region Constructor
        /// <summary>
        /// Stage must already carry BadanieKORP, or UstawSfere throws during construction. Stage is
        /// set before InitializeComponent, and the element list is built before UstawSfere, because
        /// loading recounts over Elements.
        /// </summary>
        public KSekcja_Sfera(Structure.KorpAbility stage, bool sfereTitleAge = false)
        {
            Stage = stage;
            InitializeComponent();
            //+ układa elementy w kolekcji w odpowiedniej kolejności.
            Elements = new List<Elementy.CardFieldSfera> { elem1, elem2, elem3, elem4, elem5, elem6 };
            isSet = false;

            _sfereTitleAge = sfereTitleAge;
            UstawSfere();
        }
        #endregion

        /// <summary>
        /// Get T<c>GroupBox</c> with Sphere for Print
        /// </summary>
        /// <returns> List<c>GroupBox </c> of KSekcja_Sfera </returns>
        public List<DalbeBex.Content.Documents.KSekcja> GetListOfSekcje()
        {
            // One print section is made per child of SferaList, in layout order: six tasks, the
            // notes box, then the sum, eight in all. Only the first gets a top border of 2, the
            // rest 1.
            List<DalbeBex.Content.Documents.KSekcja> b = new List<DalbeBex.Content.Documents.KSekcja>();
            for (int i = 0; i < SferaList.Children.Count; i++)
            {
                DalbeBex.Content.Documents.KSekcja o = new DalbeBex.Content.Documents.KSekcja(SferaList.Children[i] as FrameworkElement, true)
                {
                    OptionsAutoTopBorder = (i == 0 ? 2 : 1),
                };
                // Index 3 is elem4; it is flagged with OptionsConnectNext to join the following
                // section, elem5.
                if (i == 3)
                    o.OptionsConnectNext = true;
                b.Add(o);
            }
            return b;
        }

        /// <summary>
        /// Przelicznik punktów niezależnie, czy dane znajdują się na arkuszu czy w wywiadzie.
        /// </summary>
        /// <param name="sender"></param>
        private void CardFieldSfera_ChangedFieldView(object sender)
        {
            // The sum is shown only when all six tasks are filled; any empty or whitespace-only
            // entry blanks it. Only an exact "+" counts, e.g. three "+" with "-", "nd" and "+/-"
            // gives 3. The sender is unused, so null is accepted.
            int el = 0;
            foreach (var item in Elements)
            {
                if (item.textBox.Text.Trim().Length == 0)
                {
                    Suma.Text = "";
                    return;
                }
                el += (item.textBox.Text == "+" ? 1 : 0);
            }
            Suma.Text = el.ToString();

        }

        /// <summary>
        /// Ustawia kontrolkę po załadowaniu danych, uzupełnia elementy odpowiednimi danymi (najpierw musi nastąpić ustawienie struktury obiektów i, w razie potrzeby, wieków).
        /// </summary>
        /// <returns>TRUE/FALSE; TRUE, jeżeli zawiera próby z dodatkowymi punktami z gwiazdką.</returns>
        private bool UstawSfere()
        {
            // isSet stays false unless setup runs to the end. Returning for Sfera 0 leaves it
            // false, with no title, notes binding or task data.
            HasStars = false;

            isSet = false;
            if (Stage.BadanieKORP == null)
                throw new Exception("KSekcja_Sfera wymaga ustawienia parametrów wcześniej.");

            var data = Stage.GetDataRowAC();
            // DataContext is set before the Sfera check, so even an empty section holds the exam
            // row.
            DataContext = data;

            // A negative Version is overwritten on Stage itself, not on a local copy.
            if (Stage.Version < 0)
                Stage.Version = 13;

            if (Stage.Sfera == 0)
                return false;

            // With sfereTitleAge the title comes from korpB, otherwise from the parent; with no
            // parent it keeps its previous value ("Title" on first load). The notes box is then
            // bound to the column named Sfera plus "_comments".
            if(_sfereTitleAge)
                Title = Stage.korpB;
            else if(Stage.Parent != null)
                Title = Stage.Parent.Title;

            //connection <Uwagi sekcji sfery>
            DalbeBex.Common.Bindings.BindingExtension.CreateBinding(SferaUwagi, DataContext, Stage.Sfera + "_comments", TextBox.TextProperty, System.Windows.Data.BindingMode.Default);


            // The age label goes through the converter with no target type, parameter or culture.
            PoziomWiekowyKORP i = new PoziomWiekowyKORP();
            AgeTitle = i.Convert(Stage.Age, null, null, null).ToString();

            // Attempts are matched to fields by ElemPosition, and positions other than elem1 to
            // elem6 are skipped. A repeated position rebinds the same field, and the last one
            // wins.
            foreach (var item in Stage.Attempts)
            {
                Elementy.CardFieldSfera cardField = null;
                switch (item.ElemPosition)
                {
                    case "elem1":
                        cardField = elem1; break;
                    case "elem2":
                        cardField = elem2; break;
                    case "elem3":
                        cardField = elem3; break;
                    case "elem4":
                        cardField = elem4; break;
                    case "elem5":
                        cardField = elem5; break;
                    case "elem6":
                        cardField = elem6; break;
                }
                if (cardField != null)
                {
                    // The fifth character of ElemPosition picks the column, e.g. "elem3" binds
                    // two-way to "A3_result" through ConverterSferaValue.
                    cardField.SferaValue = item;
                    //connection <values sfery>
                    DalbeBex.Common.Bindings.BindingExtension.CreateBinding(cardField.textBox, DataContext, "A" + item.ElemPosition[4] + "_result", TextBox.TextProperty, System.Windows.Data.BindingMode.TwoWay, new BridaZa.MainContentGov.Badania.Konwertery.ConverterSferaValue(), null);
                    // Once any mapped attempt has '*' in its Attempt text, HasStars stays true for
                    // the rest of the loop.
                    HasStars = HasStars || item.Attempt.IndexOf('*') >= 0;
                }
            }
            // The recount runs after binding, so the sum reflects the loaded results.
            CardFieldSfera_ChangedFieldView(null);
            isSet = true;
            return HasStars;
        }
    }
}
