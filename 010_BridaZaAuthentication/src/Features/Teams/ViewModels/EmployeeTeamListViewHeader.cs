using System;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;

namespace BridaZa.Authentication.Features.Teams.ViewModels
{
    internal struct EmployeeTeamListViewHeader : IListViewHeader
    {
        public string Name { get; }
        public string Period { get; }

        /// <summary>
        /// Both dates set gives "from - to"; only from gives "from - "; only to gives just the end
        /// date; neither gives the no time limit text.
        /// </summary>
        public EmployeeTeamListViewHeader(string name, DateTime? from, DateTime? to)
        {
            Name = name;
            var period = from?.ToString();
            period += string.IsNullOrEmpty(period) ? string.Empty : " - ";
            period += to?.ToString();
            Period = string.IsNullOrEmpty(period) ? "Brak ograniczenia czasowego" : period;
        }
    }
}
