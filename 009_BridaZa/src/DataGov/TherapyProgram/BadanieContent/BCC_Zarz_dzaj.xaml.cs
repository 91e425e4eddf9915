/*
 * Holds the state behind the therapy program management view and its form search. VmZarzadzaj
 * carries the current Proba with its TypBadania, commands for cancel, save, adding a skill and
 * adding found forms, and an optional VmFindFormyCwiczen with search results for one target skill.
 * Every setter hands old and new values to one OnPropertyChanged, which keeps the
 * FindAndAddExecute of each skill in the current Proba equal to BtFindAndAddExecute before raising
 * PropertyChanged. Adding found forms moves each checked form into the target skill and then runs
 * the cancel path, which drops FindForm and calls BtCancelExecute.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Stuff.Services.Documents;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Controls;
using DalbeBex.Converters;
using DalbeBex.MVVM;
using KDocuments.BridaZa;
using KDocuments.BridaZa.Schema.DocumentTherapy;
using BridaZa.Patients;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using BridaZa.DataGov.TherapyProgram.Structure;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.MainContentGov.Ustawienia;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.TherapyProgram.BadanieContent
{
    /// <summary>
    /// Umiejetnosc receives the forms the user checks; Items is cleared and refilled in place by
    /// the search control, never replaced from outside.
    /// </summary>
    public class VmFindFormyCwiczen
    {
        public TherapyProgramUmiejetnosc Umiejetnosc { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<TherapyProgramFormaCwiczenia> Items { get; private set; } = new System.Collections.ObjectModel.ObservableCollection<TherapyProgramFormaCwiczenia>();
    }
    public class VmZarzadzaj : INotifyPropertyChanged
    {
        /// <summary>
        /// Null while no search is open; the search control then does not refresh and the add-found
        /// command reports it cannot run.
        /// </summary>
        private VmFindFormyCwiczen _findForm;
        private DocumentType _typBadania;
        private TherapyProgramProba _proba;
        private ICommand _btCancel;
        private ICommand _btSave;
        private ICommand _btAdd;
        private ICommand _btFindAndAdd;
        private ICommand _btAddFound;

        
        /// <summary>
        /// Host-supplied callbacks; the commands pass this view model as their argument.
        /// </summary>
        private Action<object?> _btCancelExecute;
        private Action<object?> _btSaveExecute;
        private Action<object?> _btFindAndAddExecute;
        
        
        private bool _canBtCancelExecute;
        private bool _canBtAddExecute;
        private bool _canBtSaveExecute;
        private bool _canBtFindAndAddExecute;

        /// <summary>
        /// TypBadania is set first, so handlers reacting to the Proba change already see the
        /// matching type.
        /// </summary>
        public void SetProba(DocumentType typ, TherapyProgramProba proba)
        {
            TypBadania = typ;
            Proba = proba;
        }


        public VmFindFormyCwiczen FindForm
        {
            set
            {
                if (Equals(_findForm, value)) return;
                // The values read before and after the assignment are used only by the Proba case
                // in OnPropertyChanged; other properties just raise PropertyChanged.
                var before = FindForm;
                _findForm = value;
                var after = FindForm;
                OnPropertyChanged(nameof(FindForm), before, after);
            }
            get => _findForm;
        }

        public DocumentType TypBadania
        {
            private set
            {
                if (_typBadania == value) return;
                var before = TypBadania;
                _typBadania = value;
                var after = TypBadania;
                OnPropertyChanged(nameof(TypBadania), before, after);
            }
            get => _typBadania;
        }

        public TherapyProgramProba Proba
        {
            private set
            {
                if (Equals(_proba, value)) return;
                var before = Proba;
                _proba = value;
                var after = Proba;
                OnPropertyChanged(nameof(Proba), before, after);
            }
            get => _proba;
        }

        private void OnPropertyChanged(string propertyName, object? before, object? after)
        {
            switch (propertyName)
            {
                case nameof(Proba):
                    // Skills of the old trial get FindAndAddExecute set to null and skills of the
                    // new trial get the current callback; skills added later are not touched here.
                    if (before is TherapyProgramProba pb)
                        foreach (var uPb in pb.Umiejetnosci)
                            uPb.FindAndAddExecute = null;
                    if (after is TherapyProgramProba pa)
                        foreach (var uPa in pa.Umiejetnosci)
                            uPa.FindAndAddExecute = BtFindAndAddExecute;
                    break;
                // A new callback, null included, is pushed to every skill already in the current
                // Proba.
                case nameof(BtFindAndAddExecute):
                    if (Proba != null)
                        foreach (var uPa in Proba.Umiejetnosci)
                            uPa.FindAndAddExecute = BtFindAndAddExecute;
                    break;
            }
            // Raised after the rewiring, so listeners see skills already updated.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ICommand BtCancel
        {
            set
            {
                if (Equals(_btCancel, value)) return;
                var before = BtCancel;
                _btCancel = value;
                var after = BtCancel;
                OnPropertyChanged(nameof(BtCancel), before, after);
            }
            get => _btCancel;
        }

        public ICommand BtSave
        {
            set
            {
                if (Equals(_btSave, value)) return;
                var before = BtSave;
                _btSave = value;
                var after = BtSave;
                OnPropertyChanged(nameof(BtSave), before, after);
            }
            get => _btSave;
        }

        public ICommand BtAdd
        {
            set
            {
                if (Equals(_btAdd, value)) return;
                var before = BtAdd;
                _btAdd = value;
                var after = BtAdd;
                OnPropertyChanged(nameof(BtAdd), before, after);
            }
            get => _btAdd;
        }

        public ICommand BtFindAndAdd
        {
            set
            {
                if (Equals(_btFindAndAdd, value)) return;
                var before = BtFindAndAdd;
                _btFindAndAdd = value;
                var after = BtFindAndAdd;
                OnPropertyChanged(nameof(BtFindAndAdd), before, after);
            }
            get => _btFindAndAdd;
        }



        /// <summary>
        /// Assigned only by the constructor.
        /// </summary>
        public ICommand BtAddFound
        {
            private set
            {
                if (Equals(_btAddFound, value)) return;
                var before = BtAddFound;
                _btAddFound = value;
                var after = BtAddFound;
                OnPropertyChanged(nameof(BtAddFound), before, after);
            }
            get => _btAddFound;
        }

        public Action<object?> BtCancelExecute
        {
            set
            {
                if (Equals(_btCancelExecute, value)) return;
                var before = BtCancelExecute;
                _btCancelExecute = value;
                var after = BtCancelExecute;
                OnPropertyChanged(nameof(BtCancelExecute), before, after);
            }
            get => _btCancelExecute;
        }

        public Action<object?> BtSaveExecute
        {
            set
            {
                if (Equals(_btSaveExecute, value)) return;
                var before = BtSaveExecute;
                _btSaveExecute = value;
                var after = BtSaveExecute;
                OnPropertyChanged(nameof(BtSaveExecute), before, after);
            }
            get => _btSaveExecute;
        }

        public Action<object?> BtFindAndAddExecute
        {
            set
            {
                if (Equals(_btFindAndAddExecute, value)) return;
                var before = BtFindAndAddExecute;
                _btFindAndAddExecute = value;
                var after = BtFindAndAddExecute;
                OnPropertyChanged(nameof(BtFindAndAddExecute), before, after);
            }
            get => _btFindAndAddExecute;
        }

        /// <summary>
        /// Flags set by the host; PcanBtCancelExecute returns true whatever this holds.
        /// </summary>
        public bool CanBtCancelExecute
        {
            get => _canBtCancelExecute;
            set
            {
                if (_canBtCancelExecute == value) return;
                var before = CanBtCancelExecute;
                _canBtCancelExecute = value;
                var after = CanBtCancelExecute;
                OnPropertyChanged(nameof(CanBtCancelExecute), before, after);
            }
        }

        public bool CanBtAddExecute
        {
            get => _canBtAddExecute;
            set
            {
                if (_canBtAddExecute == value) return;
                var before = CanBtAddExecute;
                _canBtAddExecute = value;
                var after = CanBtAddExecute;
                OnPropertyChanged(nameof(CanBtAddExecute), before, after);
            }
        }

        public bool CanBtSaveExecute
        {
            get => _canBtSaveExecute;
            set
            {
                if (_canBtSaveExecute == value) return;
                var before = CanBtSaveExecute;
                _canBtSaveExecute = value;
                var after = CanBtSaveExecute;
                OnPropertyChanged(nameof(CanBtSaveExecute), before, after);
            }
        }

        public bool CanBtFindAndAddExecute
        {
            get => _canBtFindAndAddExecute;
            set
            {
                if (_canBtFindAndAddExecute == value) return;
                var before = CanBtFindAndAddExecute;
                _canBtFindAndAddExecute = value;
                var after = CanBtFindAndAddExecute;
                OnPropertyChanged(nameof(CanBtFindAndAddExecute), before, after);
            }
        }

        /// <summary>
        /// BtFindAndAdd is not created here and stays null until the host assigns it.
        /// </summary>
        public VmZarzadzaj()
        {

            BtCancel = new RelayCommand(PbtCancelExecute, PcanBtCancelExecute);
            BtSave = new RelayCommand(PbtSaveExecute, PcanBtSaveExecute);
            BtAdd = new RelayCommand(PbtAddExecute, PcanBtAddExecute);
            BtAddFound = new RelayCommand(PbtAddFoundExecute, PcanBtAddFoundExecute);
        }

        /// <summary>
        /// Shared with PbtAddFoundExecute: FindForm is dropped first, so the search control's
        /// RefreshList returns early from then on, and then the host's callback runs.
        /// </summary>
        private void PbtCancelExecute()
        {
            if (FindForm != null)
            {
                FindForm = null;
            }
            BtCancelExecute?.Invoke(this);

        }

        /// <summary>
        /// The new skill copies the trial's CurrentModyfied, also as the integer IsModified, is
        /// editable, and gets the callback directly, since the Proba rewiring only covered skills
        /// present when Proba was set.
        /// </summary>
        private void PbtAddExecute()
        {
            if (Proba == null) return;
            var newU = new TherapyProgramUmiejetnosc()
            {
                CurrentModyfied = Proba.CurrentModyfied, 
                IsModified = (int)Proba.CurrentModyfied,
                CanEdit = true,
                FindAndAddExecute = BtFindAndAddExecute
            };
            Proba.Umiejetnosci.Add(newU);
        }

        private void PbtSaveExecute()
        {
            BtSaveExecute?.Invoke(this);
        }
        private void PbtFindAndAddExecute()
        {
            BtFindAndAddExecute?.Invoke(this);
        }

        private bool PcanBtCancelExecute()
        {
            return true;
        }

        private bool PcanBtAddExecute()
        {
            return CanBtAddExecute;
        }

        /// <summary>
        /// Enabled only when the host has allowed saving and supplied a callback.
        /// </summary>
        private bool PcanBtSaveExecute()
        {
            return CanBtSaveExecute && BtSaveExecute != null;
        }
        private bool PcanBtFindAndAddExecute()
        {
            return CanBtFindAndAddExecute && BtFindAndAddExecute != null;
        }
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Each checked form object is moved, not copied: it leaves the FormyCwiczen of its
        /// ParentUmiejetnosc, loses Id and IdIncResult, takes the trial's CurrentModyfied, becomes
        /// editable and unchecked, is flagged by SetIsChanged and is appended to the target skill.
        /// </summary>
        private void PbtAddFoundExecute()
        {
            // Without an open search or a target skill nothing happens and the search stays open.
            if (FindForm == null || FindForm.Umiejetnosc == null) return;
            // Walking from last to first appends forms in reverse of their listed order: checked A
            // then B arrive as B, A.
            for (var i = FindForm.Items.Count - 1; i >= 0; i--)
            {
                var form = FindForm.Items[i];
                if (!form.IsUsed) continue;
                form.ParentUmiejetnosc.FormyCwiczen.Remove(form);
                form.CanEdit = true;
                form.Id = null;
                form.IdIncResult = 0;
                form.IsModified = (int)Proba.CurrentModyfied;
                form.IsUsed = false;
                form.SetIsChanged();
                FindForm.Umiejetnosc.FormyCwiczen.Add(form);
            }
            // Ends through the cancel path, so the search closes and BtCancelExecute runs.
            PbtCancelExecute();
        }

        /// <summary>
        /// True as soon as any listed form is checked; false with no search or nothing checked.
        /// </summary>
        private bool PcanBtAddFoundExecute()
        {
            if (FindForm == null) return false;
            foreach (var item in FindForm.Items)
            {
                if (item.IsUsed) return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Logika interakcji dla klasy BCC_Zarządzaj.xaml
    /// </summary>
    public partial class BCC_Zarządzaj : UserControl, IBadanieContent
    {
        public BCC_Zarządzaj()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns this control as the view; StyleDefinition supplies no style resources.
        /// </summary>
        FrameworkElement IBadanieContent.GetViewControl()
        {
            return this;
        }

        StyleResources? IBadanieContent.StyleDefinition => null;

        
    }
}
