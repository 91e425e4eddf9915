using System.Data;
using DalbeBex.Common.Extensions;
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
        /// <summary>The row's number (the query's number or Ordinal_study_number), in the view's number column.</summary>
        public string Ordinal_study_number => Number;
        /// <summary>
        /// The row's text (a member's name, a note's description, a study's type), in the view's name
        /// column; the queries return no surname apart from it, so Nazwisko stays empty.
        /// </summary>
        public string Imie => Description;
        public string Nazwisko => null;
        /// <summary>The query's date column, as text (dd.mm.yyyy; a group's "from - to").</summary>
        public string Data_badania { get; }

        /// <summary>
        /// The member of the window's element the row stands for, by its type (a patient, group, team
        /// or employee), which its delete removes from the element; null for a study or document.
        /// </summary>
        public IObjectFinderElement Member => Type switch
        {
            "pacjenci" => new ObjectFinderPatient { Id = Id },
            "patient_group" => new ObjectFinderPatientGroup { Id = Id },
            "employee" => new ObjectFinderEmployee { Id = Id },
            "employee_team" => new ObjectFinderEmployeeTeam { Id = Id },
            _ => null,
        };
        /// <summary>A member row (a group's patient, a team's employee ...) is no document to protect.</summary>
        public override bool CanChangeProtected => Member == null && base.CanChangeProtected;
        /// <summary>
        /// The document type's code (the query's DocumentTypeSymbol, Typ_badania or document_type
        /// column, the first that holds one), else the row's type.
        /// </summary>
        public string DocumentTypeSymbol { get; }

        public StudyElementModelView(IListViewModel parentViewModel, DataRow row) : base(parentViewModel, row)
        {
            DocumentTypeSymbol = Type;
            Data_badania = row?.GetData<object>("date", null)?.ToString();
            foreach (var column in new[] { "document_type", "Typ_badania", "DocumentTypeSymbol" })
                if (row != null && row.Table.Columns.Contains(column) && !row.IsNull(column))
                    DocumentTypeSymbol = row[column].ToString();
        }

        /// <summary>
        /// A member found in the object finder: its id, number and name; the type is the finder
        /// class's name without "ObjectFinder", in snake case (ObjectFinderEmployee -> employee),
        /// a patient's "pacjenci" as the queries name it, so its delete removes the membership.
        /// </summary>
        public StudyElementModelView(IListViewModel parentViewModel, IObjectFinderElement element, ILanguageDict languageDict) : base(parentViewModel, null)
        {
            Id = (int)element.Id;
            Number = element.DocumentId;
            Description = element.Name;
            Type = element is ObjectFinderPatient ? "pacjenci" : DalbeBex.Common.Extensions.StringExtension.ToSnakeCaseFromPascalCase(element.GetType().Name.Substring("ObjectFinder".Length));
            DocumentTypeSymbol = Type;
        }
    }
}
