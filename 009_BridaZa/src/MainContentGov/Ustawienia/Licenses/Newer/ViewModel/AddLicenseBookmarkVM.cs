/*
 * Bookmark view model for adding a license, with three commands that forward to the licenses
 * controller's license methods: ordering a license, entering an identifier, or loading a license
 * from a file. Changes to the active state raise a notification only when the value actually
 * changes. After a successful file load, the controller's notices bookmark becomes the selected
 * bookmark.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Components;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.MainContentGov.Ustawienia.Licenses.Newer.Controller;
using Prism.Commands;
using Prism.Mvvm;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel
{
    public class AddLicenseBookmarkVM : BindableBase, IBookmark
    {
        private DockWindowLicensesController _licensesController;
        private bool _bookmarkIsActive;

        public string Title => "Dodaj licencję";
        /// <summary>
        /// This bookmark has no description.
        /// </summary>
        public string Description => null;
        public bool BookmarkIsActive
        {
            get => _bookmarkIsActive;
            set
            {
                if (_bookmarkIsActive == value)
                    return;

                _bookmarkIsActive = value;
                RaisePropertyChanged();
            }
        }
        public DelegateCommand OrderLicenseCommand { get; }
        public DelegateCommand InputLicenseIdentifierCommand { get; }
        public DelegateCommand LoadLicenseFromFileCommand { get; }

        public AddLicenseBookmarkVM(DockWindowLicensesController licensesController)
        {
            _licensesController = licensesController;

            this.OrderLicenseCommand = new DelegateCommand(OrderLicenseExecute);
            this.InputLicenseIdentifierCommand = new DelegateCommand(InputLicenseIdentifierExecute);
            this.LoadLicenseFromFileCommand = new DelegateCommand(LoadLicenseFromFileExecute);
        }

        private void OrderLicenseExecute()
        {
            _licensesController.LicenseMethods.ShowOrderLicenseWindow();
        }

        private void InputLicenseIdentifierExecute()
        {
            _licensesController.LicenseMethods.ShowInputLicenseIdentifierWindows();
        }

        private void LoadLicenseFromFileExecute()
        {
            // The bookmark switches only when LoadLicenseFromFile returns true; when it returns
            // false, the current bookmark stays selected.
            if (_licensesController.LicenseMethods.LoadLicenseFromFile())
                _licensesController.ComponentsManager.GetComponent<BookmarkComponent>().CurrentBookmarkSelected = _licensesController.NoticesBookmark;
        }
    }
}
