/*
 * Shows the Umiejetnosci of a TherapyProgramProba data context and all their FormyCwiczen as two
 * read-only lists, and rebuilds both whenever the data context changes. Three string dependency
 * properties hold the entry for a new forma, and every change to them re-evaluates AddNewCommand.
 * Adding finds or creates the matching Umiejetnosc, writes the new forma into the model and into
 * the local lists, then clears the entry. Deleting asks the user first, hands off to the forma's
 * own BtDelete and rebuilds the lists. The dialog buttons report through ButtonClick, and Apply
 * asks first if an entry is left unsaved.
 */
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Documents.General.Interface;
using BridaZa.Stuff.Services.Documents;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DalbeBex.Common;
using Prism.Commands;
using KDocuments.BridaZa.Schema.DocumentElements;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.DocumentTherapy;
using DalbeBex.Common;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using BridaZa.Documents.Helpers;

namespace BridaZa.DataGov.TherapyProgram.BadanieContent
{
    /// <summary>
    /// Interaction logic for BCC_WyborFormCwiczen.xaml
    /// </summary>
    public partial class BCC_WyborFormCwiczen : UserControl, IBadanieContentExtended
    {
        /// <summary>
        /// Field initializers run before this body, so formyCwiczen and umiejetnosci already exist
        /// when they are wrapped here, and the public views show every later change to them.
        /// </summary>
        public BCC_WyborFormCwiczen(BridaZa.Documents.General.BadanieViewModel badanie, KDocuments.BridaZa.Schema.DocumentTherapy.TherapyModyfiedType modyfied)
        {
            FormyCwiczen = new ReadOnlyObservableCollection<TherapyProgramFormaCwiczenia>(formyCwiczen);
            Umiejetnosci = new ReadOnlyObservableCollection<TherapyProgramUmiejetnosc>(umiejetnosci);
            AddNewCommand = new DelegateCommand(AddNewExecute, CanAddNew);
            DeleteCommand = new DelegateCommand<object>(DeleteExecute, CanDelete);

            this.Badanie = badanie;
            this._modyfied = modyfied;

            InitializeComponent();
            // The lists are filled only by this handler, so they stay empty until the data context
            // changes.
            this.DataContextChanged += BCC_WyborFormCwiczen_DataContextChanged;
        }

        /// <summary>
        /// Read-only views over the private collections: bound views can read them, but only this
        /// control changes them, through the fields.
        /// </summary>
        public ReadOnlyObservableCollection<TherapyProgramFormaCwiczenia> FormyCwiczen { get; private set; }
        public ReadOnlyObservableCollection<TherapyProgramUmiejetnosc> Umiejetnosci { get; private set; }
        public string NewFormaSelectedUmiejetnosc
        {
            get { return (string)GetValue(NewFormaSelectedUmiejetnoscProperty); }
            set { SetValue(NewFormaSelectedUmiejetnoscProperty, value); }
        }
        /// <summary>
        /// All three entry properties use UpdateAddNewCommand as their change callback, so the Add
        /// button's enabled state follows the typed values.
        /// </summary>
        public static readonly DependencyProperty NewFormaSelectedPomoceProperty =
            DependencyProperty.Register("NewFormaSelectedPomoce", typeof(string), typeof(BCC_WyborFormCwiczen), new UIPropertyMetadata(null, UpdateAddNewCommand));
        public static readonly DependencyProperty NewFormaSelectedUmiejetnoscProperty =
            DependencyProperty.Register("NewFormaSelectedUmiejetnosc", typeof(string), typeof(BCC_WyborFormCwiczen), new UIPropertyMetadata(null, UpdateAddNewCommand));
        public static readonly DependencyProperty NewFormaSelectedCwiczenieProperty =
            DependencyProperty.Register("NewFormaSelectedCwiczenie", typeof(string), typeof(BCC_WyborFormCwiczen), new UIPropertyMetadata(null, UpdateAddNewCommand));

        public string NewFormaSelectedCwiczenie
        {
            get { return (string)GetValue(NewFormaSelectedCwiczenieProperty); }
            set { SetValue(NewFormaSelectedCwiczenieProperty, value); }
        }

        public string NewFormaSelectedPomoce
        {
            get { return (string)GetValue(NewFormaSelectedPomoceProperty); }
            set { SetValue(NewFormaSelectedPomoceProperty, value); }
        }

        public DelegateCommand AddNewCommand { get; private set; }
        public DelegateCommand<object> DeleteCommand { get; private set; }

        private ObservableCollection<TherapyProgramFormaCwiczenia> formyCwiczen = new ObservableCollection<TherapyProgramFormaCwiczenia>();
        private ObservableCollection<TherapyProgramUmiejetnosc> umiejetnosci = new ObservableCollection<TherapyProgramUmiejetnosc>();
        private KDocuments.BridaZa.Schema.DocumentTherapy.TherapyModyfiedType _modyfied;

        public BridaZa.Documents.General.BadanieViewModel Badanie { get; private set; }
        public StyleResources StyleDefinition { get; private set; }

        public FrameworkElement GetViewControl()
        {
            return this;
        }

        /// <summary>
        /// The static callback receives the owning control as d; AddNewExecute also calls it
        /// directly with default event args, which it never reads.
        /// </summary>
        private static void UpdateAddNewCommand(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BCC_WyborFormCwiczen thisEditor = d as BCC_WyborFormCwiczen;
            if (thisEditor != null)
                thisEditor.AddNewCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// CanAddNew has already ensured at least one Umiejetnosc is loaded, so the FirstOrDefault
        /// calls below find one to reach the parent TherapyProgramProba through. Example: with the
        /// entry "A" and a listed Umiejetnosc whose Description is "A", the forma joins that one;
        /// otherwise a new Umiejetnosc "A" is created first.
        /// </summary>
        private void AddNewExecute()
        {
            var umiejetnosc = Umiejetnosci.FirstOrDefault(x => x.Description == NewFormaSelectedUmiejetnosc);
            if (umiejetnosc == null)
            {
                umiejetnosc = new TherapyProgramUmiejetnosc { Description = NewFormaSelectedUmiejetnosc };
                // The new Umiejetnosc takes the parent proba's CurrentModyfied, cast to int, as
                // its IsModified.
                umiejetnosc.IsModified = (int)Umiejetnosci.FirstOrDefault().FindParent<KDocuments.BridaZa.Schema.DocumentTherapy.TherapyProgramProba>().CurrentModyfied;
                // It is added to the model here, and to the local list on the next line, because
                // the local list does not watch the model.
                Umiejetnosci.FirstOrDefault()?.FindParent<KDocuments.BridaZa.Schema.DocumentTherapy.TherapyProgramProba>()?.Umiejetnosci.Add(umiejetnosc);

                umiejetnosci.Add(umiejetnosc);
            }
            // CanEdit is set and Pomoce may be empty or null, because CanAddNew does not require
            // it.
            var forma = new TherapyProgramFormaCwiczenia {
                IsModified = (int)Umiejetnosci.FirstOrDefault().FindParent<KDocuments.BridaZa.Schema.DocumentTherapy.TherapyProgramProba>().CurrentModyfied,
                CanEdit = true,
                Cwiczenie = NewFormaSelectedCwiczenie, Pomoce = NewFormaSelectedPomoce };

            // The forma goes into the model collection and the flat local list alike, so the view
            // shows it without a rebuild.
            umiejetnosc.FormyCwiczen.Add(forma);
            formyCwiczen.Add(forma);
            

            // Each reset runs the change callback, and the call below raises CanExecuteChanged
            // once more, so the command ends up disabled.
            NewFormaSelectedPomoce = null;
            NewFormaSelectedUmiejetnosc = null;
            NewFormaSelectedCwiczenie = null;

            UpdateAddNewCommand(this, default(DependencyPropertyChangedEventArgs));
        }

        /// <summary>
        /// Enabled only when Cwiczenie and Umiejetnosc are both non-empty and at least one
        /// Umiejetnosc is loaded.
        /// </summary>
        private bool CanAddNew()
        {
            return !(string.IsNullOrEmpty(NewFormaSelectedCwiczenie) || string.IsNullOrEmpty(NewFormaSelectedUmiejetnosc) || Umiejetnosci.Count == 0);
        }

        /// <summary>
        /// A parameter that is not a forma does nothing. After BtDelete runs, the lists are rebuilt
        /// by calling the DataContextChanged handler with the current DataContext as the new value,
        /// because the local lists do not follow removals in the model.
        /// </summary>
        private void DeleteExecute(object sender)
        {
            var f = sender as TherapyProgramFormaCwiczenia;

            if (f != null && MessageBox.Show("Czy chcesz usunąć tę formę ćwiczenia?", "Usuwanie", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                f.BtDelete.Execute(sender);

                BCC_WyborFormCwiczen_DataContextChanged(sender, new DependencyPropertyChangedEventArgs(DataContextProperty, null, this.DataContext));
            }
        }

        /// <summary>
        /// Returns true for null or a parameter that is not a forma, so the command stays enabled;
        /// DeleteExecute then ignores it.
        /// </summary>
        private bool CanDelete(object sender)
        {
            var f = sender as TherapyProgramFormaCwiczenia;
            return f == null || f.BtDelete.CanExecute(sender);
        }

        /// <summary>
        /// Both lists are cleared first. If the new data context is not a TherapyProgramProba, they
        /// stay empty. Each Umiejetnosc is added before its formy, so formyCwiczen is grouped by
        /// Umiejetnosc in model order.
        /// </summary>
        private void BCC_WyborFormCwiczen_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            formyCwiczen.Clear();
            umiejetnosci.Clear();
            var dc = e.NewValue as KDocuments.BridaZa.Schema.DocumentTherapy.TherapyProgramProba;
            if (dc != null)
            {
                foreach (var u in dc.Umiejetnosci)
                {
                    umiejetnosci.Add(u);

                    foreach (var f in u.FormyCwiczen)
                    {
                        formyCwiczen.Add(f);
                    }
                }
            }
        }

        #region IBadanieContent

        public event ButtonEventHandler ButtonClick;

        public delegate void ButtonEventHandler(object sender, ButtonType name);
        /// <summary>
        /// The value ButtonClick reports tells the host which dialog button was pressed.
        /// </summary>
        public enum ButtonType { Cancel, Apply, SetAsDefault, Configure };

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            ButtonClick?.Invoke(this, ButtonType.Cancel);
        }

        private void ButtonApply_Click(object sender, RoutedEventArgs e)
        {
            // The prompt appears if any of the three entry fields holds text; for example, only
            // Pomoce filled in is enough. Any answer other than Yes cancels Apply and keeps the
            // entry.
            if (!(string.IsNullOrEmpty(NewFormaSelectedCwiczenie) && string.IsNullOrEmpty(NewFormaSelectedUmiejetnosc) && string.IsNullOrEmpty(NewFormaSelectedPomoce)))
            {
                if (MessageBox.Show("Masz niezapisane ćwiczenie.\nZastosowanie i zamknięcie tego okna spowoduje utratę ćwiczenia.\n\nCzy chcesz porzucić wpisywane ćwiczenie?", "Programy terapii", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    return;
            }

            ButtonClick?.Invoke(this, ButtonType.Apply);
        }

        private void ButtonSetAsDefault_Click(object sender, RoutedEventArgs e)
        {
            ButtonClick?.Invoke(this, ButtonType.SetAsDefault);
        }

        private void ButtonConfigure_Click(object sender, RoutedEventArgs e)
        {
            ButtonClick?.Invoke(this, ButtonType.Configure);
        }

        /// <summary>
        /// Returns one text help element, shown in modes V2 and V3.
        /// </summary>
        public List<KartaElementPomocy> AdditionalCardHelp()
        {
            var results = new List<KartaElementPomocy>();

            results.Add(new KartaElementPomocy(KartaElementPomocyTyp.Tekst, "Aby dodać/edytować własne treści, należy nacisnąć przycisk [i]Zarządzaj.[/i]", KartaElementPomocyMode.V2 | KartaElementPomocyMode.V3, KartaPomocyEnumsPriority.Normalny));
            
            return results;
        }

        public event System.ComponentModel.PropertyChangedEventHandler BadanieContentChanged;

        #endregion IBadanieContent
    }
}
