/*
 * Bookmark view model for an employee's history tab. Its title and description are looked up on
 * each read from the controller window's language dictionary, under the staff-history prefix. The
 * bookmark always reports itself active.
 */
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Authentication.Resources.Language;
using Prism.Mvvm;

namespace BridaZa.Authentication.Features.Employees.ViewModels
{
    internal class EmployeeHistoryModelView : BindableBase, IBookmark
    {
        IEmployeeController _controller;


        public string Title { get => _controller.BridaZaWindow.LanguageDictionary.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_HISTORY, "Title"); }
        public string Description { get => _controller.BridaZaWindow.LanguageDictionary.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_HISTORY, "Description"); }

        public bool BookmarkIsActive { get => true; }

        public EmployeeHistoryModelView(IEmployeeController controller)
        {
            this._controller = controller;
        }
    }
}
