/*
 * Shows a message box that asks the current user for a certificate number for one document type
 * and then saves it to that user's settings. The constructor builds the hint and training text,
 * creates the two commands and registers a validation rule for CertificateNumber. Validation runs
 * on property changes. Each error the validator reports raises ErrorsChanged and refreshes whether
 * the add command can run. The add command validates and loads the user from the database. It then
 * takes a session lock through GetLock, stores and saves the certificate, releases the lock,
 * clears the inner window and invokes the close callback with true.
 */
using System;
using System.Collections;
using System.Windows;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.MVVM.Validator;
using DalbeBex.Resources.Lang.TextDict;
using DalbeBex.Webservice;
using BridaZa.Database.Schemas.Transfers;
using BridaZa.Database.Schemas.Transfers.Validators;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.Stuff.Providers;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Primitive;
using Prism.Commands;
using BridaZa.Stuff.Services.Session;
using BridaZa.Database.Schemas;
using BridaZa.Documents;
using BridaZa.Documents.Studies;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.Access;

public class LackCertificateNumberMessageBoxVM :
    MessageBoxVM ,
    INotifyDataErrorInfo,
    IEmployeeCertificateData, IValidationTransferData
{
    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    /// <summary>
    /// Callback invoked with true after a certificate has been saved; it is not invoked on any
    /// failure path.
    /// </summary>
    private Action<bool> actionClose;

    private string hintCertificateNumber; public string HintCertificateNumber => hintCertificateNumber;

    private string certificateNumber;
    public string CertificateNumber
    {
        get { return certificateNumber; }
        set
        {
            // An ordinal-equal value returns early, so it raises no notification and triggers no
            // revalidation.
            if (String.Equals(certificateNumber, value, StringComparison.Ordinal))
                return;

            SetProperty(ref certificateNumber, value);
        }
    }

    private DocumentType documentType;

    private ValidatorHelper validator;

    public IValidatorHelper Validator => validator;

    private DelegateCommand openWebPageCommand;

    public DelegateCommand OpenWebPageCommand
    {
        get => openWebPageCommand;
        private set
        {
            if (Equals(openWebPageCommand, value))
                return;

            SetProperty(ref openWebPageCommand, value);
        }
    }

    private DelegateCommand buttonAddCertyficateCommand;

    public DelegateCommand ButtonAddCertyficateCommand
    {
        get => buttonAddCertyficateCommand;
        private set
        {
            if (Equals(buttonAddCertyficateCommand, value))
                return;

            SetProperty(ref buttonAddCertyficateCommand, value);
        }
    }

    private string webAddress;

    private IBridaZaWindow bridaZaWindow;
    private IDockWindowWithInnerWindow dockWindow;

    public LackCertificateNumberMessageBoxVM(IBridaZaWindow bridaZa, IDockWindowWithInnerWindow innerWindow, DocumentType dt, String webAddress, Action<bool> action) : base(LanguageDict.GetText("txtCertyficatWriteCert"), LanguageDict.GetText("txtCertyficatBrokenTitle"))
    {
        this.webAddress = webAddress;
        bridaZaWindow = bridaZa;
        dockWindow = innerWindow;
        documentType = dt;
        // The hint comes from the document type alone and is fixed for the life of the dialog.
        hintCertificateNumber = AuthenticationViewModel.GetHintForStudy(dt);

        OpenWebPageCommand = new DelegateCommand(OpenWebPageExecute, CanOpenWebPageExecute);
        ButtonAddCertyficateCommand = new DelegateCommand(ButtonAddCertyficateExecute, CanButtonAddCertyficateExecute);

        StringBuilder sb = new StringBuilder();
        // Therapy-program types name both the study type they convert to and their own type; every
        // other type names only itself. The shared closing text is appended in both cases.
        if (DocumentType.IsInGroup(dt, DocumentTypeGroup.TherapyProgram))
        {
            sb.Append(LanguageDict.GetText("txtCertyficatInfoTraining_pt",
                DocumentType.GetName(DocumentType.ConvertToStudy(dt)),
                DocumentType.GetName(dt)
                ));
        }
        else
        {
            sb.Append(LanguageDict.GetText("txtCertyficatInfoTraining_doc", (DocumentType.GetName(dt))));
        }
        sb.Append(LanguageDict.GetText("txtCertyficatInfoTraining", null));
        TrainingDescription = sb.ToString();

        // The validator is created after the earlier setters in this constructor have already run.
        InitValidator();

        actionClose = action;
    }

    public void InitValidator()
    {
        validator = new ValidatorHelper();
        validator.FoundError += Validator_FoundError;

        // The rule reads CertificateNumber through the lambda, so each validation sees the current
        // value. The cast requires the thread's identity to implement IUserIdentity, otherwise it
        // throws.
        EmployeeValidator.AddRuleCorrectCertyficateNumber(validator, () => CertificateNumber, this, DocumentType.GetName(documentType), ((IUserIdentity)Thread.CurrentPrincipal.Identity).Id, bridaZaWindow.RequestServiceFactory);
    }

    private void Validator_FoundError(object? sender, string e)
    {
        RaiseErrorsChanged(e);
    }

    private bool CanButtonAddCertyficateExecute()
    {
        // An empty number keeps the button disabled even when the validator holds no errors.
        return (!HasErrors) && (!string.IsNullOrEmpty(CertificateNumber));
    }

    private void ButtonAddCertyficateExecute()
    {
        // Everything is revalidated here, because the button can be enabled while a rule has not
        // yet run for the current value.
        validator.ValidateAll();
        if (HasErrors)
            return;

        KomPrincipal principal = (KomPrincipal)Thread.CurrentPrincipal;

        MessageBoxVM? boxVM = null;
        ModelUserSetting settingUser = new ModelUserSetting(bridaZaWindow);
        // If the user cannot be loaded, an OK-only message replaces the inner window and nothing
        // is saved or locked.
        if (!settingUser.LoadUserFromDB((int)((KomIdentity)principal.Identity).Id))
        {
            boxVM = new MessageBoxVM(LanguageDict.GetText("txtPermissionUserNoFound", ((KomIdentity)principal.Identity).NameForSigningCards), LanguageDict.GetText("txtPermissionTitle", null), MessageBoxButton.OK);
            dockWindow.InnerWindow = boxVM;
            return;
        }

        // A non-null result means the lock was refused. The OK handler then clears the inner
        // window without calling the close callback.
        boxVM = GetLock();
        if (boxVM != null)
        {
            boxVM.ButtonAction += OK_buttonAction;
            dockWindow.InnerWindow = boxVM;
            return;
        }
        // The order matters: the certificate is added to the loaded settings, saved, and only then
        // is the lock released.
        settingUser.AddCertyficate(documentType.Code, CertificateNumber);
        settingUser.SaveCommand.Execute(this);
        settingUser.ReleaseLock();

        dockWindow.InnerWindow = null;
        actionClose?.Invoke(true);
    }

    private void OK_buttonAction(object sender, MessageBoxResultReturn e)
    {
        dockWindow.InnerWindow = null;
    }

    private bool CanOpenWebPageExecute()
    {
        return !String.IsNullOrWhiteSpace(webAddress);
    }

    private string GetCombinedWebPageAddress()
    {
        // The code is appended directly with no separator, so a base ending "/" and the code "K1"
        // give base + "K1".
        return webAddress + DocumentTypeCode;
    }

    private void OpenWebPageExecute()
    {
        WebPage.OpenPage(GetCombinedWebPageAddress());
    }

    private void RaiseErrorsChanged(string propertyName)
    {
        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));

        // Refreshing CanExecute here is how validator results enable or disable the add button.
        ButtonAddCertyficateCommand.RaiseCanExecuteChanged();
    }
    public IEnumerable GetErrors(string propertyName)
    {
        return Validator.GetErrors(propertyName);
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs args)
    {
        base.OnPropertyChanged(args);
        // The null check covers any notification that arrives before InitValidator has created the
        // validator.
        if (validator != null)
            validator.Validate(args.PropertyName);
    }

    /// <summary>
    /// Each of these three setters ignores an ordinal-equal value and raises a notification only on
    /// a real change.
    /// </summary>
    string cke; public string Description { get => cke; set { if (string.Equals(cke, value, StringComparison.Ordinal)) return; cke = value; OnPropertyChanged(nameof(Description)); } }
    string ckf; public string TrainingLink { get => ckf; set { if (string.Equals(ckf, value, StringComparison.Ordinal)) return; ckf = value; OnPropertyChanged(nameof(TrainingLink)); } }
    string ckg; public string TrainingDescription { get => ckg; set { if (string.Equals(ckg, value, StringComparison.Ordinal)) return; ckg = value; OnPropertyChanged(nameof(TrainingDescription)); } }

    /// <summary>
    /// Reports no errors while the validator is still null.
    /// </summary>
    public bool HasErrors => Validator?.HasErrors ?? false;

    public string DocumentTypeCode => documentType.Code;


    #region Block

    /// <summary>
    /// Returns a message box explaining why the user's record could not be locked, or null when
    /// editing may go ahead.
    /// </summary>
    public MessageBoxVM? GetLock()
    {
        KomIdentity identity = (KomIdentity)Thread.CurrentPrincipal.Identity;
        // A negative id is treated the same as a missing identity.
        if (identity == null || identity.Id < 0)
            return new MessageBoxVM(LanguageDict.GetText("txtUserIsNotFound"), LanguageDict.GetText("txtPermissionTitle"));

        ISessionDataStatus status = bridaZaWindow.Session.CheckDocumentAndBlockIt(identity.Id, "uzytkownic", false);
        if (status == null)
            return new MessageBoxVM(LanguageDict.GetText("txtSessionBroken"), LanguageDict.GetText("txtPermissionTitle"));

        switch (status.Status)
        {
            case SessionDataStatusEnum.DocumentIsDeleted:
                return new MessageBoxVM(LanguageDict.GetText("txtUserIsDeleted"), LanguageDict.GetText("txtPermissionTitle"));

            case SessionDataStatusEnum.DocumentIsLocked:
                // A lock held by a named user produces a message that includes that name;
                // otherwise a generic "being edited" text is shown.
                if (status.UserName.Length > 0)
                    return new MessageBoxVM(LanguageDict.GetText("txtUserListUserIsEditedBy", status.UserName), LanguageDict.GetText("txtPermissionTitle"));

                return new MessageBoxVM(LanguageDict.GetText("txtUserListUserIsEdited"), LanguageDict.GetText("txtPermissionTitle"));

            case SessionDataStatusEnum.ErrorOfDBConnection:
                return new MessageBoxVM(LanguageDict.GetText("txtSessionBroken"), LanguageDict.GetText("txtPermissionTitle"));


            // SessionKilled and any status not listed fall through to null, exactly like Ok, so
            // they do not block the save.
            case SessionDataStatusEnum.Ok:
            case SessionDataStatusEnum.SessionKilled:
            default:
                return null;
        }
    }
    public void ReleaseLock()
    {
        KomIdentity identity = (KomIdentity)Thread.CurrentPrincipal.Identity;

        // Releases the same "uzytkownic" block key for the same user id that GetLock requests.
        bridaZaWindow.Session.UnBlockStudy(identity.Id, "uzytkownic");
    }
    #endregion
}
