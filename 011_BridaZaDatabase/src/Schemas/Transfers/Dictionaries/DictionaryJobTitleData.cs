/*
 * Copies a job-title dictionary record (Id, Name, Kind, Status) between its entity and a bindable
 * transfer object. CreateData builds a transfer straight from an entity, ToEntity writes the
 * values onto a given entity, and FillToTransfer leaves the copying to the base class.
 */
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Database.Schemas.Entities.Interfaces;

namespace BridaZa.Database.Schemas.Transfers.Dictionaries
{
    public class DictionaryJobTitleData : ValidationTransferData<DictionaryJobTitle> , IDictionaryProfessionData
    {
        private string name;
        private int kind;
        private int status;

        public virtual int Kind { get => kind; set => SetProperty(ref kind, value); }
        public virtual string Name { get => name; set => SetProperty(ref name, value); }
        public virtual int Status { get => status; set => SetProperty(ref status, value); }

        /// <summary>
        /// Builds a new transfer by copying Id, Kind, Name and Status straight from the entity.
        /// </summary>
        public static DictionaryJobTitleData CreateData(DictionaryJobTitle djt)
        {
            return new DictionaryJobTitleData()
            {
                Id = djt.Id,
                Kind = djt.Kind,
                Name = djt.Name,
                Status = djt.Status
            };
        }

        protected internal override DictionaryJobTitle ToEntity(DictionaryJobTitle dictionaryJobTitle, params object[] parameters)
        {
            // A negative Id keeps the entity's own Id; the other three fields are always
            // overwritten.
            if (Id >= 0)
            {
                dictionaryJobTitle.Id = Id;
            }
            dictionaryJobTitle.Name = Name;
            dictionaryJobTitle.Kind = Kind;
            dictionaryJobTitle.Status = Status;

            return dictionaryJobTitle;
        }

        protected internal override void FillToTransfer(DictionaryJobTitle source, params object[] param)
        {
                // Adds no copying of its own; all filling is done by the base implementation.
                base.FillToTransfer(source, param);
        }
    }
}
