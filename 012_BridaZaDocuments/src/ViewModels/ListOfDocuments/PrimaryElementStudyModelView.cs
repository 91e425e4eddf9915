using System.Data;
using DalbeBex.Common.Extensions;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Documents.ViewModels.Components;

namespace BridaZa.Documents.ViewModels.ListOfDocuments
{
    /// <summary>
    /// A row of a list of documents that can be protected: the list query's id_userProtected
    /// names the user who protected it (NULL when nobody did).
    /// </summary>
    public class PrimaryElementStudyModelView : PrimaryElementModelView
    {
        public int? Id_UserProtected { get; }
        public bool IsProtected => Id_UserProtected is int;

        public PrimaryElementStudyModelView(IListViewModel parentViewModel, DataRow row) : base(parentViewModel, row)
        {
            if (row != null && row.Table.Columns.Contains("id_userProtected") && !row.IsNull("id_userProtected"))
                Id_UserProtected = System.Convert.ToInt32(row["id_userProtected"]);
        }
    }
}
