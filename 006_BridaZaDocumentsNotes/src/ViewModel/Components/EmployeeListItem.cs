
/*
 * Pairs an employee id with a display name as a list entry compared by value on both fields.
 */
namespace BridaZa.Documents.Notes.ViewModel.Components
{
    /// <summary>
    /// Element listy pracowników.
    /// </summary>
    public class EmployeeListItem
    {
        public long IdEmployee { get; set; }

        public string Name { get; set; }

        public override bool Equals(object o)
        {
            EmployeeListItem item = o as EmployeeListItem;
            // Equal only when id and name both match; a null or non-EmployeeListItem argument
            // gives false.
            return item != null && IdEmployee == item.IdEmployee && Name == item.Name;
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares.
            return System.HashCode.Combine(IdEmployee, Name);
        }
    }
}
