/*
 * Asks the signed-in user for a missing certificate number for one document type and stores it.
 * The constructor gets the type's code and name, builds a bottom menu with save and cancel
 * buttons, fills the localized texts and registers a validation rule on CertificateNumber. Save
 * first runs all rules. If any fail, it shows a message box inside Controller.InnerWindow, and
 * closing that box puts this view back. Otherwise it hands the private Save task to
 * Session.DocumentBlock. The caller's callback gets false on cancel and true only after the number
 * is written and the user data is reloaded.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Content.DockWindows.MenuBar.MenuItems;
using DalbeBex.MVVM.Validator;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Resources.Language;
using BridaZa.Database.Schemas.Repositories;
using BridaZa.Database.Schemas.Transfers.Employees;
using BridaZa.Database.Schemas.Transfers.Validators;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using Prism.Commands;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.Authentication.Features.Employees.ViewModels;

public class LackCertificateViewModel : ValidationBindableBase, IEmployeeCertificateData, IValidationTransferData, IControl
{
    public const string SAVE_CERTIFICATE = "saveCertificate";

    private IBridaZaWindow bridaZaWindow;
    private string certificateNumberExample;
    private string certificateNumber;
    private string documentTypeName;
    private string documentTypeCode;
    private MenuBarModelView menuBarModelView;
    /// <summary>
    /// Invoked with false on cancel and with true once the save succeeds.
    /// </summary>
    private Action<bool> action;

    private DelegateCommand SaveCommand;
    private DelegateCommand CancelCommand;

    #region Bindings

    public MenuBarModelView BottomMenuBar
    {
        get { return menuBarModelView; }
    }
    /// <summary>
    /// Null means this view shows no top menu bar.
    /// </summary>
    public MenuBarModelView TopMenuBar
    {
        get { return null; }
    }

    public IDockWindowWithInnerWindow Controller { get; }

    public string Title
    {
        get { return LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_LACK_CERTIFICATE, "Title"); }
    }

    public string Information { get; }

    public string Instruction { get; }

    public string TrainingText { get; }

    public string TrainingLink { get; }

    public string CertificateNumberExample
    {
        get { return certificateNumberExample; }
        set
        {
            SetProperty(ref certificateNumberExample, value);
        }
    }

    public string CertificateNumber
    {
        get { return certificateNumber; }
        set
        {
            // The callback runs only when the value really changes, and it lets the save button
            // query CanSaveExecute again.
            SetProperty(ref certificateNumber, value, () =>
            {
                SaveCommand.RaiseCanExecuteChanged();
            });
        }
    }

    public string DocumentTypeCode { get => documentTypeCode; }

    #endregion Bindings

    public LackCertificateViewModel(IDockWindowWithInnerWindow idwc, DocumentType dt, Action<bool> action)
    {
        menuBarModelView = new MenuBarModelView(Dock.Bottom);
        this.action = action;
        // Null is suppressed here, so a window that is not an IBridaZaWindow fails at first use
        // rather than in the constructor.
        bridaZaWindow = (idwc.GetWindow() as IBridaZaWindow)!;
        documentTypeCode = DocumentType.GetCode(dt);
        documentTypeName = DocumentType.GetName(dt);

        // CanSaveExecute returns true, so the button stays enabled and validation happens inside
        // SaveExecute instead.
        SaveCommand = new DelegateCommand(SaveExecute, CanSaveExecute);
        CancelCommand = new DelegateCommand(CancelExecute);

        menuBarModelView.AddItem(new ButtonItem()
        {
            Command = SaveCommand,
            Text = "ZAPISZ"
        });

        menuBarModelView.AddItem(new ButtonItem()
        {
            Command = CancelCommand,
            Text = "ANULUJ"
        });

        // Shown as a format hint; it joins a fixed prefix with the document type name.
        CertificateNumberExample = $"1234/2013/{documentTypeName}";
        Information = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_LACK_CERTIFICATE, "Information", documentTypeName);
        Instruction = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_LACK_CERTIFICATE, "Instruction", documentTypeName);
        TrainingLink = $"https://solveno.example/r/szkolenia-{documentTypeName.ToLower()}";
        TrainingText = LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_LACK_CERTIFICATE, "TrainingInfo", documentTypeName, TrainingLink);
        Controller = idwc;
        // The rule reads CertificateNumber through a lambda, so each validation checks the current
        // value. It also gets the type code, the user's id and the request factory it needs for
        // its check.
        EmployeeValidator.AddRuleCorrectCertyficateNumber(Validator, () => CertificateNumber, this, documentTypeCode, ((IUserIdentity)bridaZaWindow.UserPrincipal.Identity!).Id, bridaZaWindow.RequestServiceFactory);
        SaveCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Explicit interface member that hands the base class's Validator to code working through
    /// IValidationTransferData.
    /// </summary>
    IValidatorHelper IValidationTransferData.Validator
    {
        get { return base.Validator; }
    }

    #region Command

    private void CancelExecute()
    {
        action(false);
    }

    private void SaveExecute()
    {
        // Runs every registered rule, so HasErrors is current even if the field was never edited.
        Validator.ValidateAll();


        if (HasErrors)
        {
            // Duplicate messages are dropped. For example, errors "A", "A" and "B" become a
            // newline followed by "- A", then a newline and "- B".
            var errors = "\n- " + string.Join($"{Environment.NewLine}- ", Validator.GetAllErrors().Distinct());
            MessageBoxVM mbox = new MessageBoxVM(LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_LACK_CERTIFICATE, "Errors", errors), LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_LACK_CERTIFICATE, "Title", documentTypeName), MessageBoxButton.OK);
            mbox.ButtonAction += Mbox_ButtonActionError;
            // Replaces this view with the message box; Mbox_ButtonActionError brings this view
            // back.
            Controller.InnerWindow = mbox;
            return;
        }

        // The key string and the id passed here must match those used in Save's UnBlockStudy call,
        // or the block would not be released.
        bridaZaWindow.Session.DocumentBlock(Controller, ((IUserIdentity)bridaZaWindow.UserPrincipal.Identity!).Id, "uzytkownic", Save, LanguageDict.GetText("txt.Authentication.Employees.Profile.Me"), 0);
    }

    private void Mbox_ButtonActionError(object? sender, MessageBoxResultReturn e)
    {
        if (sender is MessageBoxVM mbox)
        {
            // Unsubscribes so the handler does not keep the message box alive or run twice.
            mbox.ButtonAction -= Mbox_ButtonActionError;
            Controller.InnerWindow = this;
        }
    }

    private void Mbox_ButtonAction(object? sender, MessageBoxResultReturn e)
    {
        if (sender is MessageBoxVM mbox)
        {
            mbox.ButtonAction -= Mbox_ButtonAction;
            // Clears the inner window instead of returning to this view.
            Controller.InnerWindow = null;
        }
    }

    private async Task Save()
    {
        // Read before the try so that the finally block can unblock with the same id.
        var id = ((IUserIdentity)bridaZaWindow.UserPrincipal.Identity!).Id;
        using (new WaitCursor())
        {
            bool saved = false;
            try
            {
                var requestForDatabase = bridaZaWindow.RequestServiceFactory.Prepare();
                await requestForDatabase.GetRepository<EmployeeRepository>().AddNewCertificateNumber(id, DocumentTypeCode, CertificateNumber);
                EmployeeData e = await requestForDatabase.GetRepository<EmployeeRepository>().GetEmployeeByIdAsync(bridaZaWindow.UserIdentity.Id);
                // Refreshes the in-memory identity with the reloaded employee record, so it
                // includes the new certificate.
                bridaZaWindow.UserIdentity.UpdateData(e);
                saved = true;
            }
            catch (Exception ex)
            {
                MessageBoxVM mbox = new MessageBoxVM(LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_LACK_CERTIFICATE, "Errors", "\n- " + ex.Message), LanguageDict.GetTextPath(ResourcesPrefix.LANGUAGE_PREFIX_STAFF_LACK_CERTIFICATE, "Title", documentTypeName), MessageBoxButton.OK);
                // On failure the exception message is shown and this view comes back after the box
                // closes, so the user can retry.
                mbox.ButtonAction += Mbox_ButtonActionError;
                Controller.InnerWindow = mbox;
            }
            finally
            {
                // Runs on both success and failure, so the block taken before saving is always
                // released.
                bridaZaWindow.Session.UnBlockStudy(id, "uzytkownic");
            }

            // Called after the finally block, so the owner hears of success only once the block is
            // released; on error it is never called.
            if (saved)
                action(true);
        }
    }

    private bool CanSaveExecute()
    {
        return true;
    }
    #endregion

}
