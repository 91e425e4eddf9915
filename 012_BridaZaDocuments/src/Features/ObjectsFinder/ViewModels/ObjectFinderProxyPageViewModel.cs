using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.Features.ObjectsFinder.Interfaces;
using BridaZa.Stuff.Features.Lists.Interfaces;
using Prism.Mvvm;
using System;
using System.Collections.Generic;

namespace BridaZa.Documents.Features.ObjectsFinder.ViewModels
{
    /// <summary>
    /// Base of a finder page: the window's controller and the object the finder searches for;
    /// each page says which kinds of objects it finds.
    /// </summary>
    public abstract class ObjectFinderProxyPageViewModel : BindableBase, IObjectFinderProxy<IObjectFinderElement>
    {
        public IDockWindowProviderController Controller { get; }
        public IObjectFinderElement Parent { get; }

        protected ObjectFinderProxyPageViewModel(IDockWindowProviderController controller, IObjectFinderElement parent)
        {
            Controller = controller;
            Parent = parent;
        }

        public abstract IEnumerable<Type> GetSupportedTypes();
    }
}
