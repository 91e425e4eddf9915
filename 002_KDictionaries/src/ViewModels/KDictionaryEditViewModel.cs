/*
 * Generic view model for editing one dictionary table. It mirrors the model's DictTable rows as
 * Items, one wrapper per row built by the subclass's CreateEditableEntityVM, and rebuilds that
 * list whenever the model publishes ModelChangedEvent for this model instance. Its commands add a
 * row, roll one back or delete it; rows already saved are only flagged and are deleted in Save
 * just before the model writes them. HasChanges and HasErrors combine the model state with the
 * per-row flags.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace KDictionaries.ViewModels
{
    using EntityVM;
    using DalbeBex.MVVM;
    using DalbeBex.Resources.Lang.TextDict;
    using static KDictionaries.Database.KDictionariesDataSet;
    using KDictionaries.Models;
    using BridaZa.Stuff.Providers.Database;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;
    using System.Collections.Generic;
    using System.Data;

    public abstract class KDictionaryEditViewModel<TEntity>
        : BindableBase, IDictionaryEditViewModel, IEditableEntityCollection where TEntity : DataRow
    {
        private int _itemsCount;
        private bool _isReadOnly;
        private string _headerText;

        public int ItemsCount
        {
            get => _itemsCount;
            private set => SetProperty(ref _itemsCount, value);
        }

        public KDictionaryModel<TEntity> Model { get; }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set => SetProperty(ref _isReadOnly, value);
        }

        IDictionaryModel IDictionaryEditViewModel.Model => Model;

        public string HeaderText
        {
            get => _headerText;
        }

        public DelegateCommand<EditableEntityVM<TEntity>> RejectChangesItemCommand { get; }
        public DelegateCommand<EditableEntityVM<TEntity>> DeleteItemCommand { get; }
        public DelegateCommand<ViewCallbackObject> AddNewItemCommand { get; }

        public ObservableCollection<EditableEntityVM<TEntity>> Items { get; set; } = new();

        protected KDictionaryEditViewModel(KDictionaryModel<TEntity> model)
        {
            // The header text is looked up once; HeaderText has no setter and raises no change.
            _headerText = LanguageDict.GetText(GetHeaderTextResourceKey(model));
            this.Model = model;
            this.AddNewItemCommand = new DelegateCommand<ViewCallbackObject>(AddNewItemExecute);
            this.DeleteItemCommand = new DelegateCommand<EditableEntityVM<TEntity>>(DeleteItemExecute, CanDeleteItem);
            this.RejectChangesItemCommand = new DelegateCommand<EditableEntityVM<TEntity>>(RejectChangesItemExecute);
            // The commands must exist before this call, because UpdateItemsFromModel raises
            // DeleteItemCommand's CanExecuteChanged.
            this.UpdateItemsFromModel();
            // The filter limits the handler to events for this model instance. The handler runs on
            // the publishing thread, and false keeps only a weak reference to this subscriber.
            model.EventAggregator.GetEvent<ModelChangedEvent<TEntity>>().Subscribe(OnModelChanged, ThreadOption.PublisherThread, false, (m) => m == Model);
            this.Items.CollectionChanged += GridData_CollectionChanged;
        }

        protected KDictionaryEditViewModel(IEventAggregator eventAggregator, KDictionaryModel<TEntity> model) : this(model)
        {
        }

        /// <summary>
        /// The key follows the model's runtime type name, e.g. a TypeOfSpecialistModel gives
        /// "txt.KDictionary.Header.TypeOfSpecialistModel".
        /// </summary>
        public static string GetHeaderTextResourceKey(IDictionaryModel dictionaryModel)
        {
            return "txt.KDictionary.Header." + dictionaryModel.GetType().Name;
        }

        private void OnModelChanged(KDictionaryModel<TEntity> msg)
        {
            this.UpdateItemsFromModel();
        }

        private void GridData_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.ItemsCount = this.Items.Count;
        }

        /// <summary>
        /// Every wrapper is replaced, so flags held only on wrappers, such as IsCheckedAsDeleted,
        /// start again from the rows' RowState.
        /// </summary>
        private void UpdateItemsFromModel()
        {
            this.Items.Clear();
            foreach (TEntity row in this.Model.DictTable.Rows)
                this.Items.Add(CreateEditableEntityVM(row));
            DeleteItemCommand.RaiseCanExecuteChanged();
        }

        public IEnumerable<IEditableEntity> GetItems()
        {
            return this.Items;
        }

        protected abstract EditableEntityVM<TEntity> CreateEditableEntityVM(TEntity row = null);

        private void AddNewItemExecute(ViewCallbackObject callbackAfterAdd)
        {
            // Passing null makes the subclass add a new row to the table. The optional callback
            // then gets this view model and the new item.
            var entity = CreateEditableEntityVM(null);
            Items.Add(entity);
            callbackAfterAdd?.Invoke(this, entity);
        }

        private void RejectChangesItemExecute(EditableEntityVM<TEntity> item)
        {
            item.RejectChanges();
        }

        protected virtual void DeleteItemExecute(EditableEntityVM<TEntity> item)
        {
            // A row that was never saved is removed from Items and deleted, and DataRow.Delete on
            // an Added row detaches it. A saved row is only flagged, which RejectChanges on the
            // item clears again.
            if (item.Entity.RowState == DataRowState.Added)
            {
                this.Items.Remove(item);
                item.Entity.Delete();
            }
            else
            {
                item.IsCheckedAsDeleted = true;
            }
        }

        protected virtual bool CanDeleteItem(EditableEntityVM<TEntity> item)
        {
            return true;
        }

        public void Reload(IConnectionParameters conn)
        {
            this.Model.Load(conn);
        }

        public void Save(IConnectionParameters conn)
        {
            // Flagged rows are deleted only now, so the model's save sees them as Deleted.
            // Afterwards Items is rebuilt to match the saved table.
            foreach (var item in this.Items)
            {
                if (item.IsCheckedAsDeleted)
                    item.Entity.Delete();
            }
            this.Model.Save(conn);
            this.UpdateItemsFromModel();
        }

        /// <summary>
        /// Flagged rows are not yet deleted in the table, so they are checked apart from
        /// Model.HasChanges.
        /// </summary>
        public bool HasChanges()
        {
            if (this.Model.HasChanges())
                return true;

            foreach (var item in this.Items)
            {
                if (item.IsCheckedAsDeleted)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Rows marked for deletion or in an open edit carry no error message, so they never make
        /// this true.
        /// </summary>
        public bool HasErrors()
        {
            foreach (var item in this.Items)
            {
                if (item.HasError)
                    return true;
            }
            return false;
        }
    }
}
