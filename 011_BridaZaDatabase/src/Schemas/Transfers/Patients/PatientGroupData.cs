/*
 * Holds a patient's group assignment (date range, branch, room, notes and an access list) on top
 * of a document-style base transfer, and maps it to and from the PatientGroup entity. Both mapping
 * methods run the base class first and then handle the group's own fields, converting the branch
 * and room through their dictionary transfer objects. The class also exposes its validation errors
 * as one string and wraps itself in a finder element.
 */
using BridaZa.Database.Schemas.Entities;
using BridaZa.Database.Schemas.Entities.Interfaces;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Transfers.Contacts;
using BridaZa.Database.Schemas.Transfers.Dictionaries;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Stuff.Providers.Database;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace BridaZa.Database.Schemas.Transfers.Patients
{

    public class PatientGroupData : ValidationDocumentPrimaryTransferData<PatientGroup>, IEntityDocumentId, IEntityTeamAndGroupData
    {
        private DateTime? _dateFrom;
        public DateTime? DateFrom
        {
            get => _dateFrom;
            set => SetProperty(ref _dateFrom, value);
        }

        private DateTime? _dateTo;
        public DateTime? DateTo
        {
            get => _dateTo;
            set => SetProperty(ref _dateTo, value);
        }

        private DictionaryBranchData _name;
        public IDictionaryBranchAndTeam Name
        {
            get => _name;
            // The setter casts with as, so a value that is not a DictionaryBranchData is stored as
            // null.
            set => SetProperty(ref _name, value as DictionaryBranchData);
        }

        private DictionaryRoomData _room;
        public DictionaryRoomData Room
        {
            get => _room;
            set => SetProperty(ref _room, value);
        }

        private string _noteForLineUp;
        public string NoteForLineUp
        {
            get => _noteForLineUp;
            set => SetProperty(ref _noteForLineUp, value);
        }
        private string _noteForAccess;
        public string NoteForAccess
        {
            get => _noteForAccess;
            set => SetProperty(ref _noteForAccess, value);
        }

        private ObservableCollection<IObjectFinderElement> _access;
        public ObservableCollection<IObjectFinderElement> Access
        {
            get => _access;
            set => SetProperty(ref _access, value);
        }

        protected internal override void FillToTransfer(PatientGroup source, params object[] param)
        {
            base.FillToTransfer(source, param);
            // With a null source the scalar fields are left as they are.
            if (source is not null)
            {
                DateFrom = source.DateFrom;
                DateTo = source.DateTo;
                NoteForLineUp = source.NoteForLineUp;
                NoteForAccess = source.NoteForAccess;
            }
            // When the entity has no branch or room, Name and Room keep their previous values
            // rather than being cleared.
            if (source?.Branch is not null)
            {
                Name = new DictionaryBranchData();
                ((DictionaryBranchData)Name).FillToTransfer(source.Branch, param);
            }
            if (source?.Room is not null)
            {
                Room = new DictionaryRoomData();
                Room.FillToTransfer(source.Room, param);
            }
        }
        protected internal override PatientGroup ToEntity(PatientGroup entity, params object[] parameters)
        {
            base.ToEntity(entity, parameters);
            // Priority, Status and Wrote are inherited members, copied here after the base
            // mapping.
            entity.Priority = Priority;
            entity.Status = Status;
            entity.DateTo = DateTo;
            entity.DateFrom = DateFrom;
            entity.Wrote = Wrote;
            entity.NoteForLineUp = NoteForLineUp;
            entity.NoteForAccess = NoteForAccess;
            // A null Name or Room sets the matching entity reference to null; otherwise the
            // entity's existing object is passed as the conversion target.
            entity.Branch = ((DictionaryBranchData)Name)?.ToEntity(entity.Branch, parameters);
            entity.Room = Room?.ToEntity(entity.Room, parameters);
            return entity;
        }
        /// <summary>
        /// Joins all validator errors with ", ": errors "a" and "b" give "a, b", and no errors give
        /// an empty string.
        /// </summary>
        string IEntityTeamAndGroupData.GetAllError()
        {
            return String.Join(", ", Validator.GetAllErrors());
        }
        public IObjectFinderElement GetFinderElement()
        {
            return new ObjectFinderPatientGroup(this);
        }
    }
}
