using System;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services.Modules.EventAggregators.EventTypes;

namespace BridaZa.Documents.Features.Documents
{
    /// <summary>
    /// What DocumentLibrary needs to open one element: the controller type of its window, the
    /// window's icon, the open request, and the rights to add, edit and look at it.
    /// </summary>
    public class DockWindowDocumentLibrary
    {
        public Type ControllerType { get; }
        public string IconName { get; }
        public OpenElement Element { get; }
        public Functionalities AddFunctionality { get; }
        public Functionalities EditFunctionality { get; }
        public Functionalities LookFunctionality { get; }

        public DockWindowDocumentLibrary(Type controllerType, string iconName, OpenElement element,
            Functionalities addFunctionality, Functionalities editFunctionality, Functionalities lookFunctionality)
        {
            ControllerType = controllerType;
            IconName = iconName;
            Element = element;
            AddFunctionality = addFunctionality;
            EditFunctionality = editFunctionality;
            LookFunctionality = lookFunctionality;
        }
    }
}
