/*
 * Code-behind for a user control with a list named lista of age groups, which also supplies card
 * help for the study's content view. Its title and button captions are dependency properties, so
 * XAML can bind to them. DefaultSelect keeps a wanted group id and selects the matching list item,
 * both when it is set and when the DataContext becomes a list of age groups. LastAnalysisCardName
 * drives AdditionalCardHelp and raises BadanieContentChanged when it changes.
 */
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Helpers;
using BridaZa.Documents.Studies.StudyKOZE.v1.Converters;
using BridaZa.Stuff.Services.Documents;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.Documents.Studies.StudyKOZE.v1.Cards.Template
{
    /// <summary>
    /// Interaction logic for BCC_GenKOZEOW.xaml
    /// </summary>
    public partial class BCC_GenKOZEOW : UserControl, IBadanieContentExtended
    {
        /// <summary>
        /// Both dependency properties default to an empty string.
        /// </summary>
        public static readonly DependencyProperty TitleTextProperty =
            DependencyProperty.Register("TitleText", typeof(string), typeof(BCC_GenKOZEOW), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty ButtonTextProperty =
            DependencyProperty.Register("ButtonText", typeof(string), typeof(BCC_GenKOZEOW), new UIPropertyMetadata(string.Empty));

        public DalbeBex.Common.StyleResources StyleDefinition { get; private set; }
        /// <summary>
        /// Badanie is assigned before InitializeComponent, so it is already set while the XAML
        /// loads.
        /// </summary>
        public BCC_GenKOZEOW(Documents.General.BadanieViewModel badanie)
        {
            Badanie = badanie;
            InitializeComponent();
        }

        public Documents.General.BadanieViewModel Badanie { get; private set; }
        public System.Windows.FrameworkElement GetViewControl()
        {
            return this;
        }

        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }

        string _lastAnalysisCardName;

        public string LastAnalysisCardName
        { 
            get { return _lastAnalysisCardName; }
            
            set 
            { 
                // The event fires only on an actual change, with the property name as its
                // argument.
                if (_lastAnalysisCardName != value)
                {
                    _lastAnalysisCardName = value;
                    BadanieContentChanged?.Invoke(this, new PropertyChangedEventArgs("LastAnalysisCardName"));
                }
            }
        }

        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }

        /// <summary>
        /// The age groups the list offers, each shown by its description.
        /// </summary>
        public List<PoziomWiekuKOZE> KOZEWiekMetryka { get; } = PoziomWiekowyKOZE.GetPeriod();

        public event PropertyChangedEventHandler BadanieContentChanged;

        /// <summary>
        /// Returns a new list on each call. It holds one critical error naming the card when
        /// LastAnalysisCardName is non-empty, and is empty otherwise.
        /// </summary>
        public List<KartaElementPomocy> AdditionalCardHelp()
        {
            var PomocDoKarty = new List<KartaElementPomocy>();
            if (_lastAnalysisCardName != null && _lastAnalysisCardName.Length > 0)
            {
                PomocDoKarty.Add(new KartaElementPomocy(KartaElementPomocyTyp.Error, "txtKORPZablokowanieKarty", new string[] { _lastAnalysisCardName }, KartaElementPomocyMode.AllPage, KartaPomocyEnumsPriority.Critical));
            }
            return PomocDoKarty;
        }

        int defaultSelect;

        /// <summary>
        /// The getter prefers the list's current selection. It falls back to the stored id when no
        /// PoziomWiekuKOZE item is selected.
        /// </summary>
        public int DefaultSelect {
            get {
                if (lista.SelectedItem is PoziomWiekuKOZE)
                {
                    return ((PoziomWiekuKOZE)lista.SelectedItem).id;
                }
                return defaultSelect;
            }
            set
            {
                // Equal values return early, so setting 0 while the stored value is still the
                // initial 0 selects nothing. If no item has the id, the value is stored and the
                // selection is left as it is.
                if (defaultSelect == value)
                {
                    return;
                }

                defaultSelect = value;
                foreach (PoziomWiekuKOZE item in lista.Items)
                {
                    if (item.id == defaultSelect)
                    {
                        lista.SelectedItem = item;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// When the DataContext becomes a list of age groups, this selects the first group whose id
        /// matches DefaultSelect. Any other DataContext value is ignored.
        /// </summary>
        private void _this_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(e.NewValue is  List<BridaZa.Documents.Studies.StudyKOZE.v1.Converters.PoziomWiekuKOZE>)
            {
                foreach (PoziomWiekuKOZE item in (List<BridaZa.Documents.Studies.StudyKOZE.v1.Converters.PoziomWiekuKOZE>)e.NewValue)
                {
                    if (item.id == DefaultSelect)
                    {
                        lista.SelectedItem = item;
                        return;
                    }
                }
            }
        }
    }
}
