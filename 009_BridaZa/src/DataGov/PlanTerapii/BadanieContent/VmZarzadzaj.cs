/*
 * View model for a screen that manages one PlanTerapiiProba and its list of skills, with an
 * optional search form for exercise forms. The constructor wraps private handlers in
 * RelayCommands. Cancel and save forward to Action<object> callbacks that the host assigns. Add
 * appends a skill, and add-found moves the selected forms into the search form's target skill.
 * Every setter goes through OnPropertyChanged, which also keeps each skill's FindAndAddExecute in
 * step with the current proba and callback. SetProba is the only way to set the proba and the
 * examination type from outside.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using BridaZa.DataGov.PlanTerapii.Structure;

#endregion

namespace BridaZa.DataGov.PlanTerapii.BadanieContent
{
    public class VmZarzadzaj : INotifyPropertyChanged
    {
        private VmFindFormyCwiczen _findForm;
        public VmFindFormyCwiczen FindForm
        {
            get => _findForm;
            // The equality check skips both the event and the callback rewiring when the same
            // instance is assigned again.
            set { if (Equals(_findForm, value)) return;
            var before = FindForm;
            _findForm = value;
            OnPropertyChanged(nameof(FindForm), before, FindForm);
        }
    }

        private BridaZa.MainContentGov.Badania.BadanieType _typBadania;
        public BridaZa.MainContentGov.Badania.BadanieType TypBadania
        {
            get => _typBadania;
            private set { if (_typBadania == value) return;
            var befor = _typBadania;
            _typBadania = value;
            OnPropertyChanged(nameof(TypBadania), befor, _typBadania);
        }
    }

        /// <summary>
        /// The type is set before the proba, so listeners to the Proba change already see the
        /// matching TypBadania.
        /// </summary>
        public void SetProba(BridaZa.MainContentGov.Badania.BadanieType typ, PlanTerapiiProba proba)
        {
            TypBadania = typ;
            Proba = proba;
        }

        private PlanTerapiiProba _proba;
        public PlanTerapiiProba Proba
        { get => _proba;
          private set { if (Equals(_proba, value)) return;
             var befor =  _proba;
            _proba = value;
            OnPropertyChanged(nameof(Proba), befor, _proba);
        } }

        /// <summary>
        /// Besides raising PropertyChanged, this method rewires callbacks for two property names;
        /// for every other name it only raises the event. The before and after values are read only
        /// in the Proba case. Example: when the proba changes from A to B, each skill of A gets
        /// FindAndAddExecute set to null, and each skill of B gets the current BtFindAndAddExecute.
        /// </summary>
        private void OnPropertyChanged(string propertyName, object before, object after)
        {
            switch (propertyName)
            {
                case (nameof(Proba)):
                    {
                        if (before != null)
                        {
                            foreach (PlanTerapiiUmiejetnosc umiejetnosc in ((PlanTerapiiProba)before).Umiejetnosci)
                            {
                                umiejetnosc.FindAndAddExecute = null;
                            }
                        }
                        if (after != null)
                        {
                            foreach (PlanTerapiiUmiejetnosc umiejetnosc in ((PlanTerapiiProba)after).Umiejetnosci)
                            {
                                umiejetnosc.FindAndAddExecute = BtFindAndAddExecute;
                            }
                        }
                        break;
                    }
                // When the callback itself is replaced, it is pushed to every skill of the current
                // proba. Without this, those skills would keep calling the old delegate.
                case (nameof(BtFindAndAddExecute)):
                    {
                        if(Proba!=null)
                        {
                            foreach (PlanTerapiiUmiejetnosc umiejetnosc in Proba.Umiejetnosci)
                            {
                                umiejetnosc.FindAndAddExecute = BtFindAndAddExecute;
                            }
                        }                        
                        break;
                    }
            }
            // The event is raised after the rewiring, so handlers see skills that already hold the
            // new callback.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private System.Windows.Input.ICommand _btCancel;
        public System.Windows.Input.ICommand BtCancel
        { get => _btCancel;
          set { if (Equals(_btCancel, value)) return;
             var befor =  _btCancel;
            _btCancel = value;
            OnPropertyChanged(nameof(BtCancel), befor, _btCancel);
        } }
        private System.Windows.Input.ICommand _btSave;
        public System.Windows.Input.ICommand BtSave
        { get => _btSave;
          set { if (Equals(_btSave, value)) return;
             var befor =  _btSave;
            _btSave = value;
            OnPropertyChanged(nameof(BtSave), befor, _btSave);
        } }
        private System.Windows.Input.ICommand _btAdd;
        public System.Windows.Input.ICommand BtAdd
        { get => _btAdd;
          set { if (Equals(_btAdd, value)) return;
             var befor =  _btAdd;
            _btAdd = value;
            OnPropertyChanged(nameof(BtAdd), befor, _btAdd);
        } }
        private System.Windows.Input.ICommand _btFindAndAdd;
        public System.Windows.Input.ICommand BtFindAndAdd
        {
            get => _btFindAndAdd;
            set { if (Equals(_btFindAndAdd, value)) return;
             var befor =  _btFindAndAdd;
            _btFindAndAdd = value;
            OnPropertyChanged(nameof(BtFindAndAdd), befor, _btFindAndAdd);
        }
    }
        /// <summary>
        /// This setter is private and is called only from the constructor.
        /// </summary>
        private System.Windows.Input.ICommand _btAddFound;
        public System.Windows.Input.ICommand BtAddFound
        { get => _btAddFound;
          private set { if (Equals(_btAddFound, value)) return;
             var befor =  _btAddFound;
            _btAddFound = value;
            OnPropertyChanged(nameof(BtAddFound), befor, _btAddFound);
        } }

        private Action<object> _btxCancelExecute;
        public Action<object>BtCancelExecute
        { get => _btxCancelExecute;
          set { if (Equals(_btxCancelExecute, value)) return;
             var befor =  _btxCancelExecute;
            _btxCancelExecute = value;
            OnPropertyChanged(nameof(BtCancelExecute), befor, _btxCancelExecute);
        } }

        private Action<object>_btSaveExecute;
        public Action<object>BtSaveExecute
        { get => _btSaveExecute;
          set { if (Equals(_btSaveExecute, value)) return;
             var befor =  _btSaveExecute;
            _btSaveExecute = value;
            OnPropertyChanged(nameof(BtSaveExecute), befor, _btSaveExecute);
        } }

        private Action<object>_btFindAndAddExecute;
        public Action<object>BtFindAndAddExecute
        { get => _btFindAndAddExecute;
          set { if (Equals(_btFindAndAddExecute, value)) return;
             var befor =  _btFindAndAddExecute;
            _btFindAndAddExecute = value;
            OnPropertyChanged(nameof(BtFindAndAddExecute), befor, _btFindAndAddExecute);
        } }

        
        /// <summary>
        /// The four Can flags start as false. Cancel and save also need their callback to be
        /// non-null before the command can run.
        /// </summary>
        private bool _canBtCancelExecute;
        public bool CanBtCancelExecute
        { get => _canBtCancelExecute;
          set { if (_canBtCancelExecute == value) return;
              var befor =  _canBtCancelExecute;
            _canBtCancelExecute = value;
            OnPropertyChanged(nameof(CanBtCancelExecute), befor, _canBtCancelExecute);
        } }
        private bool _canBtAddExecute;
        public bool CanBtAddExecute
        { get => _canBtAddExecute;
          set { if (_canBtAddExecute == value) return;
              var befor =  _canBtAddExecute;
            _canBtAddExecute = value;
            OnPropertyChanged(nameof(CanBtAddExecute), befor, _canBtAddExecute);
        } }
        private bool _canBtSaveExecute;
        public bool CanBtSaveExecute
        { get => _canBtSaveExecute;
          set { if (_canBtSaveExecute == value) return;
              var befor =  _canBtSaveExecute;
            _canBtSaveExecute = value;
            OnPropertyChanged(nameof(CanBtSaveExecute), befor, _canBtSaveExecute);
        } }
        private bool _canBtFindAndAddExecute;
        public bool CanBtFindAndAddExecute
        { get => _canBtFindAndAddExecute;
          set { if (_canBtFindAndAddExecute == value) return;
              var befor =  _canBtFindAndAddExecute;
            _canBtFindAndAddExecute = value;
            OnPropertyChanged(nameof(CanBtFindAndAddExecute), befor, _canBtFindAndAddExecute);
        } }

        /// <summary>
        /// Each command pairs an execute method with a can-execute method defined below in this
        /// class.
        /// </summary>
        public VmZarzadzaj()
        {
            BtCancel = new DalbeBex.MVVM.RelayCommand(PbtCancelExecute, PcanBtCancelExecute);
            BtSave = new DalbeBex.MVVM.RelayCommand(PbtSaveExecute, PcanBtSaveExecute);
            BtAdd = new DalbeBex.MVVM.RelayCommand(PbtAddExecute, PcanBtAddExecute);
            BtAddFound = new DalbeBex.MVVM.RelayCommand(PbtAddFoundExecute, PcanBtAddFoundExecute);
        }
        /// <summary>
        /// Clearing the search form first means that any binding on FindForm is updated before the
        /// host's cancel callback runs. This method also finishes PbtAddFoundExecute, so adding
        /// found forms closes the search form.
        /// </summary>
        private void PbtCancelExecute()
        {
            if (this.FindForm != null)
            {
                this.FindForm = null;
            }
            this.BtCancelExecute?.Invoke(this);
        }

               

        private void PbtAddExecute()
        {
            if (Proba == null)
            {
                return;
            }
            // The new skill copies the proba's CurrentModyfied, both as the value itself and as an
            // int in IsModified. It also gets the current find callback directly, because
            // OnPropertyChanged wires only the skills that are present when Proba or the callback
            // changes.
            PlanTerapiiUmiejetnosc t = new PlanTerapiiUmiejetnosc() { CurrentModyfied=Proba.CurrentModyfied, IsModified = (int)Proba.CurrentModyfied, CanEdit=true, FindAndAddExecute = BtFindAndAddExecute };
            Proba.Umiejetnosci.Add(t);
        }

        private void PbtSaveExecute()
        {
            this.BtSaveExecute?.Invoke(this);
        }

        private void PbtFindAndAddExecute()
        {            
            this.BtFindAndAddExecute?.Invoke(this);
        }

        private bool PcanBtCancelExecute()
        {
            return this.CanBtCancelExecute && this.BtCancelExecute != null;
        }

        /// <summary>
        /// Unlike cancel and save, this check needs only the flag, because PbtAddExecute calls
        /// nothing external.
        /// </summary>
        private bool PcanBtAddExecute()
        {
            return this.CanBtAddExecute;
        }


        private bool PcanBtSaveExecute()
        {
            return this.CanBtSaveExecute && this.BtSaveExecute != null;
        }

        private bool PcanBtFindAndAddExecute()
        {
            return CanBtFindAndAddExecute && BtFindAndAddExecute !=null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Moves every form marked IsUsed from its current parent skill into FindForm.Umiejetnosc.
        /// The loop runs from the end of the list, so selected forms at indexes 0, 1 and 2 are
        /// appended to the target in the order 2, 1, 0.
        /// </summary>
        private void PbtAddFoundExecute()
        {
            if (FindForm == null || FindForm.Umiejetnosc == null)
            {
                return;
            }
            for (int i=FindForm.Items.Count-1;i>=0; i--)
            {
                PlanTerapiiFormaCwiczenia f = FindForm.Items[i];
                if (f.IsUsed)
                {
                    // The form is taken out of its old parent's list before it is reset and added
                    // to the target, so it is never held by both skills.
                    f.Parent.FormyCwiczen.Remove(f);
                    f.CanEdit = true;
                    f.IsChanged = true;
                    // Clearing Id and IdIncResult, together with setting IsChanged and IsModified,
                    // marks the form as a new, edited entry under its new skill.
                    f.Id = null;
                    f.IdIncResult = 0;
                    f.IsModified = (int)Proba.CurrentModyfied;
                    // Resetting IsUsed means a moved form is not picked up again by this method or
                    // by PcanBtAddFoundExecute.
                    f.IsUsed = false;
                    FindForm.Umiejetnosc.FormyCwiczen.Add(f);
               }
            }
            PbtCancelExecute();
        }

        /// <summary>
        /// Returns true as soon as one item is marked used. It returns false when there is no
        /// search form or when the list is empty or has no marked item, so the command is enabled
        /// only when there is something to move.
        /// </summary>
        private bool PcanBtAddFoundExecute()
        {
            if(FindForm==null)
            {
                return false;
            }
            foreach (PlanTerapiiFormaCwiczenia f in FindForm.Items)
            {
                if(f.IsUsed)
                {
                    return true;
                }
            }
            return false;
        }
    }

}
