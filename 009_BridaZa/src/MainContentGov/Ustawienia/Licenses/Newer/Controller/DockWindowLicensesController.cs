/*
 * Builds the licence screen inside the settings dock window and wires its pieces together. The
 * constructor reads the user's licence status once and shares that one object with the status view
 * model, the orders history and the license methods helper. It then registers views for the page
 * view models, adds three bookmarks and two menu bars, and adds the modules. Finally it refreshes
 * licences from the server and selects the overview page. Notices raised by the status view model
 * are appended to the helper's notice text, and the back command hands control to the parent
 * window.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using DalbeBex.Content.DockWindows.Modules;
using BridaZa.Documents.General;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.View;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Configs;
using Prism.Commands;
using System.Windows.Controls;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller
{
    public class DockWindowLicensesController : DockWindowBookmarksController, IDockWindowContentSetting
    {
        #region Settings
        public LicenseStatusVM LicenseStatusVM { get; }
        public OrdersHistoryVM OrdersHistoryVM { get; }
        #endregion

        public IBridaZaWindow BridaZaWindow { get; }
        public LicenseWindowMethods LicenseMethods { get; }
        public NoticesBookmarkVM NoticesBookmark { get; }
        /// <summary>
        /// Read again on every access, so the result follows the current principal rather than a
        /// cached value.
        /// </summary>
        public bool HasUserPermisionForView => BridaZaWindow.UserPrincipal.AllowedTo((Functionalities)407);
        public bool HasUserPermisionForEdit => BridaZaWindow.UserPrincipal.AllowedTo((Functionalities)408);


        public DockWindowLicensesController(IBridaZaWindow bridaZaWindow, UstawieniaDockWindow parent)
        {
            Parent = parent;
            BridaZaWindow = bridaZaWindow;

            // The cast assumes the identity holds a LicenseStatus, and the same instance feeds the
            // view models and LicenseMethods below.
            LicenseStatus ls = (LicenseStatus)BridaZaWindow.UserIdentity.LicenseStatusH;
            LicenseStatusVM = new LicenseStatusVM(ls);
            // The handler writes to LicenseMethods.Notices, and that object is only assigned near
            // the end of this constructor.
            LicenseStatusVM.OnProcessNotice += LicenseStatusVM_OnProcessNotice;
            OrdersHistoryVM = new OrdersHistoryVM(ls.OrdersHistoryM);

            // These mappings let a ContentControl holding one of these view models render with the
            // matching view.
            DataTemplateSelector.AddDataTemplate(typeof(AddLicenseBookmarkVM), typeof(AddLicenseView));
            DataTemplateSelector.AddDataTemplate(typeof(NoticesBookmarkVM), typeof(NoticesView));
            DataTemplateSelector.AddDataTemplate(typeof(NoPermisionInformationView.NoPermisionInformationVM), typeof(NoPermisionInformationView));

            BookmarkComponent bookmarksComponent = ComponentsManager.GetComponent<BookmarkComponent>();
            LicensesOverviewBookmarkVM licensesOverview = new LicensesOverviewBookmarkVM(this);
            bookmarksComponent.AddBookmark(licensesOverview);
            AddLicenseBookmarkVM addLicensePage = new AddLicenseBookmarkVM(this);
            bookmarksComponent.AddBookmark(addLicensePage);
            NoticesBookmark = new NoticesBookmarkVM();
            bookmarksComponent.AddBookmark(NoticesBookmark);


            // Both checks must pass, and only then are the add-licence and notices bookmarks set
            // active. Otherwise this code leaves their BookmarkIsActive untouched.
            if (HasUserPermisionForView && HasUserPermisionForEdit)
            {
                addLicensePage.BookmarkIsActive = true;
                NoticesBookmark.BookmarkIsActive = true;
            }

            ComponentsManager.AddComponent(new MenuBarModelView(Dock.Top));
            ComponentsManager.AddComponent(new MenuBarModelView(Dock.Bottom));
            // The back button goes on the bottom bar, fetched by its key after both bars are
            // added.
            ComponentsManager.GetComponent<MenuBarModelView>(MenuBarModelView.BottomMenu)
                .AddItem(new ButtonItem() { Command = BackButtonCommand, Text = "WRÓĆ" }, MenuPositionEnum.Right);

            Modules.Add(new LicensesDWModule(this));
            
            Modules.Add(new PrinterModule(this, new DalbeBex.Common.StyleResources(KDokument.DEFINICJE_STYLE_DEFAULT_PATH), 
               ppConfigLoadSave: new PrintPreviewConfigLoadSave(bridaZaWindow.UserIdentity.Settings)));

            Modules.Add(new MagnificationModule(this));

            // NoticesBookmark is passed in, so the helper and this controller share one notices
            // page.
            LicenseMethods = new LicenseWindowMethods(bridaZaWindow, ls, NoticesBookmark);
            // Refreshes the licences from the server when the screen opens.
            LicenseMethods.UpdateLicenseStatus(forceCallWebservice: true);

            // The overview is selected last, after every bookmark has been added.
            bookmarksComponent.CurrentBookmarkSelected = licensesOverview;
        }

        #region IDockWindowContentSetting
        public bool CanChange => false;
        public IDockWindowContentSetting Parent { get; }
        string IDockWindowContentSetting.Title => Title;
        public string ShortTitle => "Licencje";
        public void BeforeChangeContent() { }
        #endregion

        /// <summary>
        /// Each notice becomes one new line of the shared notice text.
        /// </summary>
        private void LicenseStatusVM_OnProcessNotice(object sender, ProcessNoticeEventArgs e)
        {
            LicenseMethods.Notices.AppendLine(e.Notice);
        }

        public void ConnectAndRefresh()
        {
            LicenseMethods.ConnectAndRefresh();
        }

        #region Commands
        /// <summary>
        /// Each read creates a new command. The constructor reads it once for the back button.
        /// </summary>
        public DelegateCommand BackButtonCommand => new DelegateCommand(BackButtonExecute);
        /// <summary>
        /// If Parent is not an UstawieniaDockWindow, the null-conditional call makes this a no-op.
        /// </summary>
        private void BackButtonExecute()
        {
            (Parent as UstawieniaDockWindow)?.ChangeContent(UstawieniaDockWindow.CONTENT.BACK, null);
        }
        #endregion
    }
}
