using System;
using System.Collections.Generic;
using System.Linq;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;

namespace BridaZa.Documents.Features.ListOfDocuments.ViewModels
{
    /// <summary>
    /// The members button above a list: the window's own element (a team, a group) and the kinds
    /// of object finder elements that may be added to it as members.
    /// </summary>
    public class MemberRelationButton
    {
        public IListViewModel List { get; }
        public IObjectFinderElement Primary { get; }
        public IReadOnlyList<Type> SupportTypes { get; }

        public MemberRelationButton(IListViewModel list, IObjectFinderElement primary, IEnumerable<Type> supportTypes)
        {
            List = list;
            Primary = primary;
            SupportTypes = (supportTypes ?? Enumerable.Empty<Type>()).ToList();
        }
    }
}
