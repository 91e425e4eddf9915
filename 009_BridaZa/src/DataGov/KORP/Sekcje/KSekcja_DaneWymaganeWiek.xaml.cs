/*
 * Shows the corrected-age part of an age section and keeps it in step with the age-from-dates
 * object of the assigned `Badanie`. Assigning `Badanie` subscribes to that object's change events.
 * Changes to the birth date or the study date then re-run `upDateViews`, which styles the three
 * corrected-age borders and shows or hides their fields based on the computed years, months and
 * days. Separately, the `ShowWiekSkorygowany` dependency property collapses or restores the
 * corrected-age rows. Both paths write the `Visibility` of the same three fields, so whichever
 * runs last decides it.
 */
using BridaZa.MainContentGov.Badania;
using BridaZa.Documents.General;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.DataGov.KORP.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_DaneWymaganeWiek.xaml
    /// </summary>
    public partial class KSekcja_DaneWymaganeWiek : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Starts with an empty handler so `RaisePropertyChanged` can invoke the event without a
        /// null check, even when nothing has subscribed.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };
        private BadanieViewModel _badanie = null;
        private DalbeBex.Common.WiekMetrykalny __wiekMetrykalny = null;
        /// <summary>
        /// Readable from bindings but set only from `Badanie`. The setter raises a notification
        /// only when the new object differs from the old one by `Object.Equals`.
        /// </summary>
        public DalbeBex.Common.WiekMetrykalny _wiekMetrykalny
        {
            get { return __wiekMetrykalny; }
            private set
            {
                if (Object.Equals(__wiekMetrykalny, value)) return;
                __wiekMetrykalny = value;
                RaisePropertyChanged("_wiekMetrykalny");
            }
        }
        public KSekcja_DaneWymaganeWiek()
        {
            InitializeComponent();

        }
        //**************************************************************************
        public List<FrameworkElement> GetListOfSekcje()
        {
            List<FrameworkElement> a_listasekcji = new List<FrameworkElement>();
            a_listasekcji.Add(this.gridSekcja);
            return a_listasekcji;
        }
        //**************************************************************************
        //**************************************************************************
        //**************************************************************************
        //**************************************************************************
        #region WIEK SKORYGOWANY
        public Boolean ShowWiekSkorygowany
        {
            // The setter skips equal values. WPF bindings and styles write the dependency property
            // directly and bypass this setter, so `OnShowWiekSkorygowanyChanged` is the code that
            // reliably reacts to changes.
            get { return (Boolean)GetValue(ShowWiekSkorygowanyProperty); }
            set
            {
                if (ShowWiekSkorygowany == value) return;
                SetValue(ShowWiekSkorygowanyProperty, value);
                RaisePropertyChanged("ShowWiekSkorygowany");
            }
        }

        /// <summary>
        /// Defaults to true, so the corrected-age rows are shown until something sets the property
        /// to false.
        /// </summary>
        public static readonly DependencyProperty ShowWiekSkorygowanyProperty =
            DependencyProperty.Register(
                "ShowWiekSkorygowany",
                typeof(Boolean),
                typeof(KSekcja_DaneWymaganeWiek),
                new PropertyMetadata(true, OnShowWiekSkorygowanyChanged));


        /// <summary>
        /// When true, the four missing-days rows get an unbounded `MaxHeight` and the fields become
        /// visible. When false, `MaxHeight` 0 collapses the rows. `Hidden` alone would still
        /// reserve their space.
        /// </summary>
        private static void OnShowWiekSkorygowanyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KSekcja_DaneWymaganeWiek a_this = ((KSekcja_DaneWymaganeWiek)d);
            if ((Boolean)e.NewValue)
            {
                a_this.rowMissingDays1.MaxHeight = Double.PositiveInfinity;
                a_this.rowMissingDays2.MaxHeight = Double.PositiveInfinity;
                a_this.rowMissingDays3.MaxHeight = Double.PositiveInfinity;
                a_this.rowMissingDays4.MaxHeight = Double.PositiveInfinity;
                a_this.txtMissingDays.Visibility = Visibility.Visible;
                a_this.WiekSkorygRok.Visibility = Visibility.Visible;
                a_this.WiekSkorygMsc.Visibility = Visibility.Visible;
                a_this.WiekSkorygDay.Visibility = Visibility.Visible;


            }
            else
            {
                a_this.rowMissingDays1.MaxHeight = 0;
                a_this.rowMissingDays2.MaxHeight = 0;
                a_this.rowMissingDays3.MaxHeight = 0;
                a_this.rowMissingDays4.MaxHeight = 0;
                a_this.txtMissingDays.Visibility = Visibility.Hidden;
                a_this.WiekSkorygRok.Visibility = Visibility.Hidden;
                a_this.WiekSkorygMsc.Visibility = Visibility.Hidden;
                a_this.WiekSkorygDay.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Touches only the first missing-days row, and writes a fixed text into `txtMissingDays`
        /// instead of changing its visibility.
        /// </summary>
        private void UpdateWiekSkorygowanyVisible()
        {
            if (ShowWiekSkorygowany)
            {
                this.rowMissingDays1.MaxHeight = Double.PositiveInfinity;
                this.txtMissingDays.Text = "3";             

            }
            else
            {
                this.rowMissingDays1.MaxHeight = 0;
                this.txtMissingDays.Text = "0";

            }
        }
        #endregion 
        

        //**************************************************************************
        //**************************************************************************
        //**************************************************************************
        //**************************************************************************
        #region BINDING UI WITH DEFINITION

        public BadanieViewModel Badanie
        {
            get { return _badanie; }
            // Expects a non-null value whose `WiekMetryka` is non-null, because both are
            // dereferenced without checks.
            set
            {
                if (_badanie != value)
                {
                    // Unsubscribes from the previous age object first. Otherwise its date changes
                    // would keep calling `upDateViews` after a new `Badanie` is assigned.
                    if (_wiekMetrykalny != null) _wiekMetrykalny.PropertyChanged -= _wiekMetrykalny_PropertyChanged;
                    _badanie = value;

                    RaisePropertyChanged("Badanie");
                    _wiekMetrykalny = _badanie.WiekMetryka;
                    _wiekMetrykalny.PropertyChanged += _wiekMetrykalny_PropertyChanged;
                    upDateViews();
                    // Raised again because the setter at the line that assigns `_wiekMetrykalny`
                    // stays silent when the new `Badanie` carries the same age object.
                    RaisePropertyChanged("_wiekMetrykalny");
                }
            }
        }

        private void _wiekMetrykalny_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only date changes trigger a refresh. Other property changes on the age object are
            // ignored here.
            if (e.PropertyName == DalbeBex.Common.WiekMetrykalny.BIRD_DATE 
                || e.PropertyName == DalbeBex.Common.WiekMetrykalny.STUDY_DATE)
            {
                upDateViews();
            }
        }

        private void upDateViews()
        {
            // Disables the corrected-age fields when the years reach 3 or when years, months and
            // days add up to 0. For example, 3y 0m 0d and 0y 0m 0d are disabled. 1y 2m 10d gives a
            // sum of 13 with fewer than 3 years, so the fields are enabled.
            if (_wiekMetrykalny.WiekMetrykalnyRok >= 3 || ((_wiekMetrykalny.WiekMetrykalnyDzien + _wiekMetrykalny.WiekMetrykalnyMiesiac ) + _wiekMetrykalny.WiekMetrykalnyRok) == 0)
            {
                // `SetResourceReference` looks the style up by key at runtime, so a style defined
                // or replaced later in the resource tree still applies.
                WiekSkorygBorderRok.SetResourceReference(StyleProperty, "StyleMetrykaBorderDisableField");
                WiekSkorygBorderMsc.SetResourceReference(StyleProperty, "StyleMetrykaBorderDisableField");
                WiekSkorygBorderDay.SetResourceReference(StyleProperty, "StyleMetrykaBorderDisableField");

                WiekSkorygRok.Visibility = Visibility.Hidden;
                WiekSkorygMsc.Visibility = Visibility.Hidden;
                WiekSkorygDay.Visibility = Visibility.Hidden;
            }
            else
            {
                WiekSkorygBorderRok.SetResourceReference(StyleProperty, "StyleMetrykaBorderEnableField");
                WiekSkorygBorderMsc.SetResourceReference(StyleProperty, "StyleMetrykaBorderEnableField");
                WiekSkorygBorderDay.SetResourceReference(StyleProperty, "StyleMetrykaBorderEnableField");

                WiekSkorygRok.Visibility = Visibility.Visible;
                WiekSkorygMsc.Visibility = Visibility.Visible;
                WiekSkorygDay.Visibility = Visibility.Visible;
            }
        }
        #endregion
        //**************************************************************************
        //**************************************************************************
        //**************************************************************************
        //**************************************************************************
        #region IMPLEMENT PROPERTYCHANGED
        private void RaisePropertyChanged(string propertyName)
        {
            // Raised synchronously on the calling thread, with the supplied property name passed
            // through as given.
            PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
