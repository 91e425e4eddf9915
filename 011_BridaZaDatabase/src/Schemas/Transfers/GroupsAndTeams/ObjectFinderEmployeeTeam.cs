/*
 * Builds the finder row for an employee team from the entity or its transfer copy, copying id,
 * document number, status and dates; the name comes from the team's dictionary entry.
 */
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Transfers.Patients;

namespace BridaZa.Database.Schemas.Transfers.GroupsAndTeams
{
    /// <summary>
    /// Finder row of an employee team, named after its team dictionary entry.
    /// </summary>
    public class ObjectFinderEmployeeTeam : ObjectFinderElement
    {
        public ObjectFinderEmployeeTeam() { }

        public ObjectFinderEmployeeTeam(EmployeeTeam team)
        {
            Id = team.Id;
            DocumentId = team.DocumentId;
            // Null when no dictionary entry is attached, so the row stays unnamed instead of
            // failing.
            Name = team.DictionaryEmployeeTeam?.Name;
            Status = team.Status;
            DateFrom = team.DateFrom;
            DateTo = team.DateTo;
        }

        public ObjectFinderEmployeeTeam(EmployeeTeamData team)
        {
            Id = team.Id;
            DocumentId = team.DocumentId;
            // In the transfer copy the dictionary entry sits in Name, so its own Name is read.
            Name = team.Name?.Name;
            Status = team.Status;
            DateFrom = team.DateFrom;
            DateTo = team.DateTo;
        }
    }
}
