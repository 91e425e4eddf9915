/*
 * Copies an employee-team dictionary record between its entity and a bindable transfer object.
 * ToEntity first looks for a team with the same Id in an IEnumerable<DictionaryEmployeeTeam>
 * passed among its parameters, and returns that team in place of the target. FillToTransfer copies
 * every field, including Id.
 */
using BridaZa.Database.Schemas.Entities.Dictionaries;
using System.Collections.Generic;
using System.Linq;
using BridaZa.Database.Schemas.Entities.Interfaces;

namespace BridaZa.Database.Schemas.Transfers.Dictionaries
{
    public class DictionaryEmployeeTeamData : ValidationTransferData<DictionaryEmployeeTeam>, IDictionaryDefaultData, IDictionaryBranchAndTeam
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

        public DictionaryEmployeeTeamData() { }

        protected internal override DictionaryEmployeeTeam ToEntity(DictionaryEmployeeTeam entity, params object[] parameters)
        {
            // The lookup runs whether or not an entity is given and whatever the sign of Id. Id -1
            // matches only a team whose Id is also -1. The first parameter that is a team sequence
            // is used.
            DictionaryEmployeeTeam sourceTeam = null;
            var teams = parameters?.FirstOrDefault(x => x is IEnumerable<DictionaryEmployeeTeam>) as IEnumerable<DictionaryEmployeeTeam>;
            if (teams != null)
            {
                var team = teams?.FirstOrDefault(x => x.Id == Id);
                if (team != null)
                {
                    sourceTeam = team;
                }
            }
            // A found team is returned without the transfer's Name, Status, Description or
            // ShortName being written onto it.
            if (sourceTeam != null)
            {
                entity = sourceTeam;
                return entity;
            }

            // Without a match, the fields are written onto the entity that was passed in; none is
            // created here. A negative Id keeps the entity's own Id.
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

        protected internal override void FillToTransfer(DictionaryEmployeeTeam source, params object[] param)
        {
            Id = source.Id;
            Name = source.Name;
            Status = source.Status;
            Description = source.Description;
            ShortName = source.ShortName;
        }
    }
}
