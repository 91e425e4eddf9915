using System;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services.Modules.EventAggregators.EventTypes;

namespace BridaZa.Documents.Features.Documents
{
    /// <summary>
    /// What the document library needs to open one kind of document window: the controller type
    /// (built from the main window, the open mode and the id), its icon, the element asked for, and
    /// the functionalities that adding, editing and viewing it require.
    /// </summary>
    public class DockWindowDocumentLibrary
    {
        public DockWindowDocumentLibrary(Type controllerType, string iconName, OpenElement element,
            Functionalities addFunctionality, Functionalities editFunctionality, Functionalities previewFunctionality)
        {
            ControllerType = controllerType;
            IconName = iconName;
            Element = element;
            AddFunctionality = addFunctionality;
            EditFunctionality = editFunctionality;
            PreviewFunctionality = previewFunctionality;
        }

        public Type ControllerType { get; }
        public string IconName { get; }
        public OpenElement Element { get; }
        public Functionalities AddFunctionality { get; }
        public Functionalities EditFunctionality { get; }
        public Functionalities PreviewFunctionality { get; }

        /// <summary>
        /// The name of the window of this document, so that one document has one window.
        /// </summary>
        public string WindowName => GetWindowName(Element.Id);

        /// <summary>
        /// The name of the window of the document of this id (a new one's window takes it once saved).
        /// </summary>
        public string GetWindowName(int id) => $"{ControllerType.Name}_{(id < 0 ? "new" : id.ToString())}";
    }
}
