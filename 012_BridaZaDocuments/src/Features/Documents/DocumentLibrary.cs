using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using BridaZa.Documents.Enums;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;

namespace BridaZa.Documents.Features.Documents
{
    /// <summary>
    /// Opens document windows: checks the user's right for the way the document is opened (new,
    /// edit, preview), brings forward a window already open on the same document, or builds the
    /// controller and shows it in a new dock window (which initialises it).
    /// </summary>
    public static class DocumentLibrary
    {
        public static IDockWindowController OpenDocument(DockWindowDocumentLibrary library, IBridaZaWindow window, int openMode)
            => OpenDocument(library, window, (OpenModeEnum)openMode);

        public static IDockWindowController OpenDocument(DockWindowDocumentLibrary library, IBridaZaWindow window, OpenModeEnum openMode = OpenModeEnum.Edit)
        {
            if (window == null)
                return null;
            int id = library.Element.Id;

            string refusal = window.UserPrincipal?.AllowedToWithMessage(RequiredFunctionality(library, id, openMode));
            if (!string.IsNullOrEmpty(refusal))
            {
                MessageBox.Show(refusal, library.ControllerType.Name, MessageBoxButton.OK, MessageBoxImage.Warning);
                return null;
            }

            // A stored document has one window; opening it again brings that window forward.
            if (id >= 0 && window.DockWindowManager.DockWindowList.FirstOrDefault(x => x.Name == library.WindowName) is DockWindow open)
            {
                window.DockWindowManager.ShowAndActivateDockWindow(open);
                return open.Content as IDockWindowController;
            }

            var controller = (IDockWindowController)Activator.CreateInstance(library.ControllerType, window, openMode, id);
            var dockWindow = new DockWindow
            {
                Name = library.WindowName,
                IconName = library.IconName,
                Content = (IDockWindowContent)controller
            };
            // A new document's window takes the id it is saved under in its name, by which it is found above.
            if (id < 0 && controller is IDockWindowControllerWithListOfDocument saved && controller is INotifyPropertyChanged changes)
                changes.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(saved.IdData) && saved.IdData >= 0)
                        dockWindow.Name = library.GetWindowName(saved.IdData);
                };
            window.DockWindowManager.AddDockWindow(dockWindow);
            window.DockWindowManager.ShowAndActivateDockWindow(dockWindow);
            return controller;
        }

        /// <summary>
        /// A new document (negative id) needs the add right, a preview the viewing right, anything
        /// else the edit right.
        /// </summary>
        public static Functionalities RequiredFunctionality(DockWindowDocumentLibrary library, int id, OpenModeEnum openMode)
        {
            if (id < 0)
                return library.AddFunctionality;
            if (openMode == OpenModeEnum.Preview || openMode == OpenModeEnum.PreViewMode || openMode == OpenModeEnum.ReadOnly)
                return library.PreviewFunctionality;
            return library.EditFunctionality;
        }
    }
}
