/*
 * Declares a read-only flag for a whole collection, which callers can read and set.
 */
namespace KDictionaries.ViewModels.EntityVM
{
    public interface IEditableEntityCollection
    {
        bool IsReadOnly { get; set; }
    }
}
