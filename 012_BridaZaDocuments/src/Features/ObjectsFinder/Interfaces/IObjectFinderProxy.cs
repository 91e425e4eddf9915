using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using System;
using System.Collections.Generic;

namespace BridaZa.Documents.Features.ObjectsFinder.Interfaces
{
    /// <summary>
    /// A finder page's source: the kinds of objects (patients, employees, groups, teams) it may find
    /// for the window it was made for.
    /// </summary>
    public interface IObjectFinderProxy<out T> where T : IObjectFinderElement
    {
        /// <summary>The object whose window asked for the finder.</summary>
        T Parent { get; }

        IEnumerable<Type> GetSupportedTypes();
    }
}
