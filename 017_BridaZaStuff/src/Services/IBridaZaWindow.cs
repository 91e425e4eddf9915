/*
 * Main window contract that also hosts dock windows. It hands out the session, the user identity
 * and principal, the database and connection providers, the language dictionary, the module and
 * dock window managers, request services and the Prism event aggregator. It also offers
 * string-keyed action and request calls and a document factory for a given dock window.
 */
using Prism.Events;
using System.Windows.Threading;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.Windows;
using DalbeBex.Language;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Stuff.Services.Modules.Interfaces;

namespace BridaZa.Stuff.Services
{
    public interface IBridaZaWindow : IMainWindow, IDockWindowWithInnerWindow, IDockWindowWithInnerWindowCloseInnerWindow
    {
        ISessionService Session { get; }
        IUserIdentity UserIdentity { get; }
        IBridaZaPrincipal UserPrincipal { get; }
        IDatabaseProvider DatabaseProvider { get; }
        IConnectionProvider ConnectionProvider { get; }
        ILanguageDict LanguageDictionary { get; }
        IBridaZaModuleManager ModuleManager { get; }
        DockWindowManager DockWindowManager { get; }
        string ConnectionString_only_for_KDataGrid { get; }
        IRequestServiceFactory RequestServiceFactory { get; }

        IEventAggregator EventAggregator { get; }

        IBadanieDockWindow CreateBadanieDock(IBadanieViewModel model);
        void ExecuteAction(string need, params object[] parameter);
        T Request<T>(string requestType, params object[] parameters);
        object Request(string requestType, params object[] parameters);
        Dispatcher Dispatcher { get; }
        /// <summary>
        /// The default TaskOpenBadanieAlertWrongMode passes this window here, which works for every
        /// implementer because the interface inherits IDockWindowWithInnerWindow. It then calls
        /// OpenDocument with the id, and its default openMode, Preview, has ReadOnly's value 0x1.
        /// </summary>
        IDocumentFactory DocumentManager(IDockWindowWithInnerWindow dockWindow);
        /// <summary>
        /// Opens the study of this id in the given mode through the window's document factory
        /// (which tells the user when the study can't be opened in that mode).
        /// </summary>
        void TaskOpenBadanieAlertWrongMode(int idBadania, BridaZa.Stuff.General.Documents.DocumentOpenMode openMode = BridaZa.Stuff.General.Documents.DocumentOpenMode.Preview)
            => DocumentManager(this).OpenDocument(openMode, idBadania);
    }
}
