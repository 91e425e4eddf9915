/*
 * Shows the skills of one therapy-plan trial as a stack of child controls, and passes its four
 * buttons on to listeners as one event. Whenever the DataContext changes, the panel is emptied. If
 * the new value is a PlanTerapiiProba, one BCC_WyborFormCwiczenUmiejetnosc is added per skill,
 * bound to that skill after the skill receives the modification type given to the constructor. It
 * also supplies one extra help card.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CSharpClasses.Common;
using BridaZa.DataGov.PlanTerapii.Structure;
using BridaZa.ElementySystemu.Pomocnik;
using BridaZa.MainContentGov.Badania;

namespace BridaZa.DataGov.PlanTerapii.BadanieContent
{
    /// <summary>
    /// Logika interakcji dla klasy BCC_WyborFormCwiczen.xaml
    /// </summary>
    public partial class BCC_WyborFormCwiczen : UserControl, IBadanieContentExtended
    {
        /// <summary>
        /// Fixed at construction and stamped onto every skill each time a trial is shown, so all
        /// skill controls share the same modification type.
        /// </summary>
        private PtModyfiedType _modyfied;

        public BCC_WyborFormCwiczen(BadanieViewModel badanie, PtModyfiedType modyfied)
        {
            Badanie = badanie;
            this._modyfied = modyfied;
            InitializeComponent();
            // Attached after _modyfied is set, so the handler always finds the modification type
            // in place.
            this.DataContextChanged += BCC_WyborFormCwiczen_DataContextChanged;
        }

        public BadanieViewModel Badanie { get; private set; }

        public StyleResources StyleDefinition
        {
            get;
            private set;
        }
        public FrameworkElement GetViewControl()
        {
            return this;
        }

        private void BCC_WyborFormCwiczen_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Cleared first so that switching to another trial, or to a DataContext that is not a
            // trial, never leaves the previous controls behind.
            this.Umiejetnosci.Children.Clear();
            var proba = e.NewValue as PlanTerapiiProba;
            if (proba == null)
            {
                return;
            }
            foreach (var umiejetnosc in proba.Umiejetnosci)
            {
                var umiejetnoscCtrl = new BCC_WyborFormCwiczenUmiejetnosc() { Margin = new Thickness(20, 10, 20, 10) };
                // Set before the DataContext is assigned, so the skill already carries the
                // modification type when the child control binds to it.
                umiejetnosc.CurrentModyfied = _modyfied;
                umiejetnoscCtrl.DataContext = umiejetnosc;
                this.Umiejetnosci.Children.Add(umiejetnoscCtrl);
            }
        }

        #region subscription events
        public enum ButtonType
        {
            Cancel,
            Apply,
            SetAsDefault,
            Configure
        }
        /// <summary>
        /// Handlers receive this control as sender and which of the four buttons was pressed. Each
        /// click handler below raises the event only when someone is subscribed.
        /// </summary>
        public delegate void ButtonEventHandler(object sender, ButtonType name);
        public event ButtonEventHandler ButtonClick;

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.ButtonClick?.Invoke(this, ButtonType.Cancel);
        }

        private void ButtonApply_Click(object sender, RoutedEventArgs e)
        {
            this.ButtonClick?.Invoke(this, ButtonType.Apply);
        }

        private void ButtonSetAsDefault_Click(object sender, RoutedEventArgs e)
        {
            this.ButtonClick?.Invoke(this, ButtonType.SetAsDefault);
        }

        private void ButtonConfigure_Click(object sender, RoutedEventArgs e)
        {
            this.ButtonClick?.Invoke(this, ButtonType.Configure);
        }
        #endregion

        public List<KartaElementPomocy> AdditionalCardHelp()
        {
            var result = new List<KartaElementPomocy>();
            // A single normal-priority card telling the user to press Zarządzaj to add or edit
            // their own content.
            KartaElementPomocy pomocnikModyfied = new KartaElementPomocy(KartaElementPomocyTyp.Normal, "Aby dodać/edytować własne treści, należy nacisnąć przycisk [i]Zarządzaj.[/i]",
                KartaElementPomocyMode.Default, KartaPomocyEnumsPriority.normal);
            result.Add(pomocnikModyfied);
            return result;

        }

        public event System.ComponentModel.PropertyChangedEventHandler BadanieContentChanged;
    }
}
