using System;
using System.Collections.Generic;
using System.Linq;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Documents.Features.ObjectsFinder.ViewModels;
using BridaZa.Stuff.Features.Lists.Interfaces;
using DalbeBex.Content.DockWindows.Interface;

namespace BridaZa.Documents.Features.ListOfDocuments.ViewModels
{
    /// <summary>
    /// The members button above a list: the window's own element (a team, a group) and the kinds
    /// of object finder elements that may be added to it as members. It finds them in the list's
    /// window; the one chosen is joined to the element and shown at the top of the list.
    /// </summary>
    public class MemberRelationButton : ObjectFinderProxyPageViewModel
    {
        public IListViewModel List { get; }
        public IObjectFinderElement Primary { get; }
        public IReadOnlyList<Type> SupportTypes { get; }

        public MemberRelationButton(IListViewModel list, IObjectFinderElement primary, IEnumerable<Type> supportTypes)
            : base((list as IControlContent)?.Controller as IDockWindowProviderController, primary)
        {
            List = list;
            Primary = primary;
            SupportTypes = (supportTypes ?? Enumerable.Empty<Type>()).ToList();
        }

        public override IEnumerable<Type> GetSupportedTypes() => SupportTypes;

        protected override void AddElement(IObjectFinderElement element)
        {
            if (!Controller.RequestServiceFactory.Prepare().GetRepository<MemberRepository>().AddMember(Primary, element))
                return;
            base.AddElement(element);
            List.AddElementToList(element);
        }
    }
}
