/*
 * Asks the user to choose a sex for the current study row before its card is shown. The
 * DataContext is expected to be a KartaBadania, and each change of it rewrites the title.
 * SetSexCommand writes the gender picked in the selector into the row's "Sex" column, then
 * refreshes the card. The command is enabled only while Male or Female is selected.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Common;
using BridaZa.Documents.General;
using BridaZa.Stuff.General.Data;
using DalbeBex.MVVM; 
using System.Windows.Input;
using DalbeBex.Resources.Lang.TextDict;

namespace BridaZa.DataGov.BadanieContent
{
    public partial class BCC_SetSexBeforeShowCard : UserControl, IBadanieContent, INotifyPropertyChanged
    {
        private StyleResources _styleDefinition;
        private ICommand _setSexCommand;

        public StyleResources StyleDefinition
        {
            get => _styleDefinition;
            private set
            {
                // Returning early on an equal value keeps PropertyChanged from firing when nothing
                // changed.
                if (object.Equals(_styleDefinition, value)) return;
                _styleDefinition = value;
                OnPropertyChanged("StyleDefinition");
            }
        }
        public ICommand SetSexCommand
        {
            get => _setSexCommand;
            private set
            {
                if (object.Equals(_setSexCommand, value)) return;
                _setSexCommand = value;
                OnPropertyChanged("SetSexCommand");
            }
        }

        /// <summary>
        /// Wystąpi przy zmianie wartości przypisanej właściwości.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        public BCC_SetSexBeforeShowCard()
            : base()
        {
            InitializeComponent();            
            // Pairing the command with CanSetSexExecute keeps it disabled until the selector holds
            // Male or Female.
            SetSexCommand = new RelayCommand(SetSexExecute, CanSetSexExecute);
            // Subscribing here means the title follows every later replacement of the DataContext.
            this.DataContextChanged += BCC_SetSexBeforeShowCard_DataContextChanged;
        }
        void OnPropertyChanged(string propertyName) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }

        private void BCC_SetSexBeforeShowCard_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is KartaBadania kb)
            {
                Title.Text = LanguageDict.GetText("txtNewCardNeedSelectSex", kb.Title);
                return;
            }
            // Any other DataContext, null included, gets this fixed fallback title instead of a
            // translated one.
            Title.Text = "DataContext nie jest typu KartaBadania.";
        }
        private void SetSexExecute()
        {
            if(this.DataContext is KartaBadania kb)
            {
                // The unboxing cast relies on SelectedValue holding a SexEnum; CanSetSexExecute
                // checks the same value before the command can run.
                kb.Badanie.CurrentBadanieRow["Sex"] = (SexEnum)gender.SelectedValue;
                // The refresh lets the card be rebuilt with the sex that was just stored.
                kb.Badanie.RefreshCurrentKartaBadania();
            }
        }

        private bool CanSetSexExecute()
        {
            // The null test comes first, so the cast never sees an empty selection. Any SexEnum
            // value other than Male or Female also returns false.
            return gender.SelectedValue != null && ((((SexEnum)gender.SelectedValue == SexEnum.Male) || ((SexEnum)gender.SelectedValue == SexEnum.Female)));
        }
        /// <summary>
        /// The control serves as its own view.
        /// </summary>
        public FrameworkElement GetViewControl()
        {
            return this;
        }
    }
}
