using System.Data;
using DalbeBex.Language;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.Features.ListOfDocuments.Interfaces;

namespace BridaZa.Documents.ViewModels.ListOfDocuments
{
    /// <summary>
    /// A row of a list of a patient's, group's or team's documents: a document or study read from
    /// the list query, or a member (object finder element) just added to the list.
    /// </summary>
    public class StudyElementModelView : PrimaryElementStudyModelView
    {
        /// <summary>The row's table name ("badania", "document", "employee", ...).</summary>
        public string Typ_badania => Type;
        /// <summary>
        /// The document type's code (the query's DocumentTypeSymbol, Typ_badania or document_type
        /// column, the first that holds one), else the row's type.
        /// </summary>
        public string DocumentTypeSymbol { get; }

        public StudyElementModelView(IListViewModel parentViewModel, DataRow row) : base(parentViewModel, row)
        {
            DocumentTypeSymbol = Type;
            foreach (var column in new[] { "document_type", "Typ_badania", "DocumentTypeSymbol" })
                if (row != null && row.Table.Columns.Contains(column) && !row.IsNull(column))
                    DocumentTypeSymbol = row[column].ToString();
        }

        /// <summary>
        /// A member found in the object finder: its id, number and name; the type is the finder
        /// class's name without "ObjectFinder", in snake case (ObjectFinderEmployee -> employee).
        /// </summary>
        public StudyElementModelView(IListViewModel parentViewModel, IObjectFinderElement element, ILanguageDict languageDict) : base(parentViewModel, null)
        {
            Id = (int)element.Id;
            Number = element.DocumentId;
            Description = element.Name;
            Type = DalbeBex.Common.Extensions.StringExtension.ToSnakeCaseFromPascalCase(element.GetType().Name.Substring("ObjectFinder".Length));
            DocumentTypeSymbol = Type;
        }
    }
}
