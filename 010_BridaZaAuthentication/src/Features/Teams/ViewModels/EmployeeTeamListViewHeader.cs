using System;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;

namespace BridaZa.Authentication.Features.Teams.ViewModels
{
    /// <summary>
    /// Header of a team's document list: the team's name and its period.
    /// </summary>
    internal struct EmployeeTeamListViewHeader : IListViewHeader
    {
        public string Name { get; }
        public string Period { get; }

        /// <summary>
        /// Dates are shown as "dd.MM.yyyy", an open end as "*".
        /// </summary>
        public EmployeeTeamListViewHeader(string name, DateTime? from, DateTime? to)
        {
            Name = name;
            Period = $"{from?.ToString("dd.MM.yyyy") ?? "*"} - {to?.ToString("dd.MM.yyyy") ?? "*"}";
        }
    }
}
