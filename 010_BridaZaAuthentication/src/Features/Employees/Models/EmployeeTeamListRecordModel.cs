/*
 * A row on a team's employee list that requires an EmployeeListModelView parent. It reads the
 * "date" column as a string, with an empty fallback.
 */
using DalbeBex.Common.Extensions;
using BridaZa.Authentication.Features.Lists;
using BridaZa.Documents.ViewModels.Components;
using BridaZa.Stuff.Features.Lists.Interfaces;
using System.Data;

namespace BridaZa.Authentication.Features.Employees.Models
{
    /// <summary>
    /// Rekord na liście pracowników grupy.
    /// </summary>
    public class EmployeeTeamListRecordModel : PrimaryElementModelView, IListProtectDocumentElement
    {
        /// <summary>
        /// Left null by the constructor.
        /// </summary>
        public int? Id_UserProtected { get; set; }
        public string Date { get; set; }
        public EmployeeTeamListRecordModel(EmployeeListModelView parentViewModel, DataRow row)
            : base(parentViewModel, row)
        {
            Date = row.GetData<string>("date", "");
        }
    }
}
