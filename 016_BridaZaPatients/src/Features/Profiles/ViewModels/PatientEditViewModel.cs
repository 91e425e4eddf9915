/*
 * Sets the title, editability and Save/Cancel buttons of a patient form opened in add, edit or
 * preview mode. The constructor chooses the title text and IsEditable from the open mode, then
 * places SaveCommand and the controller's cancel command in the bottom menu bar. Saving only
 * validates and, when allowed, sends a "savePatientDada" response to the controller, leaving the
 * saving work to whatever handles that response.
 */
using BridaZa.Documents.Enums;
using BridaZa.Patients.Controllers.Interface;
using BridaZa.Patients.Resource.Language;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using DalbeBex.MVVM.Validator;
using DalbeBex.Resources.Lang.TextDict;
using Prism.Commands;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridaZa.Patients.Features.Profiles.ViewModels
{
    public class PatientEditViewModel : ValidationBindableBase, IControlContent
    {
        /// <summary>
        /// Kept after construction because CanSaveExecute reads it on every call.
        /// </summary>
        private readonly OpenModeEnum openMode;
        private readonly IDockWindowPatientController controler;
        private string title;
        private bool isEditable;

        public string Title
        {
            get => title; private set => SetProperty(ref title, value);
        }
        public bool IsEditable
        {
            get => isEditable;
            private set
            {
                SetProperty(ref isEditable, value);
            }
        }
        public ICommand SaveCommand { get; private set; }

        public MenuBarModelView? TopMenuBar => null;

        public MenuBarModelView BottomMenuBar { get; } = 
            new MenuBarModelView(Dock.Bottom);

        IDockWindowController IControlContent.Controller => controler;

        /// <summary>
        /// Without an explicit mode the form opens in Edit mode.
        /// </summary>
        public PatientEditViewModel(
        IDockWindowPatientController controler,
        OpenModeEnum openMode = OpenModeEnum.Edit)
        {
            this.openMode = openMode;
            this.controler = controler;

            switch (openMode)
            {
                case OpenModeEnum.Add:
                    Title = LanguageDict.GetText(PrefixResources.LANGUAGE_PREFIX_EDIT + "Title.Create");
                    IsEditable = true;
                    break;
                case OpenModeEnum.Edit:
                    Title = LanguageDict.GetText(PrefixResources.LANGUAGE_PREFIX_EDIT + "Title.Edit");
                    IsEditable = true;
                    break;
                // Any mode other than Add and Edit, Preview included, gives the preview title and
                // a read-only form.
                default:
                    Title = LanguageDict.GetText(PrefixResources.LANGUAGE_PREFIX_EDIT + "Title.Preview");
                    IsEditable = false;
                    break;
            }

            SaveCommand = new DelegateCommand(SaveExecute, CanSaveExecute);

            // These button labels are fixed strings, unlike the title, which is looked up through
            // LanguageDict.
            BottomMenuBar.AddItem(new ButtonItem
            {
                Command = SaveCommand,
                Text = "ZAPISZ",
            });
            BottomMenuBar.AddItem(new ButtonItem
            {
                Command = controler.CancelCommand,
                Text = "ANULUJ"
            });
        }
        private void SaveExecute()
        {
            // Validating everything first makes untouched fields count before the save check.
            Validator.ValidateAll();
            if (CanSaveExecute())
            {
                // Only a response key is sent; the form's data is not passed in this call.
                controler.Response("savePatientDada");
            }
        }
        private bool CanSaveExecute()
        {
            // Preview never saves, even with no errors; Add and Edit save only once validation
            // errors are cleared.
            return openMode != OpenModeEnum.Preview && !HasErrors;
        }
    }
}
