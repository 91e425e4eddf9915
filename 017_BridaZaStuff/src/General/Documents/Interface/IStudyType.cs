/*
 * Describes a selectable study type: its title, permission string, document type and group, and a
 * select command. It also offers ClearSelectStudyCommandExecuted and Refresh calls.
 */
using System.Windows.Input;

namespace BridaZa.Stuff.General.Documents.Interface
{
    public interface IStudyType
    {
        string Title { get; }
        string Permission { get; }
        ICommand SelectStudyCommand { get; }
        DocumentTypeGroup DocumentTypeGroup { get; }
        DocumentType DocumentType { get; }

        void ClearSelectStudyCommandExecuted();
        void Refresh();
    }
}
