/*
 * Drives the settings panel for the organizational unit header record. The constructor checks the
 * user's permission and, if granted, asks the session to check and block document 1 under
 * "orgStruct", then sets CanEdit from the returned status. Any message to show goes into the dock
 * window's inner window, and MsBox_ButtonAction clears it again. The constructor then starts
 * loading the record and adds ZAPISZ and ANULUJ buttons to the controller's bottom menu bar. Both
 * saving and cancelling end in CancelEditData, which unblocks the same document and navigates back
 * when the controller is an IBridaZaSettingParent.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using BridaZa.Database.Schemas.Entities.OrganizationalUnits;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.OrganizationalUnits;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Modules.Interfaces;
using BridaZa.Stuff.Services.Session;
using Prism.Commands;
using Prism.Mvvm;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace BridaZa.OrganizationalUnit.Features.PanelSettings
{
    public class OrganizationalUnitSettingModelView : BindableBase, IBridaZaSettingElement
    {
        private IBridaZaWindow _bridazaWindow;
        private IDockWindowContent _controller;

        public OrganizationalUnitData OrganizationalUnit
        {
            get => _organizationalUnit;
            private set => SetProperty(ref _organizationalUnit, value);
        }
        private OrganizationalUnitData _organizationalUnit;

        /// <summary>
        /// Jawna flaga określaja czy dane w panelu są możliwe do edycji 
        /// </summary>
        public bool CanEdit
        {
            get => _canEdit;
            set => SetProperty(ref _canEdit, value);
        }

        private bool _canEdit;

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        public OrganizationalUnitSettingModelView(IBridaZaWindow bridazaWindow, IDockWindowContent controller)
        {
            _bridazaWindow = bridazaWindow;
            _controller = controller;
            // Without this permission no session block is requested, editing is disabled and a
            // fixed message is shown instead.
            if (_bridazaWindow.UserPrincipal.AllowedTo(Stuff.Providers.Users.Functionalities.DanePodstawoweUstawienia))
            {
                // Uses the same key pair (1, "orgStruct") that ReleaseSession later unblocks.
                var sessionDataStatus = bridazaWindow.Session.CheckDocumentAndBlockIt(1, "orgStruct", false);
                switch (sessionDataStatus.Status)
                {
                    // Editing is enabled for the OK, Blocked and Deleted statuses, and every other
                    // status leaves the panel read-only.
                    case SessionDataStatusEnum.OK:
                    case SessionDataStatusEnum.Blocked:
                    case SessionDataStatusEnum.Deleted:
                        CanEdit = true;
                        break;
                    default:
                        CanEdit = false;
                        break;
                }
                var message = sessionDataStatus.GetMessage("Nagłówek jednostki organizacyjnej ");
                // A message is shown only when it is not blank, so an empty or whitespace-only
                // text opens no overlay.
                if (message != null && !string.IsNullOrWhiteSpace(message))
                {
                    var mbVM = new MessageBoxVM(message, "Sesja", MessageBoxButton.OK);
                    mbVM.ButtonAction += MsBox_ButtonAction;
                    controller.DockWindow.InnerWindow = mbVM;
                }
            }
            else
            {
                CanEdit = false;
                var mbVM = new MessageBoxVM("Nie posiadasz uprawnienia do edycji danych nagłówkowych i organizacyjnych.", "Ustawienia", MessageBoxButton.OK);
                mbVM.ButtonAction += MsBox_ButtonAction;
                controller.DockWindow.InnerWindow = mbVM;
            }

            // LoadData is async void, so the constructor returns before the record arrives, and
            // the later SetProperty call notifies the bound view.
            LoadData();

            // CanEdit is already decided at this point, so the save command's can-execute result
            // matches the permission and session check from the start.
            SaveCommand = new DelegateCommand(SaveData, CanSaveData);
            CancelCommand = new DelegateCommand(CancelEditData);

            controller.BottomMenuBar.AddItem(new ButtonItem() { Command = SaveCommand, Text = "ZAPISZ" }, DalbeBex.Content.DockWindows.MenuBar.MenuPositionEnum.Right);
            controller.BottomMenuBar.AddItem(new ButtonItem() { Command = CancelCommand, Text = "ANULUJ" }, DalbeBex.Content.DockWindows.MenuBar.MenuPositionEnum.Right);
        }

        /// <summary>
        /// Obsluga  pokiwnięcia okienka z informacją 
        /// </summary>
        private void MsBox_ButtonAction(object sender, MessageBoxResultReturn e) => _controller.DockWindow.InnerWindow = null;

        private async void LoadData()
        {
            // Fetches only when no record is held or the held one has IsStatusChanged false, so a
            // changed record already in memory is not overwritten.
            if (this.OrganizationalUnit == null || !OrganizationalUnit.IsStatusChanged)
            {
                var data = await _bridazaWindow.RequestServiceFactory
                    .Prepare()
                    .GetRepository<SettingRepository>()
                    .GetOranizationalUnit()
                    .ConfigureAwait(true);
                OrganizationalUnit = data;
                // A null result from the repository is replaced by an empty OrganizationalUnitData
                // so the bindings always have an object.
                if (OrganizationalUnit == null)
                    OrganizationalUnit = data = new OrganizationalUnitData();
            }
        }

        /// <summary>
        /// Sends the record only when one exists and CanEdit is true, then replaces it with what
        /// the repository returns. ConfigureAwait(true) resumes on the captured context before the
        /// property is set. The panel is left through CancelEditData in both cases.
        /// </summary>
        public async void SaveData()
        {
            if (this.OrganizationalUnit != null && this.CanEdit)
            {
                var data = await _bridazaWindow.RequestServiceFactory
                    .Prepare()
                    .GetRepository<SettingRepository>()
                    .UpdateOrgranizationalUnit(this.OrganizationalUnit)
                    .ConfigureAwait(true);
                this.OrganizationalUnit = data;
            }
            CancelEditData();
        }

        public bool CanSaveData() => CanEdit;

        public void CancelEditData()
        {
            // The document is unblocked before navigating back, so leaving the panel never keeps
            // the block.
            ReleaseSession();
            if (_controller is IBridaZaSettingParent settingContainerView)
                settingContainerView.BtBackMenu.Execute(this);
        }

        public void ReleaseSession() => _bridazaWindow.Session.UnBlockStudy(1, "orgStruct");
        /// <summary>
        /// Each call creates a new view bound to this same view model.
        /// </summary>
        public FrameworkElement GetView() => new OrganitzationnalUnitSettingView() { DataContext = this };
    }
}
