using System.Data;
using System.Threading;
using DalbeBex.Common.Extensions;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;
using BridaZa.Documents.ViewModels.Components;
using BridaZa.Stuff.Providers.Users;
using Prism.Commands;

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
        /// <summary>The row's buttons (edit, preview, delete, a study's activity), each on its own row.</summary>
        public DocumentElementCommand ButtonsAction { get; }
        public DelegateCommand ProtectStudyCommand { get; }
        /// <summary>The list protects its rows and the user may protect or unprotect documents.</summary>
        public virtual bool CanChangeProtected => ParentViewModel is IListViewStudyModel<PrimaryElementStudyModelView>
            && ((IBridaZaPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.CanUnprotectOrProtectDocument);

        public PrimaryElementStudyModelView(IListViewModel parentViewModel, DataRow row) : base(parentViewModel, row)
        {
            ButtonsAction = new DocumentElementCommand
            {
                EditCommand = EditCommand,
                PreviewCommand = PreviewCommand,
                DeleteCommand = DeleteCommand,
                ActivityCommand = new DelegateCommand(() => OnOwnRow(parentViewModel.ShowDocumentActivity),
                    () => Type == "badania" && ((IBridaZaPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.ShowActivityOfDocument))
            };
            ProtectStudyCommand = new DelegateCommand(() => ((IListViewStudyModel<PrimaryElementStudyModelView>)parentViewModel).ProtectUnprotect(this), () => CanChangeProtected);
            if (row != null && row.Table.Columns.Contains("id_userProtected") && !row.IsNull("id_userProtected"))
                Id_UserProtected = System.Convert.ToInt32(row["id_userProtected"]);
        }
    }
}
