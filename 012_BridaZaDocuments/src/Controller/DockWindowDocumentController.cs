using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BridaZa.Database.Schemas.Transfers.Documents;
using BridaZa.Documents.Enums;
using BridaZa.Stuff.Services;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.MenuBar;

namespace BridaZa.Documents.Controller
{
    /// <summary>
    /// Window of a document kept in the document table (a note and the like): the document's data
    /// with its relations to patients, employees, teams and groups, opened new (negative id) or
    /// stored, read-only in preview. Each kind adds its bookmarks and fills a new document.
    /// </summary>
    public abstract class DockWindowDocumentController : DockWindowBookmarksController
    {
        private DocumentData _documentData;
        private readonly int _idDocument;

        protected DockWindowDocumentController(IBridaZaWindow bridaZaWindow, OpenModeEnum openMode, int idDocument)
        {
            BridaZaWindow = bridaZaWindow;
            OpenMode = openMode;
            _idDocument = idDocument;
            IsReadOnly = openMode == OpenModeEnum.ReadOnly || openMode == OpenModeEnum.Preview || openMode == OpenModeEnum.PreViewMode;
            ComponentsManager.AddComponent(new MenuBarModelView(Dock.Top));
            ComponentsManager.AddComponent(new MenuBarModelView(Dock.Bottom));
        }

        public IBridaZaWindow BridaZaWindow { get; }
        public ISessionService SessionService => BridaZaWindow.Session;
        public IRequestServiceFactory RequestServiceFactory => BridaZaWindow.RequestServiceFactory;
        public OpenModeEnum OpenMode { get; }

        /// <summary>
        /// The document's id: the one it was opened with until it is first saved.
        /// </summary>
        public int IdDocument => _documentData != null && _documentData.Id > 0 ? _documentData.Id : _idDocument;

        public DocumentData DocumentData
        {
            get => _documentData;
            set => SetProperty(ref _documentData, value);
        }

        /// <summary>
        /// Makes the data (a new document when the id is negative) and the bookmarks; called when
        /// the controller is put in its dock window.
        /// </summary>
        public override void Initialize()
        {
            if (IdDocument < 0 && DocumentData == null)
                CreateData();
            AddBookmarks();
            base.Initialize();
        }

        public abstract void AddBookmarks();

        /// <summary>
        /// A new, empty document, created now.
        /// </summary>
        public virtual void CreateData()
        {
            DocumentData = new DocumentData { Id = _idDocument, DateCreate = DateTime.Now };
        }

        public MessageBoxVM ShowMessageBox(string title, string text) => ShowMessageBox(title, text, MessageBoxButton.OK);

        public void SetPatientRelation(long id, DocumentPersonRelationTypeEnum relation, string name = null)
        {
            if (!DocumentData.DocumentPatients.Any(x => x.IdPatient == id && x.RelationType == (int)relation))
                DocumentData.DocumentPatients.Add(new DocumentPatientData { IdPatient = id, RelationType = (int)relation, Name = name });
        }

        public void SetEmployeeRelation(long id, DocumentPersonRelationTypeEnum relation, string name = null)
        {
            if (!DocumentData.DocumentEmployees.Any(x => x.IdEmployee == id && x.RelationType == (int)relation))
                DocumentData.DocumentEmployees.Add(new DocumentEmployeeData { IdEmployee = id, RelationType = (int)relation, Name = name });
        }

        public void SetEmployeeTeamRelation(long id, DocumentPersonRelationTypeEnum relation, string name = null)
        {
            if (!DocumentData.DocumentEmployeeTeams.Any(x => x.IdEmployeeTeam == id && x.RelationType == (int)relation))
                DocumentData.DocumentEmployeeTeams.Add(new DocumentEmployeeTeamData { IdEmployeeTeam = id, RelationType = (int)relation, Name = name });
        }

        public void SetPatientGroupRelation(long id, DocumentPersonRelationTypeEnum relation, string name = null)
        {
            if (!DocumentData.DocumentPatientGroups.Any(x => x.IdPatientGroup == id && x.RelationType == (int)relation))
                DocumentData.DocumentPatientGroups.Add(new DocumentPatientGroupData { IdPatientGroup = id, RelationType = (int)relation, Name = name });
        }

        public DocumentPatientData GetPatientRelation(DocumentPersonRelationTypeEnum relation) =>
            DocumentData?.DocumentPatients.FirstOrDefault(x => x.RelationType == (int)relation);

        public DocumentEmployeeData GetEmployeeRelation(DocumentPersonRelationTypeEnum relation) =>
            DocumentData?.DocumentEmployees.FirstOrDefault(x => x.RelationType == (int)relation);

        public DocumentEmployeeTeamData GetEmployeeTeamRelation(DocumentPersonRelationTypeEnum relation) =>
            DocumentData?.DocumentEmployeeTeams.FirstOrDefault(x => x.RelationType == (int)relation);

        public DocumentPatientGroupData GetPatientGroupRelation(DocumentPersonRelationTypeEnum relation) =>
            DocumentData?.DocumentPatientGroups.FirstOrDefault(x => x.RelationType == (int)relation);
    }
}
