/*
 * Builds the finder row for an employee from either the entity or its transfer copy, copying id
 * and status and joining first and last name into one display name.
 */
using BridaZa.Database.Schemas.Entities.Employees;
using BridaZa.Database.Schemas.Transfers.Employees;

namespace BridaZa.Database.Schemas.Transfers.GroupsAndTeams
{
    /// <summary>
    /// Finder row of an employee.
    /// </summary>
    public class ObjectFinderEmployee : ObjectFinderElement
    {
        public ObjectFinderEmployee() { }

        public ObjectFinderEmployee(Employee employee)
        {
            Id = employee.Id;
            // A null or empty name part adds nothing but leaves a space, which Trim removes.
            Name = $"{employee.FirstName} {employee.LastName}".Trim();
            Status = employee.Status;
        }

        public ObjectFinderEmployee(EmployeeData employee)
        {
            Id = employee.Id;
            Name = $"{employee.Firstname} {employee.Lastname}".Trim();
            Status = employee.Status;
        }
    }
}
