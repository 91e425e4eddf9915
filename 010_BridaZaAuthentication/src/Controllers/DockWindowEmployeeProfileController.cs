/*
 * Shows one employee in a dock window with bookmarks: a document list, printable empty documents,
 * the profile, the primary-data view, and a history list when the principal is allowed to see it.
 * IdData holds the employee id, and a negative id means an employee not yet saved. The constructor
 * adds menu bars, the helper panel and modules, then builds the bookmarks. It starts loading the
 * name and status without waiting, and then refreshes the window name and title. BookmarkChanging
 * stops the user from leaving the profile while data is unsaved, by showing a message box and
 * cancelling the switch. ChangeBookmarkAction then saves or rejects the data and completes the
 * switch, and the record is unblocked when it is not read-only.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.Modules;
using DalbeBex.Content.Printer;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Activities.Bookmarks;
using BridaZa.Authentication.Features.Employees;
using BridaZa.Authentication.Features.Employees.ViewModels;
using BridaZa.Authentication.Features.Employees.Views;
using BridaZa.Authentication.Features.Teams.Proxy;
using BridaZa.Authentication.Principal;
using BridaZa.Authentication.Resources.Language;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.GroupsAndTeams;
using BridaZa.Documents.Enums;
using BridaZa.Documents.Features.ObjectsFinder.Interfaces;
using BridaZa.Documents.General;
using BridaZa.Documents.ViewModels;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Configs;
using BridaZa.Stuff.Services.Modules.EventAggregators.EventTypes;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace BridaZa.Authentication.Controllers
{
    public sealed class DockWindowEmployeeProfileController : DockWindowBookmarksController, IDockWindowProviderController, IDatabaseForController, IDockWindowControllerWithListOfDocument, IEmployeeController, IListDocumentEmployeeInfo, IListViewForControler
    {
        /// <summary>
        /// Keys for StoreViewModels; CreateBookmarks registers under them and the constructor,
        /// BookmarkChanging and ReloadDataAndShowPrimaryData resolve by them.
        /// </summary>
        private const string STAFF_LIST = "employeeList";
        private const string STAFF_DOCUMENTS = "employeeDocuments";
        private const string STAFF_PROFILE = "sfaffProfile";
        private const string STAFF_CHANGE_PASSWORD = "sfaffPasswordChange";
        private const string STAFF_HISTORY = "staffHistory";

        /// <summary>
        /// A negative value marks a new employee and changes the opening bookmark, the window name
        /// and the prompts shown when leaving the profile.
        /// </summary>
        private int idEmployee = 0;
        public int IdData
        {
            get { return idEmployee; }
            set { SetProperty(ref idEmployee, value); }
        }

        public IRequestServiceFactory RequestServiceFactory { get; }
        public ISessionService SessionService { get; private set; }

        /// <summary>
        /// Filled by UpdateEmployeeNameAcync and read by UpdateTitle; an empty name makes the title
        /// read as creating a new employee.
        /// </summary>
        string employeeName = String.Empty;
        private bool employeeHidden = false;
        private OpenModeEnum openMode = OpenModeEnum.Edit;
        public OpenModeEnum OpenMode { get { return openMode; } private set { SetProperty(ref openMode, value); } }

        private IBridaZaWindow bridaZaWindow;
        public IBridaZaWindow BridaZaWindow { get { return bridaZaWindow; } internal set { SetProperty(ref bridaZaWindow, value); } }

        public IDatabaseProvider DatabaseProvider { get { return bridaZaWindow.DatabaseProvider; } }


        /// <summary>
        /// Kontruktor kontrolera do wyświetlenia okna z użykownikiem
        /// </summary>
        /// <param name="bridaZaWindow"></param>
        /// <param name="openMode"></param>
        /// <param name="id">Id employee lub paramter z choose that choose need</param>
        public DockWindowEmployeeProfileController(IBridaZaWindow bridaZaWindow, OpenModeEnum openMode, int id)
        {
            this.bridaZaWindow = bridaZaWindow;
            this.RequestServiceFactory = bridaZaWindow.RequestServiceFactory;
            this.SessionService = bridaZaWindow.Session;
            // Must be set before CreateBookmarks, because the bookmark view models receive
            // idEmployee once, when they are created.
            this.IdData = id;

            ComponentsManager.AddComponent(new MenuBarModelView(Dock.Top));
            ComponentsManager.AddComponent(new MenuBarModelView(Dock.Bottom));
            ComponentsManager.AddComponent(new HelperPanelComponent());

            #region Moudule


            Modules.Add(new SaveModule(this));
            Modules.Add(new PrinterModule(this, new DalbeBex.Common.StyleResources(KDokument.DEFINICJE_STYLE_DEFAULT_PATH), new PrintPreviewConfigLoadSave(bridaZaWindow.UserIdentity.Settings)));
            Modules.Add(new HelperShowModule(this, ComponentsManager.GetComponent<HelperPanelComponent>()));
            Modules.Add(new MagnificationModule(this));

            // Starts disabled; BookmarkChanging enables the helper panel only while the profile
            // bookmark is being chosen.
            ComponentsManager.GetComponent<HelperPanelComponent>().IsEnabled = false;

            #endregion

            var bookmark = ComponentsManager.GetComponent<BookmarkComponent>();
            CreateBookmarks(bookmark);

            // Not awaited. For a negative id the method finishes at once, because it never reaches
            // an await. Otherwise the title is set again when the two queries return.
            UpdateEmployeeNameAcync();

            this.RefreshDataInDockWindow();

            // For example, id -1 opens on the primary-data bookmark (STAFF_CHANGE_PASSWORD), while
            // id 42 opens on the document list.
            if (idEmployee < 0) bookmark.CurrentBookmarkSelected = StoreViewModels.Resolve<IBookmark>(STAFF_CHANGE_PASSWORD);
            else bookmark.CurrentBookmarkSelected = StoreViewModels.Resolve<IBookmark>(STAFF_LIST);
        }

        private void CreateBookmarks(BookmarkComponent bookmark)
        {
            // The document list is obtained by request name from the window, not constructed here,
            // and it is given the employee id.
            StoreViewModels.Register(STAFF_LIST, bridaZaWindow.Request<IControl>("BridaZa.Documents.ShowListDocuments", this, bridaZaWindow.DatabaseProvider, SessionService, idEmployee));
            StoreViewModels.Register(STAFF_DOCUMENTS, new PrintEmptyDocumentViewModel(bridaZaWindow, this, idEmployee));
            StoreViewModels.Register(STAFF_PROFILE, new EmployeeProfileModelView(this));
            StoreViewModels.Register(STAFF_CHANGE_PASSWORD, new EmployeeProfilePrimaryDataViewModel(this));

            bookmark.AddBookmark(StoreViewModels.Resolve<IBookmark>(STAFF_LIST));
            bookmark.AddBookmark(StoreViewModels.Resolve<IBookmark>(STAFF_DOCUMENTS));
            bookmark.AddBookmark(StoreViewModels.Resolve<IBookmark>(STAFF_PROFILE));
            bookmark.AddBookmark(StoreViewModels.Resolve<IBookmark>(STAFF_CHANGE_PASSWORD));

            // The history bookmark exists only when the principal grants PersonelHistoryShow, so
            // STAFF_HISTORY may be unregistered.
            if (Thread.CurrentPrincipal is IBridaZaPrincipal ikp && ikp.AllowedTo(Functionalities.PersonelHistoryShow))
            {
                var history = new ActivityListViewModel(this, ActivityListViewType.Employee, "UserProfile", idEmployee);
                StoreViewModels.Register(STAFF_HISTORY, history);
                history.Initialize();
                bookmark.AddBookmark(history);
                // Maps each view model type to the view that displays it; a bookmark whose type
                // has no mapping here relies on templates added elsewhere.
                DataTemplateSelector.AddDataTemplate(typeof(ActivityListViewModel), typeof(EmployeeHistoryView));
            }

            DataTemplateSelector.AddDataTemplate(typeof(PrintEmptyDocumentViewModel), typeof(BridaZa.Documents.Features.Documents.Views.PrimaryDocumentView));
            DataTemplateSelector.AddDataTemplate(typeof(LackCertificateViewModel), typeof(LackCertificateView));
            DataTemplateSelector.AddDataTemplate(typeof(EmployeeProfilePrimaryDataViewModel), typeof(EmployeeProfilePrimaryDataView));
            DataTemplateSelector.AddDataTemplate(typeof(EmployeeProfileModelView), typeof(EmployeeProfileFrame));
        }

        protected override void RefreshDataInDockWindow()
        {
            base.RefreshDataInDockWindow();
            // The window name comes from CreateWindowName. For example, id 15 gives
            // "DockWindowEmployeeProfileController_15" and id -1 gives
            // "DockWindowEmployeeProfileController_new".
            if (DockWindow != null) DockWindow.Name = CreateWindowName(IdData);
            
            var mv = StoreViewModels.Resolve<EmployeeProfileModelView>(STAFF_PROFILE);

            UpdateTitle();
        }

        private void UpdateTitle()
        {
            // Order matters here. The user's own profile wins first, then an empty name gives the
            // create title, and otherwise the name is used, with a fixed suffix added when the
            // employee is hidden.
            if (SessionService.Principal.Identity is IUserIdentity identity && idEmployee == identity.Id) Title = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PROFIL, "Title.Me");
            else if (String.IsNullOrEmpty(employeeName)) Title = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PROFIL, "Title.Data.Create");
            else
            {
                Title = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PROFIL, "Title.Data", employeeName);
                if (employeeHidden) Title += " (Nieaktywny)";
            }
        }

        private void Mbmv_ButtonAction(object sender, MessageBoxResultReturn e)
        {
            InnerWindow = null;
        }

        /// <summary>
        /// Releases the block on this employee record with the "uzytkownic" key, but only when the
        /// window was not read-only.
        /// </summary>
        protected override void DockWindowClosed()
        {
            base.DockWindowClosed();

            if (!this.IsReadOnly)
            {
                this.SessionService.UnBlockStudy(this.idEmployee, "uzytkownic");
            }
        }

        /// <summary>
        /// Pobiera nazwę i status pracownika
        /// </summary>
        private async Task UpdateEmployeeNameAcync()
        {
            // The ConfigureAwait(true) calls keep the continuations on the captured context, so
            // the fields and Title are set there.
            var requestForDatabase = RequestServiceFactory.Prepare();
            if (IdData >= 0)
            {
                var employeeName = await requestForDatabase.GetRepository<EmployeeRepository>().GetEmployeeNameByIdAsync(IdData).ConfigureAwait(true);
                this.employeeName = employeeName;
                var employeeHidden = await requestForDatabase.GetRepository<EmployeeRepository>().GetEmployeeStatusByIdAsync(IdData).ConfigureAwait(true);
                this.employeeHidden = employeeHidden;
            }
            else
            {
                this.employeeName = string.Empty;
                this.employeeHidden = false;
            }
            UpdateTitle();
        }

        /// <summary>
        /// Switches the window to another employee. The bookmarks are cleared and rebuilt because
        /// each view model received the old id when it was created.
        /// </summary>
        internal void ReloadDataAndShowPrimaryData(int idEmployee)
        {
            this.IdData = idEmployee;
            var bookmark = this.ComponentsManager.GetComponent<BookmarkComponent>();
            bookmark.ClearBookmarks();

            CreateBookmarks(bookmark);
            // Not awaited; the name and title follow once the queries finish, after the profile
            // bookmark is already selected.
            UpdateEmployeeNameAcync().ConfigureAwait(true);
            bookmark.CurrentBookmarkSelected = StoreViewModels.Resolve<IBookmark>(STAFF_PROFILE);
            RefreshDataInDockWindow();
        }

        protected override void BookmarkChanging(object sender, BookmarkChangingkEventArgs e)
        {

            // Locks the history filter to this employee and hides the user choice.
            if (e.NewChosenBookmark is ActivityListViewModel alvm)
            {
                if (alvm.Filter is ActivityBookmarkFilterModelView abfmv)
                {
                    abfmv.ShowUser = false;
                    abfmv.User = this.idEmployee;
                }
            }
            if (e.NewChosenBookmark is EmployeeProfileModelView) ComponentsManager.GetComponent<HelperPanelComponent>().IsEnabled = true;
            else ComponentsManager.GetComponent<HelperPanelComponent>().IsEnabled = false;

            // The save checks run only when leaving the profile bookmark in a mode other than
            // ReadOnly.
            if (this.CurrentBookmarkSelected is EmployeeProfileModelView dt && OpenMode != OpenModeEnum.ReadOnly)
            {
                // With saving possible, changes present and CheckDataToSave returning true, an OK
                // box is shown and the switch is cancelled. Closing that box only closes the inner
                // window, so the profile stays selected.
                if (dt.CanDataSave && dt.HasDataChanges && dt.CheckDataToSave())
                {
                    var mbmv = new MessageBoxVM(LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "BadFiledFilled"), LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Save.Title"), System.Windows.MessageBoxButton.OK);
                    // The target bookmark travels in Parameter so ChangeBookmarkAction can
                    // complete the switch after the user answers.
                    mbmv.Parameter = e.NewChosenBookmark;
                    mbmv.ButtonAction += Mbmv_ButtonAction1;
                    this.InnerWindow = mbmv;
                    e.Cancel = true;
                }
                else
                {
                    // A new employee always gets the Yes/No/Cancel question on leaving the
                    // profile, even without changes.
                    if (idEmployee < 0)
                    {
                        var mbmv = new MessageBoxVM(LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Save.NewPersonelDataNotSave"), LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Save.Title"), System.Windows.MessageBoxButton.YesNoCancel);
                        mbmv.Parameter = e.NewChosenBookmark;
                        mbmv.ButtonAction += ChangeBookmarkAction;
                        this.InnerWindow = mbmv;
                        e.Cancel = true;
                    }
                    else
                    {
                        if (dt.HasDataChanges)
                        {
                            var mbmv = new MessageBoxVM(LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Save.PersonelHasChanged"), LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_PRIMARY, "Save.Title"), System.Windows.MessageBoxButton.YesNoCancel);
                            mbmv.Parameter = e.NewChosenBookmark;
                            mbmv.ButtonAction += ChangeBookmarkAction;
                            this.InnerWindow = mbmv;
                            e.Cancel = true;
                        }
                        else
                        {
                            // Reached only when there are no changes: the name is reloaded without
                            // waiting, and the record is released unless read-only.
                            this.UpdateEmployeeNameAcync();

                            if (!this.IsReadOnly)
                            {
                                this.SessionService.UnBlockStudy(this.idEmployee, "uzytkownic");
                            }
                        }
                    }
                }
            }
            else
            {
                if (this.CurrentBookmarkSelected is EmployeeProfilePrimaryDataViewModel epp && OpenMode != OpenModeEnum.ReadOnly)
                {
                    // The primary-data view decides itself whether the switch may happen.
                    e.Cancel = !epp.CanChangeBookmark(e.NewChosenBookmark);
                }
            }
        }

        private void Mbmv_ButtonAction1(object sender, MessageBoxResultReturn e)
        {
            InnerWindowClose();
        }

        /// <summary>
        /// Handles the Yes/No/Cancel answer. Yes saves and waits, queues a name reload, switches
        /// and unblocks. No rejects changes, unblocks and switches. Any other answer only closes
        /// the box, leaving the current bookmark selected.
        /// </summary>
        private void ChangeBookmarkAction(object sender, MessageBoxResultReturn e)
        {
            InnerWindowClose();
            var bookmark = this.ComponentsManager.GetComponent<BookmarkComponent>();
            var viewmodel = this.CurrentBookmarkSelected as IControlDataLoadSave;

            switch (e.Result)
            {
                case System.Windows.MessageBoxResult.Yes:

                    if (viewmodel != null)
                    {
                        viewmodel.SaveData().Await();
                    }
                    // Queued through the dispatcher so the name and title reload runs later on the
                    // UI thread, after the switch below.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Func<Task>(UpdateEmployeeNameAcync));
                    bookmark.CurrentBookmarkSelected = e.Parameter as IBookmark;
                    this.BridaZaWindow.Session.UnBlockStudy(this.IdData, "uzytkownic");

                    break;
                case System.Windows.MessageBoxResult.No:

                    if (viewmodel != null)
                    {
                        viewmodel.RejectChanges();
                    }
                    this.BridaZaWindow.Session.UnBlockStudy(this.IdData, "uzytkownic");
                    bookmark.CurrentBookmarkSelected = e.Parameter as IBookmark;
                    break;
            }

        }

        /// <summary>
        /// Builds a finder proxy bound to this employee's id. Only the requested types that
        /// implement IObjectFinderElement are added as supported; other types are ignored, and an
        /// empty list gives a proxy with none.
        /// </summary>
        public IObjectFinderProxy<IObjectFinderElement> GetFinderProxy(params Type[] types)
        {
            var pir = new ObjectFinderEmployee();
            pir.Id = this.idEmployee;
            var p = new GlobalFinderProxy(this, pir);
            foreach (var item in types)
            {
                if (item.GetInterfaces().Any(x => x == typeof(IObjectFinderElement))) p.AddToSupportedType(item);
            }
            return p;
        }

        string IDockWindowControllerWithListOfDocument.Title => base.Title;

        /// <summary>The window's name as DockWindowDocumentLibrary gives it, so a second request finds this window.</summary>
        private static string CreateWindowName(int id) => $"{nameof(DockWindowEmployeeProfileController)}_{(id < 0 ? "new" : id.ToString())}";
    }
}
