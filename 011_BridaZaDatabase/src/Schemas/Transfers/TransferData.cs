using BridaZa.Database.Schemas.Entities;
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace BridaZa.Database.Schemas.Transfers
{
    /// <summary>
    /// Screen-side copy of an entity: FillToTransfer loads it from the entity, ToEntity writes it
    /// back. It keeps the change and delete flags that decide what ToEntities does with each copy.
    /// </summary>
    public abstract class TransferData<T> : BindableBase, ITransferData, IEntityId
        where T : class, IEntityId
    {
        /// <summary>
        /// A new copy has no entity yet and starts at -1; ToEntity writes only ids of zero or more.
        /// </summary>
        private int id = -1;
        private bool isStatusChanged;
        private bool isStatusDeleted;

        public virtual int Id { get => id; set => SetProperty(ref id, value); }

        /// <summary>
        /// Set by any property change after the last ClearAllFlag.
        /// </summary>
        [JsonProperty]
        public bool IsStatusChanged { get => isStatusChanged; private set => isStatusChanged = value; }

        [JsonProperty]
        public bool IsStatusDeleted { get => isStatusDeleted; private set => isStatusDeleted = value; }

        /// <summary>
        /// A copy whose entity has no id yet.
        /// </summary>
        [JsonIgnore]
        public bool IsStatusNew => Id < 0;

        public void Delete()
        {
            IsStatusDeleted = true;
            RaisePropertyChanged(nameof(IsStatusDeleted));
        }

        public void SetIsChanged()
        {
            IsStatusChanged = true;
        }

        public void ClearAllFlag()
        {
            IsStatusChanged = false;
            IsStatusDeleted = false;
        }

        void ITransferData.Initialize()
        {
            ClearAllFlag();
            RefreshCollectionChanged();
        }

        /// <summary>
        /// The copy is marked changed before the change is told, so a listener (a save button) reads it changed.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (args.PropertyName != nameof(IsStatusDeleted) && args.PropertyName != nameof(IsStatusChanged) && args.PropertyName != "HasErrors")
                IsStatusChanged = true;
            base.OnPropertyChanged(args);
        }

        /// <summary>
        /// Hooks every collection property again, so adding or removing an item marks this copy as
        /// changed.
        /// </summary>
        protected internal virtual void RefreshCollectionChanged()
        {
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length == 0 && typeof(INotifyCollectionChanged).IsAssignableFrom(property.PropertyType)
                    && property.GetValue(this) is INotifyCollectionChanged collection)
                {
                    collection.CollectionChanged -= CollectionDataChanged;
                    collection.CollectionChanged += CollectionDataChanged;
                }
            }
        }

        private void CollectionDataChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetIsChanged();
        }

        /// <summary>
        /// Returns the entity given, or a new one when none is given; the copy's own fields are
        /// written by the override.
        /// </summary>
        protected internal virtual T ToEntity(T entity, params object[] parameters)
        {
            return entity ?? (T)Activator.CreateInstance(typeof(T), true);
        }

        /// <summary>
        /// Loads this copy from the entity. The base copies every public property that both
        /// have under the same name and type; copies of kinds with links override it.
        /// </summary>
        protected internal virtual void FillToTransfer(T source, params object[] param)
        {
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                PropertyInfo sourceProperty = typeof(T).GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance);
                if (sourceProperty != null && property.CanWrite && property.GetSetMethod() != null && sourceProperty.CanRead
                    && property.GetIndexParameters().Length == 0 && property.PropertyType.IsAssignableFrom(sourceProperty.PropertyType))
                    property.SetValue(this, sourceProperty.GetValue(source));
            }
        }

        /// <summary>
        /// A new copy filled from the entity with its flags cleared, or null for no entity.
        /// </summary>
        public static DATA CreateData<DATA, ENTITY>(ENTITY entity, params object[] param)
            where DATA : TransferData<ENTITY>, new()
            where ENTITY : class, IEntityId
        {
            if (entity == null) return null;
            DATA data = new DATA();
            data.FillToTransfer(entity, param);
            data.ClearAllFlag();
            data.RefreshCollectionChanged();
            return data;
        }

        /// <summary>
        /// Writes a list of copies onto a set of entities: a deleted copy takes its entity out, a
        /// copy with an id updates its entity, any other copy adds a new one. Null copies leave the
        /// set as it is.
        /// </summary>
        protected static ISet<ENTITY> ToEntities<DATA, ENTITY>(ISet<ENTITY> entities, IEnumerable<DATA> datas, params object[] parameters)
            where DATA : TransferData<ENTITY>
            where ENTITY : class, IEntityId
        {
            if (datas == null) return entities;
            entities ??= new HashSet<ENTITY>();
            foreach (DATA data in datas.ToList())
            {
                ENTITY entity = data.Id > 0 ? entities.FirstOrDefault(x => x.Id == data.Id) : null;
                if (data.IsStatusDeleted)
                {
                    if (entity != null) entities.Remove(entity);
                    continue;
                }
                if (entity == null)
                    entities.Add(data.ToEntity((ENTITY)Activator.CreateInstance(typeof(ENTITY), true), parameters));
                else
                    data.ToEntity(entity, parameters);
            }
            return entities;
        }
    }
}
