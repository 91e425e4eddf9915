/*
 * Maps a room dictionary entry with Name and Status. ToEntity first looks for an already loaded
 * room with the same Id among its parameters and returns it untouched. Otherwise it takes the
 * entity from the base ToEntity and writes Id, Name and Status into it.
 */
using System.Collections.Generic;
using System.Linq;
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Database.Schemas.Entities.Interfaces;

namespace BridaZa.Database.Schemas.Transfers.Dictionaries
{
    /// <summary>
    /// Dictionary: Room transfer
    /// </summary>
    public class DictionaryRoomData : ValidationTransferData<DictionaryRoom>, IDictionaryDefaultData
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
        protected internal override DictionaryRoom ToEntity(DictionaryRoom entity, params object[] parameters)
        {
            if (Id >= default(int))
            {
                // Only the first parameter that is an IEnumerable<DictionaryRoom> is searched; if
                // none is passed, ?. gives null and control falls through. Example: Id 5 with a
                // list holding room 5 returns that room, and this transfer's Name and Status are
                // not applied.
                DictionaryRoom item = (parameters.FirstOrDefault(x => x is IEnumerable<DictionaryRoom>) as IEnumerable<DictionaryRoom>)?.
                    ToList().FirstOrDefault(x => x.Id == Id);
                if (item != null)
                {
                    entity = item;
                    return entity;
                }
            }
            // Reached when Id is negative or no matching room was found; the base call supplies
            // the entity to fill.
            entity = base.ToEntity(entity, parameters);
            if (Id >= default(int))
                entity.Id = Id;
            entity.Name = Name;
            entity.Status = Status;
            return entity;
        }

        /// <inheritdoc />
        protected internal override void FillToTransfer(DictionaryRoom source, params object[] param)
        {
            // Copies values through the setters, in the reverse direction of ToEntity.
            Id = source.Id;
            Name = source.Name;
            Status = source.Status;
        }
    }
}
