/*
 * Read-only header row for an employee list, holding first name, last name and job names, all set
 * once by the constructor. The jobs list is stored as the passed reference, so later changes to
 * that list show through.
 */
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BridaZa.Authentication.Features.Employees.ViewModels
{
    internal struct EmployeeListViewHeader : IListViewHeader
    {

        public string Firstname { get; }
        public string Lastname { get; }
        public List<string> Jobs { get; }
        public EmployeeListViewHeader(string firstname, string lastname, List<string> jobs)
        {
            this.Firstname = firstname;
            this.Lastname = lastname;
            this.Jobs = jobs;
        }
    }
}
