/*
 * Builds a finder row from a job title by copying its id, name and status; the parameterless
 * constructor leaves those fields at their defaults.
 */
using BridaZa.Database.Schemas.Entities.Dictionaries;

namespace BridaZa.Database.Schemas.Transfers.GroupsAndTeams
{
    /// <summary>
    /// Finder row of a specialist job title.
    /// </summary>
    public class ObjectFinderSpecialist : ObjectFinderElement
    {
        public ObjectFinderSpecialist() { }

        public ObjectFinderSpecialist(DictionaryJobTitle jobTitle)
        {
            Id = jobTitle.Id;
            Name = jobTitle.Name;
            Status = jobTitle.Status;
        }
    }
}
