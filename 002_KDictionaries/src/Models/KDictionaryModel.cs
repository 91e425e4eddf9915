/*
 * Base class for the dictionary models: each subclass exposes one DataTable, loads and saves it
 * over a supplied connection, and announces reloads through a Prism event typed by its row class.
 */
using BridaZa.Stuff.Providers.Database;
using System.Data;
using DalbeBex;
using KDictionaries.Models.Initialization;
using Prism.Events;

namespace KDictionaries.Models
{
    public class ModelChangedEvent<TEntity> : PubSubEvent<KDictionaryModel<TEntity>>
    {
    }

    public abstract class KDictionaryModel<TEntity> : IDictionaryModel
    {
        protected readonly IEventAggregator _eventAggregator;
        public abstract DataTable DictTable { get; }

        public IEventAggregator EventAggregator { get => _eventAggregator; }

        protected KDictionaryModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// GetChanges returns null when no row is added, modified or deleted, so any pending edit,
        /// including a fresh AddNewDirtyRow, makes this true.
        /// </summary>
        public bool HasChanges()
        {
            return DictTable.GetChanges() != null;
        }

        public abstract void Load(IConnectionParameters conn);
        public abstract void Save(IConnectionParameters conn);
        public abstract TEntity AddNewDirtyRow();
        public void PublishModelChanged()
        {
            _eventAggregator.GetEvent<ModelChangedEvent<TEntity>>().Publish(this);
        }
        public abstract void AddInitialValues(InitialDataGroupsPackage initialData);
    }
}
