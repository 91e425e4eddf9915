using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.Features.ObjectsFinder.ViewModels;
using BridaZa.Stuff.Defaults;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;

using System;
using System.Collections.Generic;

namespace BridaZa.Authentication.Features.Teams.Proxy
{
    /// <summary>
    /// Object-finder page whose supported types are set by the caller after construction rather
    /// than fixed by the class. The parent element passed to the base class scopes the finder, and
    /// AddToSupportedType and ClearSupportedType change what GetSupportedTypes reports.
    /// </summary>
    public class GlobalFinderProxy : ObjectFinderProxyPageViewModel
    {

        private readonly List<Type> _supportedTypes = new();

        public GlobalFinderProxy(IDockWindowProviderController controller, IObjectFinderElement parent) : base(controller, parent)
        {

        }

        public void AddToSupportedType(Type type)
        {
            _supportedTypes.Add(type);
        }

        public void ClearSupportedType()
        {
            _supportedTypes.Clear();
        }

        /// <summary>
        /// Returns the list itself, so later additions or clears show up in anything that still
        /// holds this sequence.
        /// </summary>
        public override IEnumerable<Type> GetSupportedTypes() => _supportedTypes;
    }
}
