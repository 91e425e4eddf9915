/*
 * Copies a branch dictionary record between its entity and a bindable transfer object.
 * FillToTransfer copies every field, including Id. ToEntity can instead pick an existing branch
 * from an IEnumerable<DictionaryBranch> passed among its parameters, matched on Id. Name, Status,
 * Description and ShortName are copied only when no such match replaces the target.
 */
using BridaZa.Database.Schemas.Entities.Dictionaries;
using System.Collections.Generic;
using System.Linq;
using BridaZa.Database.Schemas.Entities.Interfaces;

namespace BridaZa.Database.Schemas.Transfers.Dictionaries
{
    public class DictionaryBranchData : ValidationTransferData<DictionaryBranch>, IDictionaryDefaultData, IDictionaryBranchAndTeam
    {
        private string name;
        private int status;
        private string description;
        private string _shortName;

        public virtual string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        public virtual int Status
        {
            get { return status; }
            set { SetProperty(ref status, value); }
        }

        public virtual string Description
        {
            get { return description; }
            set { SetProperty(ref description, value); }
        }

        public virtual string ShortName
        {
            get { return _shortName; }
            set { SetProperty(ref _shortName, value); }
        }

        public DictionaryBranchData() { }

        protected internal override DictionaryBranch ToEntity(DictionaryBranch entity, params object[] parameters)
        {
            if (entity != null && Id >= 0)
            {
                // With a given entity and a non-negative Id, the first parameter that is a
                // sequence of branches is searched for the same Id. A match is returned as it is,
                // so the transfer's field values are not written onto it.
                var parameter = parameters?.FirstOrDefault(x => x is IEnumerable<DictionaryBranch>);
                var branches = parameter as IEnumerable<DictionaryBranch>;
                var branch = branches?.ToList().FirstOrDefault(x => x.Id == Id);
                if (branch != null)
                {
                    entity = branch;
                    return entity;
                }
            }

            // With no entity given, the target is taken from the same parameter sequence by Id,
            // and the fields below are written onto that found branch. No new branch is created
            // here.
            if (entity == null)
            {
                var parameter = parameters?.FirstOrDefault(x => x is IEnumerable<DictionaryBranch>);
                var branches = parameter as IEnumerable<DictionaryBranch>;
                entity = branches?.ToList()?.FirstOrDefault(x => x.Id == Id);
            }

            // A negative Id keeps the target's existing Id; for example, Id -1 leaves a found
            // branch with Id 4 at 4.
            if (Id >= 0)
            {
                entity.Id = Id;
            }
            entity.Name = Name;
            entity.Status = Status;
            entity.Description = Description;
            entity.ShortName = ShortName;

            return entity;
        }

        protected internal override void FillToTransfer(DictionaryBranch source, params object[] param)
        {
            Id = source.Id;
            Name = source.Name;
            Status = source.Status;
            Description = source.Description;
            ShortName = source.ShortName;
        }
    }
}
