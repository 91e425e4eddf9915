using BridaZa.Authentication.Activities.Bookmarks;
using BridaZa.Authentication.Features.Employees.Views;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;

namespace BridaZa.Authentication.Controllers
{
    /// <summary>
    /// Controller for the window with one document's activity history (the list of documents asks the
    /// main window for it): the activity list in its Document view, shown as the employee's history tab.
    /// </summary>
    public sealed class DockWindowActivityController : DalbeBex.Content.DockWindows.DockWindowController, IDatabaseForController
    {
        private const string HISTORY = "documentHistory";

        public IRequestServiceFactory RequestServiceFactory { get; }
        public ISessionService SessionService { get; }
        public IDatabaseProvider DatabaseProvider { get; }
        public int IdData { get; set; }

        public DockWindowActivityController(IBridaZaWindow bridaZaWindow, int idDocument)
        {
            RequestServiceFactory = bridaZaWindow.RequestServiceFactory;
            SessionService = bridaZaWindow.Session;
            DatabaseProvider = bridaZaWindow.DatabaseProvider;
            IdData = idDocument;

            DataTemplateSelector.AddDataTemplate(typeof(ActivityListViewModel), typeof(EmployeeHistoryView));
            var history = new ActivityListViewModel(this, ActivityListViewType.Document, "Document", idDocument);
            StoreViewModels.Register(HISTORY, history);
            history.Initialize();
            CurrentViewModel = history;
            Title = history.Title;
        }
    }
}
