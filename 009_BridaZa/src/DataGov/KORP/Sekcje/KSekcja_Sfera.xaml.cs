/*
 * Shows one KorpAbility as a six-cell card section with a comments box and a sum field, bound to a
 * DataRowView. The constructor stores the ability, builds the cell list and calls UstawSfere.
 * UstawSfere settles the DataContext, writes the age column, binds each attempt's cell, and sets
 * Title, AgeTitle and HasStars. CardFieldSfera_ChangedFieldView recomputes the sum from the six
 * text boxes, and GetListOfSekcje wraps the children of SferaList as KSekcja items. Property
 * setters raise PropertyChanged only when the value actually changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CSharpClasses.Controls;
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.DataGov.KORP.Structure;
using BridaZa.MainContentGov.Badania;
using BridaZa.Documents;
using BridaZa.Documents.General;
using DalbeBex.Content.Documents;
using BridaZa.MainContentGov.Badania.Konwertery;
using BridaZa.MainContentGov.Badania.Konwertery.PoziomyWiekowe;
using Microsoft.Win32;

namespace BridaZa.DataGov.KORP.Sekcje
{
    public partial class KSekcja_Sfera : INotifyPropertyChanged
    {
        public string Title
        {
           get => this._title;
           private set
           {
               // Ordinal comparison and an early return mean bindings are notified only on a real
               // change; the other properties follow the same pattern.
               if (string.Equals(this._title, value, StringComparison.Ordinal)) return;
               this._title = value;
               OnPropertyChanged("Title");
           }
        }

        public string AgeTitle
        {
            get => this._ageTitle;
            private set
            {
                if (string.Equals(this._ageTitle, value, StringComparison.Ordinal)) return;
                this._ageTitle = value;
                OnPropertyChanged("AgeTitle");
            }
        }
        private string _title = "Title";
        private string _ageTitle = "test";

        public Visibility ShowAge
        {
            get => this._showAge; 
            set
            {
                if (this._showAge == value) return;
                this._showAge = value;
                OnPropertyChanged("ShowAge");
            }
        }
        private Visibility _showAge;

        public KorpAbility Stage
        {
            get => this._stage; 
            private set
            {
                if (object.Equals(this._stage, value)) return;
                this._stage = value;
                OnPropertyChanged("Stage");
            }
        }
        private KorpAbility _stage;

        public List<CardFieldSfera> Elements
        {
            get => this._elements; 
            private set
            {
                if (object.Equals(this._elements, value)) return;
                this._elements = value;
                OnPropertyChanged("Elements");
            }
        }
        private List<CardFieldSfera> _elements;

        public bool HasStars
        {
            get => this._sHasStars; 
            private set
            {
                if (this._sHasStars == value) return;
                this._sHasStars = value;
                OnPropertyChanged("HasStars");
            }
        }
        private bool _sHasStars = false;

        bool _sfereTitleAge=false;

        public KSekcja_Sfera(KorpAbility stage, bool sfereTitleAge = false)
        {
            // Stage is stored before InitializeComponent. Elements must come after it, because the
            // named cells are null until the XAML loads, and _sfereTitleAge must be set before
            // UstawSfere reads it.
            Stage = stage;
            InitializeComponent();
            Elements = new List<CardFieldSfera>() { this.elem1, this.elem2, this.elem3, this.elem4, this.elem5, this.elem6 };
            this.isSet = false;
            _sfereTitleAge = sfereTitleAge;
            UstawSfere();
        }

        public bool isSet
        {
            get => this._isSet; 
            private set
            {
                if (this._isSet == value) return;
                this._isSet = value;
                OnPropertyChanged("isSet");
            }
        }
        private bool _isSet;

        public List<KSekcja> GetListOfSekcje()
        {
            var result = new List<KSekcja>();
            for (int i=0; i < SferaList.Children.Count; i++)
            {
                // The first child gets OptionsAutoTopBorder 2 and the rest get 1; only the fourth
                // child (index 3) gets OptionsConnectNext. A child that is not a FrameworkElement
                // is passed as null by the as cast.
                var s = new KSekcja(SferaList.Children[i] as FrameworkElement, true)
                {
                    OptionsAutoTopBorder = (i > 0) ? 1 : 2
                };
                if(i==3)
                {
                    s.OptionsConnectNext = true;
                }
                result.Add(s);
            }
            return result;
        }

       
        /// <summary>
        /// Sender is ignored, so UstawSfere can call this with null. If any of the six boxes is
        /// empty or only spaces, Suma is cleared; otherwise it shows how many boxes hold exactly
        /// "+". For +, +, -, +, 0, + the sum is 4, and " +" counts 0 because only the emptiness
        /// test trims.
        /// </summary>
        private void CardFieldSfera_ChangedFieldView(object sender)
        {
            int summ = 0;
            foreach (var e in Elements)
            {
                if (e.textBox.Text.Trim().Length == 0)
                {
                    Suma.Text = "";
                    return;
                }
                else
                {
                    summ += (e.textBox.Text == "+" ? 1 : 0);
                }
            }
            Suma.Text = summ.ToString();
        }

        private void createBindingTextBox(TextBox txt, string name, bool convert = false)
        {
            Binding bnd;
            // The binding captures the DataContext value at call time, which is why UstawSfere
            // settles DataContext before creating any binding.
            bnd = new Binding
            {
                Source = DataContext,
                Path = new PropertyPath(name),
                Mode = BindingMode.TwoWay
            };
            if (convert)
            {
                bnd.Converter = new ConverterSferaValue();
            }
            bnd.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            txt.SetBinding(TextBox.TextProperty, bnd);
        }


        private bool UstawSfere()
        {
            // Both flags are reset first, so an early return leaves isSet and HasStars false.
            this.HasStars = false;
            this.isSet = false;
            // Without a DataRow, the current DataContext is handed to Stage.SetData, and the cast
            // throws if DataContext holds something other than a DataRowView. With a DataRow, that
            // row becomes the DataContext that the bindings below use.
            if (Stage.DataRow == null)
            {
                Stage.SetData((DataRowView)DataContext, Stage.Sfera);
            }
            else
            {
                DataContext = Stage.DataRow;
            }
            if (Stage.Version < 0)
            {
                Stage.Version = 2;
            }

            // A Sfera of 0 stops setup before any title, column or binding work and returns false.
            if (Stage.Sfera == 0)
            {
                return false;
            }


            // Title becomes korpB when the constructor flag is set, otherwise the parent's title;
            // with neither, Title keeps its previous value.
            if (this._sfereTitleAge)
            {
                Title = Stage.korpB;
            }
            else if (Stage.Parent != null)
            {
                Title = Stage.Parent.Title;
            }

            if (Stage.DataRow != null)
            {
                // The age column is written only when it differs from Stage.Age. A DBNull cell is
                // not null and its ToString gives an empty string, so it is overwritten unless Age
                // is empty.
                if (Stage.DataRow[Stage.Sfera.ToString() + "_age"] == null || Stage.DataRow[Stage.Sfera.ToString() + "_age"].ToString() != Stage.Age)
                {
                    Stage.DataRow[Stage.Sfera.ToString() + "_age"] = Stage.Age;
                }
            }

            createBindingTextBox(SferaUwagi, Stage.Sfera.ToString() + "_comments");

            var converter = new PoziomWiekowyKORP();
            // The PoziomWiekowyKORP converter is called directly, with no target type, parameter
            // or culture.
            AgeTitle = converter.Convert(Stage.Age, null, null, null).ToString();

            foreach (var el in Stage.Attempts)
            {
                CardFieldSfera elem = null;
                // Only ElemPosition values elem1 to elem6 pick a cell; any other value leaves elem
                // null and the attempt is skipped.
                switch (el.ElemPosition)
                {
                    case "elem1":
                        elem = this.elem1;
                        break;
                    case "elem2":
                        elem = this.elem2;
                        break;
                    case "elem3":
                        elem = this.elem3;
                        break;
                    case "elem4":
                        elem = this.elem4;
                        break;
                    case "elem5":
                        elem = this.elem5;
                        break;
                    case "elem6":
                        elem = this.elem6;
                        break;
                }
                if (elem != null)
                {
                    elem.SferaValue = el;
                    // ElemPosition[4] is the fifth character, the digit: for elem3 and a Sfera
                    // whose text is X, the path is X3.
                    createBindingTextBox(elem.textBox, Stage.Sfera.ToString() + el.ElemPosition[4].ToString(), true);
                    this.HasStars = this.HasStars || (el.Attempt.IndexOf('*') >= 0);
                }
            }

            // The sum is computed once the text boxes hold their bound values, and isSet turns
            // true only after that.
            CardFieldSfera_ChangedFieldView(null);
            this.isSet = true;
            return this.HasStars;
        }

        /// <summary>
        /// Backing delegate for the explicit PropertyChanged event; NonSerialized keeps subscribers
        /// out of serialization.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler propertyChangedHandler;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { this.propertyChangedHandler += value; }
            remove { this.propertyChangedHandler -= value; }
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local first, so a subscriber removed between the null
            // test and the call cannot cause a null invocation.
            PropertyChangedEventHandler propertyChanged = this.propertyChangedHandler;
            if (propertyChanged == null)
                return;
            propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
