/*
 * Copies an age-group dictionary record between its entity and a bindable transfer object. Every
 * setter goes through SetProperty. CreateData builds a new transfer from an entity, FillToTransfer
 * fills an existing transfer, and ToEntity writes the values back. Status has no backing field and
 * is never copied in either direction.
 */
using BridaZa.Database.Schemas.Entities.Dictionaries;
using BridaZa.Database.Schemas.Entities.Interfaces;

namespace BridaZa.Database.Schemas.Transfers.Dictionaries
{
    public class DictionaryAgeGroupData : ValidationTransferData<DictionaryAgeGroup>, IDictionaryAgeGroupData
    {
        private string name;
        private long ageFrom;
        private long ageTo;

        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        public long AgeFrom
        {
            get { return ageFrom; }
            set { SetProperty(ref ageFrom, value); }
        }

        public long AgeTo
        {
            get { return ageTo; }
            set { SetProperty(ref ageTo, value); }
        }

        /// <summary>
        /// Status always reads 0 and has no setter, so nothing can change it.
        /// </summary>
        public int Status
        { get { return 0; } }

        public static DictionaryAgeGroupData CreateData(DictionaryAgeGroup data)
        {
            // A null entity yields null rather than an empty transfer object.
            if (data == null)
                return null;

            return new DictionaryAgeGroupData()
            {
                AgeFrom = data.AgeFrom,
                AgeTo = data.AgeTo,
                Name = data.Name,
                Id = data.Id
            };
        }

        protected internal override DictionaryAgeGroup ToEntity(DictionaryAgeGroup ageGroup, params object[] parameters)
        {
            // A null target makes ToEntity create a new entity, so callers may pass null here.
            if (ageGroup == null)
                ageGroup = new DictionaryAgeGroup();

            // A negative Id leaves the entity's own Id untouched; with Id 7 the entity gets 7, and
            // with Id -1 it keeps whatever it had.
            if (Id >= 0)
            {
                ageGroup.Id = Id;
            }
            ageGroup.AgeFrom = AgeFrom;
            ageGroup.AgeTo = AgeTo;
            ageGroup.Name = Name;

            return ageGroup;
        }

        protected internal override void FillToTransfer(DictionaryAgeGroup source, params object[] param)
        {
            Id = source.Id;
            AgeFrom = source.AgeFrom;
            AgeTo = source.AgeTo;
            Name = source.Name;
        }
    }
}
