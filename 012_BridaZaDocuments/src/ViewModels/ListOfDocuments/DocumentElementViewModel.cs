using System.Data;
using DalbeBex.Language;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;

namespace BridaZa.Documents.ViewModels.ListOfDocuments
{
    /// <summary>
    /// A row of an employee's list: one of the employee's patients, groups, teams or documents
    /// (the list query's Type names which), or a member just added through the members button.
    /// </summary>
    public class DocumentElementViewModel : StudyElementModelView
    {
        public DocumentElementViewModel(IListViewModel parentViewModel, DataRow row) : base(parentViewModel, row) { }

        public DocumentElementViewModel(IListViewModel parentViewModel, IObjectFinderElement element, ILanguageDict languageDict)
            : base(parentViewModel, element, languageDict) { }
    }
}
