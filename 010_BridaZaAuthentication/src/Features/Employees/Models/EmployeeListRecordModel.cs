/*
 * A row on the employee list, built from a DataRow through the base class. It adds the row's
 * "date" column as a string, with an empty string given as the fallback.
 */
using DalbeBex.Common.Extensions;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Documents.ViewModels.Components;
using BridaZa.Stuff.Features.Lists.Interfaces;
using System.Data;

namespace BridaZa.Authentication.Features.Employees.Models
{
    /// <summary>
    /// Rekord na liście ogólnej pracowników.
    /// </summary>
    public class EmployeeListRecordModel : PrimaryElementModelView, IListProtectDocumentElement
    {
        /// <summary>
        /// Not set by the constructor; stays null until assigned.
        /// </summary>
        public int? Id_UserProtected { get; set; }
        public string Date { get; set; }
        public EmployeeListRecordModel(IListViewModel parentViewModel, DataRow row)
            : base(parentViewModel, row)
        {
            Date = row.GetData<string>("date", "");
        }
    }
}
