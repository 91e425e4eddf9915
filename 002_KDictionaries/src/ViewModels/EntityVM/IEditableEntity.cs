/*
 * Exposes an entity's edit-state flags. Callers can set only IsCheckedAsDeleted; the other flags
 * are read-only.
 */
namespace KDictionaries.ViewModels.EntityVM
{
    public interface IEditableEntity
    {
        bool IsReadOnly { get; }
        bool IsAdded { get; }
        bool IsEditing { get; }
        bool IsEdited { get; }
        bool IsCheckedAsDeleted { get; set; }
        bool HasError { get; }
    }
}
