/*
 * Edits one question row made of a result cell and eight partial-answer cells, whose state travels
 * as a nine-character string in PackedAnswer. Position 0 is the result, positions 1 to 8 are the
 * partial answers, and 'e' marks an empty cell. Setting PackedAnswer, for example through its
 * two-way binding, unpacks it into the cells. A user change to a partial recomputes the result and
 * repacks, and a user change to the result clears all partials after confirmation and repacks.
 * Partials 7 and 8 appear only when one of the first six is '0'.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DalbeBex.Controls;
using BridaZa.DataGov.KOSF;

namespace BridaZa.DataGov.KOSF.Elementy
{
    /// <summary>
    /// Interaction logic for KO_SF_RowQuestion.xaml
    /// </summary>
    public partial class KOSF_RowQuestion : UserControl
    {
        public bool CanEditResult
        {
            get { return (bool)GetValue(CanEditResultProperty); }
            set { SetValue(CanEditResultProperty, value); }
        }
        public static readonly DependencyProperty CanEditResultProperty =
            DependencyProperty.Register("CanEditResult", typeof(bool), typeof(KOSF_RowQuestion));

        public KOSF_RowQuestion()
        {
            this.InitializeComponent();

            // The default PackedAnswer does not run OnPackedAnswerChanged, so the visibility of
            // cells 7 and 8 is set here from the cells' starting values.
            Update78_Enabled();
        }

        public event DalbeBex.Common.SimpleEventHandler OnResultChangedByUser;
        /// <summary>
        /// Raised only from the two user handlers, never from unpacking a bound PackedAnswer.
        /// </summary>
        private void FireResultChangedByUser()
        {
            if (OnResultChangedByUser != null)
            {
                OnResultChangedByUser(this);
            }
        }

        public string ResultAnswer { get { return ansResult.ResAnswer; } }

        public string PackedAnswer
        {
            get { return (string)GetValue(PackedAnswerProperty); }
            set { SetValue(PackedAnswerProperty, value); }
        }
        /// <summary>
        /// Defaults to nine 'e' characters, every cell empty, and binds two-way by default so
        /// repacked values flow back to the source.
        /// </summary>
        public static readonly DependencyProperty PackedAnswerProperty =
            DependencyProperty.Register("PackedAnswer", typeof(string), typeof(KOSF_RowQuestion),
            new FrameworkPropertyMetadata("eeeeeeeee",
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(OnPackedAnswerChanged),
                new CoerceValueCallback(OnPackedAnswerCoerceValue)
                ));
        private static void OnPackedAnswerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue.Equals(e.OldValue)) return;

            KOSF_RowQuestion _this = (KOSF_RowQuestion)d;
            string s = (string)e.NewValue;
            // Character 0 goes to the result cell and characters 1 to 8 go to cells ans1 to ans8,
            // each as a one-character string.
            _this.ansResult.ResAnswer = _this.GetPackedAnswerValue(s, 0);
            _this.ans1.OneAnswer = _this.GetPackedAnswerValue(s, 1);
            _this.ans2.OneAnswer = _this.GetPackedAnswerValue(s, 2);
            _this.ans3.OneAnswer = _this.GetPackedAnswerValue(s, 3);
            _this.ans4.OneAnswer = _this.GetPackedAnswerValue(s, 4);
            _this.ans5.OneAnswer = _this.GetPackedAnswerValue(s, 5);
            _this.ans6.OneAnswer = _this.GetPackedAnswerValue(s, 6);
            _this.ans7.OneAnswer = _this.GetPackedAnswerValue(s, 7);
            _this.ans8.OneAnswer = _this.GetPackedAnswerValue(s, 8);
            _this.Update78_Enabled();
        }

        /// <summary>
        /// Any string whose length is not exactly nine is replaced by nine 'e', so '0110' empties
        /// every cell.
        /// </summary>
        private static object OnPackedAnswerCoerceValue(DependencyObject d, object baseValue)
        {
            if (((string)baseValue).Length != 9) return "eeeeeeeee";
            return baseValue;
        }

        public string Lp
        {
            get { return (string)GetValue(LpProperty); }
            set { SetValue(LpProperty, value); }
        }
        public static readonly DependencyProperty LpProperty =
            DependencyProperty.Register("Lp", typeof(string), typeof(KOSF_RowQuestion),
            new PropertyMetadata("1."));

        public string Gloski
        {
            get { return (string)GetValue(GloskiProperty); }
            set { SetValue(GloskiProperty, value); }
        }
        public static readonly DependencyProperty GloskiProperty =
            DependencyProperty.Register("Gloski", typeof(string), typeof(KOSF_RowQuestion),
            new PropertyMetadata(""));

        public DrawingImage GloskiImage
        {
            get { return (DrawingImage)GetValue(GloskiImageProperty); }
            set { SetValue(GloskiImageProperty, value); }
        }
        public static readonly DependencyProperty GloskiImageProperty =
            DependencyProperty.Register("GloskiImage", typeof(DrawingImage), typeof(KOSF_RowQuestion),
            new PropertyMetadata(null));

        public string Wierszyk
        {
            get { return (string)GetValue(WierszykProperty); }
            set { SetValue(WierszykProperty, value); }
        }
        public static readonly DependencyProperty WierszykProperty =
            DependencyProperty.Register("Wierszyk", typeof(string), typeof(KOSF_RowQuestion),
            new PropertyMetadata("", OnWierszykChanged));
        /// <summary>
        /// Wierszyk, Slowo1 and Slowo2 are given as BBCode text and converted into the inlines of
        /// their text blocks on every change.
        /// </summary>
        private static void OnWierszykChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BBCode.ConvertBBCodeToInline(((KOSF_RowQuestion)d).txtWierszyk.Inlines, (string)e.NewValue);
        }

        public string Slowo1
        {
            get { return (string)GetValue(Slowo1Property); }
            set { SetValue(Slowo1Property, value); }
        }
        public static readonly DependencyProperty Slowo1Property =
            DependencyProperty.Register("Slowo1", typeof(string), typeof(KOSF_RowQuestion),
            new PropertyMetadata("", OnSlowo1Changed));
        private static void OnSlowo1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BBCode.ConvertBBCodeToInline(((KOSF_RowQuestion)d).txtSlowo1.Inlines, (string)e.NewValue);
        }

        public string Slowo2
        {
            get { return (string)GetValue(Slowo2Property); }
            set { SetValue(Slowo2Property, value); }
        }
        public static readonly DependencyProperty Slowo2Property =
            DependencyProperty.Register("Slowo2", typeof(string), typeof(KOSF_RowQuestion),
            new PropertyMetadata("", OnSlowo2Changed));
        private static void OnSlowo2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BBCode.ConvertBBCodeToInline(((KOSF_RowQuestion)d).txtSlowo2.Inlines, (string)e.NewValue);
        }

        /// <summary>
        /// Returns 'e' for a position past the end; after coercion the string has nine characters,
        /// so positions 0 to 8 are in range.
        /// </summary>
        string GetPackedAnswerValue(string packedAnswer, int valPos)
        {
            if (valPos >= packedAnswer.Length) return "e";
            return packedAnswer[valPos].ToString();
        }
        char MakePAVFrom(string oneAnswer)
        {
            if (oneAnswer.Length >= 1) return oneAnswer[0];
            return ' ';
        }
        /// <summary>
        /// The order matches the unpacking in OnPackedAnswerChanged. If a cell held other than one
        /// character, the length would differ from nine and the coerce callback would empty every
        /// cell.
        /// </summary>
        string MakePackedAnswer()
        {
            return ansResult.ResAnswer
                + ans1.OneAnswer + ans2.OneAnswer + ans3.OneAnswer + ans4.OneAnswer + ans5.OneAnswer + ans6.OneAnswer + ans7.OneAnswer + ans8.OneAnswer;
        }
        /// <summary>
        /// With with78 false only cells 1 to 6 are counted, which is what decides whether cells 7
        /// and 8 are shown.
        /// </summary>
        int CountAnswer0(bool with78 = true)
        {
            int r = 0;
            if (ans1.OneAnswer == "0") r++;
            if (ans2.OneAnswer == "0") r++;
            if (ans3.OneAnswer == "0") r++;
            if (ans4.OneAnswer == "0") r++;
            if (ans5.OneAnswer == "0") r++;
            if (ans6.OneAnswer == "0") r++;
            if (with78)
            {
                if (ans7.OneAnswer == "0") r++;
                if (ans8.OneAnswer == "0") r++;
            }
            return r;
        }
        int CountAnswer1(bool with78 = true)
        {
            int r = 0;
            if (ans1.OneAnswer == "1") r++;
            if (ans2.OneAnswer == "1") r++;
            if (ans3.OneAnswer == "1") r++;
            if (ans4.OneAnswer == "1") r++;
            if (ans5.OneAnswer == "1") r++;
            if (ans6.OneAnswer == "1") r++;
            if (with78)
            {
                if (ans7.OneAnswer == "1") r++;
                if (ans8.OneAnswer == "1") r++;
            }
            return r;
        }

        void ClearAnss()
        {
            ans1.OneAnswer = "e";
            ans2.OneAnswer = "e";
            ans3.OneAnswer = "e";
            ans4.OneAnswer = "e";
            ans5.OneAnswer = "e";
            ans6.OneAnswer = "e";
            ans7.OneAnswer = "e";
            ans8.OneAnswer = "e";
        }

        private bool IsAnssEmpty()
        {
            return ans1.OneAnswer == "e"
                && ans2.OneAnswer == "e"
                && ans3.OneAnswer == "e"
                && ans4.OneAnswer == "e"
                && ans5.OneAnswer == "e"
                && ans6.OneAnswer == "e"
                && ans7.OneAnswer == "e"
                && ans8.OneAnswer == "e";
        }

        private bool Is78Enabled___()
        {
            return ans7.Visibility == Visibility.Visible;
        }
        /// <summary>
        /// Cells 7 and 8 become visible when at least one of cells 1 to 6 is '0'; border78 takes
        /// the opposite visibility and fills their place when they are hidden.
        /// </summary>
        private void Update78_Enabled()
        {
            bool enable78 = CountAnswer0(false) > 0;

            ans7.Visibility = enable78 ? Visibility.Visible : Visibility.Collapsed;
            ans8.Visibility = enable78 ? Visibility.Visible : Visibility.Collapsed;
            border78.Visibility = enable78 ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Example: six '1' in cells 1 to 6 hide cells 7 and 8 and give 6 + 0 = 6 = max_count, so
        /// the result is '1'. One '0' among them shows cells 7 and 8, and the result stays 'e'
        /// until a second '0' makes it '0', or all eight are filled with no second '0', making it
        /// '1'.
        /// </summary>
        void Update_ansResult_fromAnsX()
        {
            Update78_Enabled();
            var c78 = ans7.Visibility == Visibility.Visible;
            int count1 = CountAnswer1(c78);
            int count0 = CountAnswer0(c78);
            int max_count = 8;
            // Hidden cells are reset to 'e' so that old answers in 7 and 8 do not stay in the
            // packed string.
            if (!c78)
            {
                max_count = 6;
                ans7.OneAnswer = "e";
                ans8.OneAnswer = "e";
            }
            // Two zeros decide '0' before completeness is checked, so a row that still has empty
            // cells can already score '0'.
            if (count0 >= 2)
            {
                ansResult.ResAnswer = "0";
                return;
            }
            if (count1 + count0 == max_count)
            {
                ansResult.ResAnswer = "1";
                return;
            }
            ansResult.ResAnswer = "e";
        }

        private bool ans_OnValueChanged(object sender)
        {
            // The previous result is kept so the event fires only when the recomputed result
            // differs; this handler always returns true.
            string oldRes = ansResult.ResAnswer;
            Update_ansResult_fromAnsX();
            PackedAnswer = MakePackedAnswer();
            if (oldRes != ansResult.ResAnswer) FireResultChangedByUser();
            return true;
        }
        private bool ansResult_OnValueChanged(object sender)
        {
            // Confirmation is asked only when some partial answer is filled; answering No returns
            // false before anything is cleared or packed.
            if (!IsAnssEmpty())
            {
                var a = MessageBox.Show("Zmiana wyniku próby wymaże wyniki cząstkowe.\n\nCzy kontynuować?",
                    "Pytanie", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (a == MessageBoxResult.No) return false;
            }
            // Clearing all partials and repacking stores the result cell's current value followed
            // by eight 'e'. The event is raised without comparing to the old result.
            ClearAnss();
            PackedAnswer = MakePackedAnswer();
            FireResultChangedByUser();

            return true;
        }

        /// <summary>
        /// Gives the eight partial cells consecutive tab indexes and advances the caller's counter
        /// by eight; the result cell is numbered separately through SetResTabIndex.
        /// </summary>
        internal void SetAnsTabIndex(ref int tabIndex)
        {
            ans1.TabIndex = tabIndex++;
            ans2.TabIndex = tabIndex++;
            ans3.TabIndex = tabIndex++;
            ans4.TabIndex = tabIndex++;
            ans5.TabIndex = tabIndex++;
            ans6.TabIndex = tabIndex++;
            ans7.TabIndex = tabIndex++;
            ans8.TabIndex = tabIndex++;
        }

        internal void SetResTabIndex(ref int tabIndex)
        {
            ansResult.TabIndex = tabIndex++;
        }
    }
}
