using System;
using System.Linq;
using System.Windows;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Documents.Enums;
using BridaZa.Stuff.Services;

namespace BridaZa.Documents.Features.Documents
{
    /// <summary>
    /// Opens an element (patient, group, employee, team, note) in a dock window of the main window.
    /// </summary>
    public static class DocumentLibrary
    {
        /// <summary>
        /// A stored element already open in a window is brought forward instead. A new element
        /// (id below zero) needs the add right, a preview the look right, anything else the edit
        /// right; without it the user is told why and nothing opens. The controller is built as
        /// (window, open mode, id).
        /// </summary>
        public static IDockWindowController OpenDocument(DockWindowDocumentLibrary library, IBridaZaWindow window, OpenModeEnum openMode = OpenModeEnum.AddMode)
        {
            var id = library.Element.Id;
            var name = id >= 0 ? $"{library.ControllerType.Name}_{id}" : null;
            var open = name == null ? null : window.DockWindowManager.DockWindowList.FirstOrDefault(x => x.Name == name);
            if (open != null)
            {
                window.DockWindowManager.ShowAndActivateDockWindow(open);
                return open.Content as IDockWindowController;
            }

            var right = id < 0 ? library.AddFunctionality
                : openMode == OpenModeEnum.Preview || openMode == OpenModeEnum.PreViewMode || openMode == OpenModeEnum.ReadOnly ? library.LookFunctionality
                : library.EditFunctionality;
            var refusal = window.UserPrincipal.AllowedToWithMessage(right);
            if (refusal != null)
            {
                window.ShowMessageBox(string.Empty, refusal, MessageBoxButton.OK);
                return null;
            }

            var controller = (IDockWindowController)Activator.CreateInstance(library.ControllerType, window, openMode, id);
            var dockWindow = new DockWindow((IDockWindowContent)controller, null, name) { IconName = library.IconName };
            window.DockWindowManager.AddDockWindow(dockWindow);
            window.DockWindowManager.ShowAndActivateDockWindow(dockWindow);
            return controller;
        }

        public static IDockWindowController OpenDocument(DockWindowDocumentLibrary library, IBridaZaWindow window, int openMode)
            => OpenDocument(library, window, (OpenModeEnum)openMode);
    }
}
