/*
 * Copies Id, Name and Status between a specialist-group dictionary entity and this transfer.
 * Unlike the room transfer, ToEntity neither creates an entity nor searches its parameters.
 */
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Database.Schemas.Entities.Interfaces;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Database.Schemas.Transfers.Dictionaries
{
    /// <summary>
    /// Dictionary: Specialist transfer
    /// </summary>
    public class DictionarySpecialistData : ValidationTransferData<DictionarySpecialistGroup>, IDictionaryDefaultData, IDatabaseRepository
    {
        #region Backups
        private string name;
        private int status;
        #endregion

        #region Properties
        /// <inheritdoc cref="IDictionaryDefaultData.Name" />
        public virtual string Name { get => name; set => this.SetProperty(ref name, value); }

        /// <inheritdoc />
        public virtual int Status { get => status; set => this.SetProperty(ref status, value); }
        #endregion

        /// <inheritdoc />
        protected internal override DictionarySpecialistGroup ToEntity(DictionarySpecialistGroup entity, params object[] parameters)
        {
            // The entity argument must be non-null, because it is written to directly. A negative
            // Id keeps the entity's own Id, while 0 or above overwrites it.
            if (Id >= default(int))
                entity.Id = Id;
            entity.Name = Name;
            entity.Status = Status; 
            return entity;
        }

        /// <inheritdoc />
        protected internal override void FillToTransfer(DictionarySpecialistGroup source, params object[] param)
        {
            // Copies values through the setters, mirroring ToEntity.
            Id = source.Id;
            Name = source.Name;
            Status = source.Status;
        }
    }
}
