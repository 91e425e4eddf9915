using System;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;

namespace BridaZa.Patients.Features.Groups.ViewModels
{
    /// <summary>
    /// Row header of a patient group's document list: the group's branch name and its period.
    /// </summary>
    internal struct PatientGroupListViewHeader : IListViewHeader
    {
        public string Name { get; }
        public string Period { get; }

        /// <summary>
        /// Dates are shown as the group list shows them ("dd.MM.yyyy"), an open end as "*".
        /// </summary>
        public PatientGroupListViewHeader(string name, DateTime? from, DateTime? to)
        {
            Name = name;
            Period = $"{from?.ToString("dd.MM.yyyy") ?? "*"} - {to?.ToString("dd.MM.yyyy") ?? "*"}";
        }
    }
}
