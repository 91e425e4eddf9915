/*
 * Base for the per-row view models. It wraps one DataRow, gives typed column access through
 * GetProperty and SetProperty, and tracks added, edited, editing, read-only and
 * marked-for-deletion state plus a validation message. A grid drives it through IEditableObject:
 * BeginEdit hides errors, and EndEdit or CancelEdit re-run ValidateErrors, which asks the
 * subclass's GetErrorMessage. Any property change other than the bookkeeping ones sets IsEdited
 * through the OnPropertyChanged override.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;

namespace KDictionaries.ViewModels.EntityVM
{
    using static KDictionaries.Database.KDictionariesDataSet;
    using Prism.Mvvm;

    public abstract class EditableEntityVM<TEntity> : BindableBase, IEditableObject, IEditableEntity where TEntity : DataRow
    {
        private bool _isReadOnly;
        private bool _isAdded;
        /// <summary>
        /// Set to one by BeginEdit however often a grid calls it, since IEditableObject asks that
        /// repeated calls be ignored, and lowered by EndEdit or CancelEdit; IsEditing is true while it is above zero.
        /// </summary>
        private int _isEditing;
        private bool _isEdited;
        private bool _isCheckedAsDeleted;
        private string _errorMessage;

        public IEditableEntityCollection Parent { get; }
        public TEntity Entity { get; }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set => SetProperty(ref _isReadOnly, value);
        }

        public bool IsAdded
        {
            get => _isAdded;
            private set => SetProperty(ref _isAdded, value);
        }

        public bool IsEditing
        {
            get => _isEditing > 0;
        }

        public bool IsEdited
        {
            get => _isEdited;
            protected set => SetProperty(ref _isEdited, value);
        }

        public bool IsCheckedAsDeleted
        {
            get => _isCheckedAsDeleted;
            set
            {
                // Marking re-validates, and ValidateErrors clears the message for marked rows, so
                // they stop counting as errors. The change also marks the row edited.
                if (SetProperty(ref _isCheckedAsDeleted, value))
                {
                    ValidateErrors();
                }
            }
        }

        public bool HasError
        {
            get =>  _errorMessage is not null;
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            protected set
            {
                if (SetProperty(ref _errorMessage, value))
                {
                    RaisePropertyChanged(nameof(HasError));
                }
            }
        }

        protected EditableEntityVM(TEntity entity, IEditableEntityCollection parent)
        {
            this.Entity = entity;
            this.Parent = parent;
            // The fields are set directly so no events fire while the row is wrapped; a row still
            // in Added state counts as edited from the start.
            this._isAdded = entity.RowState == DataRowState.Added;
            this._isEdited = this._isAdded || entity.RowState == DataRowState.Modified;
            // Validation runs before any derived constructor body, so a wrapped row shows its
            // errors at once.
            ValidateErrors();
        }

        public virtual void BeginEdit()
        {
            this._isEditing = 1;
            this.RaisePropertyChanged(nameof(IsEditing));
            // Clearing the message hides any error while the row is being typed in; the closing
            // EndEdit or CancelEdit validates again.
            ErrorMessage = null;
        }

        public virtual void CancelEdit()
        {
            // Column values are not restored here; only the edit state ends and validation runs
            // again.
            this._isEditing--;
            this.RaisePropertyChanged(nameof(IsEditing));
            ValidateErrors();
        }

        public virtual void EndEdit()
        {
            this._isEditing--;
            this.RaisePropertyChanged(nameof(IsEditing));
            ValidateErrors();
        }

        public virtual void RejectChanges()
        {
            // Rows still in Added state are left as they are, since DataRow.RejectChanges would
            // detach such a row from its table.
            if (Entity.RowState == DataRowState.Added)
                return;
            this.Entity.RejectChanges();
            this._isCheckedAsDeleted = false;
            // The null name refreshes every bound property once the row values are restored. That
            // event passes through OnPropertyChanged and sets IsEdited, so IsEdited must be
            // cleared afterwards.
            RaisePropertyChanged(null);
            this.IsEdited = false;
            ValidateErrors();
        }

        internal void UpdateAddedEdited()
        {
            this.IsAdded = Entity.RowState == DataRowState.Added;
            this.IsEdited = IsAdded || Entity.RowState == DataRowState.Modified;
        }

        /// <summary>
        /// Deleted and detached rows give the type's default instead of reading the cell. A DBNull
        /// or differently typed cell also gives the default, so an empty age_from reads as 0 and an
        /// empty name as null.
        /// </summary>
        protected T GetProperty<T>(string columnName)
        {
            if (Entity.RowState == DataRowState.Detached || Entity.RowState == DataRowState.Deleted)
                return default;
            var v = Entity[columnName];
            if (v is T v2)
                return v2;
            return default;
        }

        protected void SetProperty<T>(string columnName, T newValue, [CallerMemberName] string propertyNameForRaise = null)
        {
            SetProperty(columnName, newValue, null, propertyNameForRaise);
        }

        /// <summary>
        /// Writes are dropped while IsReadOnly is set. A DBNull cell is always overwritten;
        /// otherwise the row and the event change only when the value differs. CallerMemberName
        /// supplies the raised name, e.g. "Name" for a write from the Name setter. onChanged runs
        /// last, so it sees the new value.
        /// </summary>
        protected void SetProperty<T>(string columnName, T newValue, Action onChanged, [CallerMemberName] string propertyNameForRaise = null)
        {
            if (_isReadOnly)
                return;
            var v = this.Entity[columnName];
            if (v is System.DBNull || !EqualityComparer<T>.Default.Equals((T)v, newValue))
            {
                this.Entity[columnName] = newValue;
                RaisePropertyChanged(propertyNameForRaise);
                onChanged?.Invoke();
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            // The excluded names are the bookkeeping properties, so changing them, or setting
            // ErrorMessage during validation, never marks the row as edited.
            if (args.PropertyName != nameof(IsEdited) && args.PropertyName != nameof(IsEditing)
                && args.PropertyName != nameof(IsReadOnly) && args.PropertyName != nameof(IsAdded)
                && args.PropertyName != nameof(HasError) && args.PropertyName != nameof(ErrorMessage))
            {
                IsEdited = true;
            }
        }

        public virtual string GetErrorMessage()
        {
            return null;
        }

        public void ValidateErrors()
        {
            // Rows in an open edit or marked for deletion report no error.
            if (this.IsEditing || this.IsCheckedAsDeleted)
            {
                ErrorMessage = null;
                return;
            }
            ErrorMessage = GetErrorMessage();
        }
    }
}
