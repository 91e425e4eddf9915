using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Resources.Language;
using BridaZa.Stuff.Services;
using Prism.Mvvm;

namespace BridaZa.Authentication.Features.Employees.ViewModels
{
    /// <summary>
    /// The documents tab of an employee window: the blank documents printed for the employee. The
    /// tree of document kinds with its print actions is the Documents module's
    /// (PrimaryDocumentViewModel, the document factory's empty cards); this tab holds the window,
    /// the employee's window and id it hands to them.
    /// </summary>
    public class PrintEmptyDocumentViewModel : BindableBase, IBookmark, IControl
    {
        public IBridaZaWindow BridaZaWindow { get; }
        public IDockWindowWithInnerWindow DockWindow { get; }
        public int IdEmployee { get; }

        public string Title => LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PROFIL, "Documents.Title");
        public string Description => LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PROFIL, "Documents.Description");
        public bool BookmarkIsActive => IdEmployee >= 0;

        public PrintEmptyDocumentViewModel(IBridaZaWindow bridaZaWindow, IDockWindowWithInnerWindow dockWindow, int idEmployee)
        {
            BridaZaWindow = bridaZaWindow;
            DockWindow = dockWindow;
            IdEmployee = idEmployee;
        }
    }
}
