/*
 * Presents a selectable list of PoziomWiekuKOZE items as content for a study (Badanie), with a
 * bindable title and button text. DefaultSelect links a stored id to the selection in the lista
 * control. The setter pushes the id into the current items, and a DataContext change re-applies it
 * to a newly supplied list. LastAnalysisCardName feeds a warning through AdditionalCardHelp and is
 * announced through BadanieContentChanged.
 */
using DalbeBex.Common;
using BridaZa.Database;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Helpers;
using BridaZa.Documents.Studies.StudyKOZE.Converters;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using PoziomWiekuKOZE = BridaZa.Documents.Studies.StudyKOZE.v1.Converters.PoziomWiekuKOZE;

namespace BridaZa.Documents.Studies.StudyKOZE.Cards.Template
{
    public partial class BCC_GenKOZEOW : UserControl, IBadanieContentExtended
    {
        /// <summary>
        /// Both dependency properties default to an empty string, so TitleText and ButtonText never
        /// start as null.
        /// </summary>
        public static readonly DependencyProperty TitleTextProperty =
        DependencyProperty.Register(nameof(TitleText), typeof(string), typeof(BCC_GenKOZEOW), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty ButtonTextProperty =
            DependencyProperty.Register(nameof(ButtonText), typeof(string), typeof(BCC_GenKOZEOW), new UIPropertyMetadata(string.Empty));
        public StyleResources StyleDefinition { get; private set; }
        public BCC_GenKOZEOW(BadanieViewModel badanie)
        {
            Badanie = badanie;
            InitializeComponent();
        }
        public BadanieViewModel Badanie { get; private set; }
        public FrameworkElement GetViewControl()
        {
            return this;
        }

        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }
        /// <summary>
        /// Backing field read directly by AdditionalCardHelp, bypassing the property.
        /// </summary>
        string _lastAnalysisCardName;
        public string LastAnalysisCardName
        {
            get { return _lastAnalysisCardName; }
            set
            {
                // Raises BadanieContentChanged only on a real change, so assigning the same name
                // twice notifies once.
                if (_lastAnalysisCardName != value)
                {
                    _lastAnalysisCardName = value;
                    BadanieContentChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LastAnalysisCardName)));
                }
            }
        }

        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }


        public List<KartaElementPomocy> AdditionalCardHelp()
        {
            var list = new List<KartaElementPomocy>();
            // Both null and empty names add no entry, so the list is empty. Otherwise it holds one
            // warning whose only format argument is the card name.
            if (_lastAnalysisCardName != null && _lastAnalysisCardName.Length > 0)
            {
                list.Add(new KartaElementPomocy(KartaElementPomocyTyp.Ostrzezenie, "txtKORPZablokowanieKarty", new string[] { _lastAnalysisCardName }, KartaElementPomocyMode.BadanieRealizacja, KartaPomocyEnumsPriority._Default));
            }
            return list;
        }

        /// <summary>
        /// Stored id, used only while lista has no PoziomWiekuKOZE selected.
        /// </summary>
        int defaultSelect = 0;
        public int DefaultSelect
        {
            get
            {
                // The live selection wins over the stored value. With defaultSelect 0 and a
                // selected item of id 3, the getter returns 3.
                if (lista.SelectedItem is PoziomWiekuKOZE element)
                    return element.id;
                else
                    return defaultSelect;
            }
            set
            {
                // Compares with the stored field, not the current selection. Setting the already
                // stored id therefore leaves the selection as it is.
                if (defaultSelect == value) return;
                defaultSelect = value;
                // The foreach casts every item in lista to PoziomWiekuKOZE, so the items must all
                // be of that type. Only the first item with a matching id is selected, and if none
                // matches the selection is unchanged.
                foreach (PoziomWiekuKOZE item in lista.Items)
                {
                    if (item.id == defaultSelect)
                    {
                        lista.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        public event PropertyChangedEventHandler BadanieContentChanged;

        private void _this_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is List<PoziomWiekuKOZE> list)
            {
                foreach (var item in list)
                {
                    // DefaultSelect goes through the getter, so an item already selected supplies
                    // the id to match in the new list.
                    if (item.id == DefaultSelect)
                    {
                        lista.SelectedItem = item;
                        break;
                    }
                }
            }
        }
    }
}
