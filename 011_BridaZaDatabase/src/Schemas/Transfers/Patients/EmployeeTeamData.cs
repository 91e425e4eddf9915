/*
 * Maps an employee team between the EmployeeTeam entity and a bindable transfer object.
 * FillToTransfer copies the dates, note, team name, room and access entries from the entity, and
 * ToEntity writes the editable values back. Every property setter goes through SetProperty. Access
 * is rebuilt from the entity on each fill, but ToEntity does not write it back. GetFinderElement
 * wraps this object for finder lists.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BridaZa.Database.Schemas.Entities;
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Entities.Interfaces;
using BridaZa.Database.Schemas.Entities.Patients;
using BridaZa.Database.Schemas.Transfers.Dictionaries;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;

namespace BridaZa.Database.Schemas.Transfers.Patients;

public class EmployeeTeamData : ValidationDocumentPrimaryTransferData<EmployeeTeam>, IEntityTeamAndGroupData
{
    private DateTime? _dateFrom;
    private DateTime? _dateTo;
    private DictionaryEmployeeTeamData _name;
    private DictionaryRoomData _room;
    private string _noteForAccess;
    private ObservableCollection<IObjectFinderElement> _access;


    public EmployeeTeamData()
    {
    }

    public DateTime? DateFrom
    {
        get => _dateFrom;
        set => SetProperty(ref _dateFrom, value);
    }

    public virtual DateTime? DateTo
    {
        get => _dateTo;
        set => SetProperty(ref _dateTo, value);
    }


    public virtual IDictionaryBranchAndTeam Name
    {
        get => _name;
        // The value is cast with "as", so any name that is not a DictionaryEmployeeTeamData is
        // stored as null.
        set => SetProperty(ref _name, value as DictionaryEmployeeTeamData);
    }

    public virtual DictionaryRoomData Room
    {
        get => _room;
        set => SetProperty(ref _room, value);
    }

    public virtual string NoteForAccess
    {
        get => _noteForAccess;
        set => SetProperty(ref _noteForAccess, value);
    }

    public virtual ObservableCollection<IObjectFinderElement> Access
    {
        get => _access;
        set => SetProperty(ref _access, value);
    }

    protected internal override void FillToTransfer(EmployeeTeam source, params object[] param)
    {
        base.FillToTransfer(source, param);
        DateFrom = source.DateFrom;
        DateTo = source.DateTo;
        NoteForAccess = source.NoteForAccess;
        // Name and Room are replaced only when the entity has them. If the entity's reference is
        // null, the value from an earlier fill stays in place.
        if (source.DictionaryEmployeeTeam != null)
        {
            Name = new DictionaryEmployeeTeamData();
            ((DictionaryEmployeeTeamData)Name).FillToTransfer(source.DictionaryEmployeeTeam, param);
        }

        if (source.Room != null)
        {
            Room = new DictionaryRoomData();
            Room.FillToTransfer(source.Room, param);
        }

        // A fresh collection is built on every fill, with patient groups added before patients. A
        // null list on the entity adds nothing.
        Access = new ObservableCollection<IObjectFinderElement>();
        if (source.PatientGroups != null)
            foreach (PatientGroup gr in source.PatientGroups)
                Access.Add(new ObjectFinderPatientGroup(gr));
        if (source.Patients != null)
            foreach (Patient p in source.Patients)
                Access.Add(new ObjectFinderPatient(p));
    }

    protected internal override EmployeeTeam ToEntity(EmployeeTeam entity, params object[] parameters)
    {
        base.ToEntity(entity, parameters);
        entity.Priority = Priority;
        entity.Status = Status;
        entity.DateTo = DateTo;
        entity.DateFrom = DateFrom;
        entity.Wrote = Wrote;
        entity.NoteForAccess = NoteForAccess;
        // The entity's existing dictionary and room are passed in so they can be updated. If Name
        // or Room is null here, the entity's reference becomes null.
        entity.DictionaryEmployeeTeam = (Name as DictionaryEmployeeTeamData)?.ToEntity(entity.DictionaryEmployeeTeam, parameters);
        entity.Room = Room?.ToEntity(entity.Room, parameters);
        return entity;
    }

    string IEntityTeamAndGroupData.GetAllError()
    {
        // Validator messages are joined with a comma and space, giving an empty string when there
        // are none.
        return string.Join(", ", Validator.GetAllErrors());
    }

    public IObjectFinderElement GetFinderElement()
    {
        return new ObjectFinderEmployeeTeam(this);
    }
}
