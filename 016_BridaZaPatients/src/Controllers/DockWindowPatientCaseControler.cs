/*
 * Controls a dock window holding a patient's case file. The constructor builds four bookmarks
 * (primary data, a study list obtained from the host window, new study and new document),
 * registers them in StoreViewModels under string keys, and adds save, print and magnification
 * modules. One PatientFullData instance is shared with those parts; its load/save event and
 * primary-data property changes refresh the window title and modules. Open mode decides editing:
 * add mode is editable at once, while edit mode first needs SessionService to lock the "pacjenci"
 * record, and that lock is released when the bookmark is left or the window closes cleanly. Saving
 * runs through inner message boxes whose button handlers continue the flow.
 */
using DalbeBex.Common;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.DockWindows.Modules;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Principal;
using BridaZa.Database;
using BridaZa.Database.Basics;
using BridaZa.Database.PatientsTableAdapters;
using BridaZa.Documents.Enums;
using BridaZa.Patients.Resource.Language;
using BridaZa.Patients.ViewModels;
using BridaZa.Patients.Views;
using BridaZa.Stuff.Features.Lists.Interfaces;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Primitive;
using BridaZa.Stuff.Services.Session;
using System;
using System.ComponentModel;
using System.Windows;

namespace BridaZa.Patients.Controllers
{
    /// <summary>
    /// Obsługuje dokument umożliwiający dostęp do teczki pacjenta
    /// </summary>
    public class DockWindowPatientCaseControler : DockWindowBookmarksController, IControlerDataLoadSave, IListDocumentPatientInfo
    {
        #region Variables

        /// <summary>
        /// Nazwa modelu odpowiedzialnego za dane pacjenta
        /// </summary>
        private const string PATIENT_DATA = "PatientData";

        /// <summary>
        /// Nazwa modelu odpowiedzialnego za listę badań pacjenta
        /// </summary>
        private const string PATIENT_LIST = "PatientList";

        /// <summary>
        /// Nazwa modelu odpowiedzialnego za okno do wprowadzenia danych pacjenta
        /// </summary>
        private const string PATIENT_NEW_STUDY = "PatientNewStudy";

        /// <summary>
        /// Nazwa modelu odpowiedzialnego za okno do wprowadzenia daynch dokumenty
        /// </summary>
        private const string PATIENT_NEW_DOCUMENT = "PatientNewDocument";

        /// <summary>
        /// Nazwa odpowiedzialna za brak dostępu
        /// </summary>
        internal const string ACCESS_DENIED = "AD";

        private readonly UserPrincipal userPrincipal;

        /// <summary>
        /// True once the primary data has been opened for editing, either in add mode or after the
        /// session lock was granted. It is set back to false when the lock is released. While it is
        /// true, Load does not reload the patient.
        /// </summary>
        private bool isInEditModePrimaryData;

        /// <summary>
        /// Changed only through SetOpenMode. It drives CanSave, the editing rules in
        /// Ppdmv_LoadUpdate and the " (Edycja)" title suffix.
        /// </summary>
        private OpenModeEnum openMode;

        #endregion Variables

        #region Properties

        /// <summary>
        /// Nazwa dokumentu
        /// </summary>
        internal static string GetPatientDataName(int IdPatient)
        {
            // Example: id 42 gives "PatientData_id_42". Any negative id, such as the -1 used for a
            // patient not yet saved, gives the shared "PatientNewStudy" name instead.
            if (IdPatient >= 0)
                return $"{PATIENT_DATA}_id_{IdPatient}";
            return PATIENT_NEW_STUDY;
        }

        /// <summary>
        /// Id pacjenta
        /// </summary>
        public int IdPatient { get; private set; }

        /// <summary>
        /// Informacja o tym czy można zmieniać istniejące dane pacjenta
        /// </summary>
        internal bool IsInEditModePrimaryData { get => isInEditModePrimaryData;
            private set => SetProperty(ref isInEditModePrimaryData, value); }
        /// <summary>
        /// Pełne informacje o pacjencie
        /// </summary>
        internal PatientFullData PatientFullData { get; private set; }

        /// <summary>
        /// Informacje na temat połączenia z bazą danych
        /// </summary>
        internal IConnectionProvider ConnectionProvider { get; }

        /// <summary>
        /// Informacje na temat sesji w dokumencie
        /// </summary>
        internal ISessionService SessionService { get; }

        #region IDocumentIsChanged

        /// <summary>
        /// Informacje czy dokument można zapisać
        /// </summary>
        public bool CanSave => openMode == OpenModeEnum.EditMode || openMode == OpenModeEnum.AddMode;

        #endregion IDocumentIsChanged

        /// <summary>
        /// PatientFullData is created in the constructor and never replaced, so this is not reached
        /// with a null value.
        /// </summary>
        public bool HasChanges => PatientFullData.HasChanges;


        public OpenModeEnum OpenMode => openMode;
        #endregion Properties

        #region Constructor

        /// <summary>
        /// Inicjalizacja modelu
        /// </summary>
        /// <param name="bridaZaWindow">Model główny</param>
        /// <param name="provider">Informacje na temat połączenia z bazą danych</param>
        public DockWindowPatientCaseControler(IBridaZaWindow bridaZaWindow, IConnectionProvider provider
            , ISessionService session, UserPrincipal userPrincipal, OpenModeEnum openMode = OpenModeEnum.AddMode) 
            : this(bridaZaWindow, provider,session, userPrincipal, openMode, -1)
        {
        }

        /// <summary>
        /// Inicjalizacja modelu
        /// </summary>
        /// <param name="bridaZaWindow">Model główny</param>
        /// <param name="provider">Informacje na temat połączenia z bazą danych</param>
        public DockWindowPatientCaseControler(IBridaZaWindow bridaZaWindow, IConnectionProvider provider
            , ISessionService session, UserPrincipal userPrincipal
            , OpenModeEnum openMode, int idPatient = -1)
        {
            //Informacje o pacjenci
            IdPatient = idPatient;
            // Assignments come before the view models are built, because those receive this
            // controller and read its provider, session and data.
            ConnectionProvider = provider;
            SessionService = session;
            this.userPrincipal = userPrincipal;
            // The view models and the study list extension all work on this single data object, so
            // whatever Load fills in is what every bookmark shows.
            PatientFullData = new PatientFullData(provider);
            // After each load or save of the patient data, the window title and name are rebuilt.
            PatientFullData.DataIsLoadedSaved += PatientFullData_DataIsLoadedSaved;

            //Tytuł zakładki
            Title = LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_CASE, "Title");

            PatientDataListOfDocumentExtension listOfDocument = new PatientDataListOfDocumentExtension();
            // The study list extension is bound to the same PatientFullData that this controller
            // loads and saves.
            listOfDocument.DataContext = PatientFullData;

            //Tworzenie modeli
            PatientPrimaryDataMV ppdmv = new PatientPrimaryDataMV(this);
            // Each property change on the primary data view model re-raises HasChanges and
            // refreshes the modules, so save state follows the user's edits.
            ppdmv.PropertyChanged += Ppdmv_PropertyChanged;
            // The study list control is requested from the host window by a string key. It
            // receives this controller, the connection, the session and the list extension.
            IControl dwListaBadan = bridaZaWindow.Request<IControl>("BridaZa.Documents.ShowListStudy", this, ConnectionProvider, SessionService, listOfDocument);

            #region Rejestracja modelu
            // The same keys are used later with StoreViewModels.Resolve in Save, SaveWithCheck,
            // Load and Ppdmv_LoadUpdate, so they must stay in step.
            StoreViewModels.Register(PATIENT_DATA, ppdmv);
            StoreViewModels.Register(PATIENT_LIST, dwListaBadan);
            StoreViewModels.Register(PATIENT_NEW_STUDY, new PatientDataAddNewStudyModelView(bridaZaWindow, this, provider, session, userPrincipal));
            StoreViewModels.Register(PATIENT_NEW_DOCUMENT, new PatientDataAddNewDocumentModelView(bridaZaWindow, this, provider, session, userPrincipal));
            #endregion Rejestracja modelu

            //Dodanie modułów do dokumentu
            Modules.Add(new SaveModule(this));
            Modules.Add(new PrinterModule(this));
            Modules.Add(new MagnificationModule(this));

            //Dodanie zakładek
            AddBookmark(StoreViewModels.Resolve<IBookmark>(PATIENT_LIST));
            AddBookmark(StoreViewModels.Resolve<IBookmark>(PATIENT_NEW_STUDY));
            AddBookmark(StoreViewModels.Resolve<IBookmark>(PATIENT_NEW_DOCUMENT));
            AddBookmark(ppdmv);

            // SetOpenMode also refreshes the title. It runs before the first bookmark is selected.
            SetOpenMode(openMode);
            // A new patient opens on the primary data form; otherwise the study list is shown
            // first.
            if (openMode == OpenModeEnum.AddMode)
                CurrentBookmarkSelected = ppdmv;
            else
                CurrentBookmarkSelected = StoreViewModels.Resolve<IBookmark>(PATIENT_LIST);

            // For an existing patient, Load is queued on the dispatcher at Loaded priority, so it
            // runs after the constructor has returned. A new patient (-1) is never loaded.
            if (idPatient >= 0)
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
                {
                    Load();
                }));
            AddDataTemplate(typeof(PatientDataAddNewStudyModelView), typeof(PatientDataAddNewStudyView));
            // Both the new study and the new document view models are rendered with
            // PatientDataAddNewStudyView.
            AddDataTemplate(typeof(PatientDataAddNewDocumentModelView), typeof(PatientDataAddNewStudyView));
        }
        #endregion Constructor

        private void PatientFullData_DataIsLoadedSaved(object sender, string e)
        {
            RefreshDataInDockWindow();
        }

        /// <summary>
        /// Zmiana trybu działania modelu
        /// </summary>
        public bool SetOpenMode(OpenModeEnum openMode)
        {
            // Stores the mode and rebuilds the title. The method always returns true.
            this.openMode = openMode;
            RefreshDataInDockWindow();
            return true;
        }

        /// <summary>
        /// Aktualizowanie modelu odpowiedzialnego za dane pacjenta
        /// </summary>
        private void Ppdmv_LoadUpdate()
        {

            //Pobranie modelu odpowiedzialnego za wyświetlaną stronę
            PatientPrimaryDataMV ppdmv = StoreViewModels.Resolve<PatientPrimaryDataMV>(PATIENT_DATA);

            //Jeżeli główny model nie wskazuje na tą zakładę to wykonaj szukanie danych i odśwież
            if (CurrentViewModel != ppdmv)
            {
                // When the primary data bookmark is not the one shown, only the title is refreshed
                // and no lock is requested.
                RefreshDataInDockWindow();
                return;
            }

            //Zaktualizuj dane
            if (!IsInEditModePrimaryData)
                ppdmv.RefreshDataFieds();

            // The view style starts as view-only; the switch below can upgrade it to edit mode.
            ppdmv.CurrentStyleType = StyleResourcesType.ViewMode;

            //W zależności od trybu decyduje o możliwości zmiany
            switch (openMode)
            {
                // A patient being added needs no lock and becomes editable at once. The early
                // return skips the final title refresh, which adds no suffix in add mode anyway.
                case OpenModeEnum.AddMode:
                    ppdmv.CurrentStyleType = StyleResourcesType.EditMode;
                    IsInEditModePrimaryData = true;
                    return;
                case OpenModeEnum.EditMode:
                    // A negative id in edit mode has no stored record to lock, so the form stays
                    // view-only.
                    if (IdPatient >= 0)
                    {
                        // The status returned for record IdPatient in table "pacjenci" decides
                        // whether editing is granted. Only OK turns edit mode on.
                        ISessionDataStatus sessionDataStatus = SessionService.CheckDocumentAndBlockIt(IdPatient, "pacjenci");

                        switch (sessionDataStatus.Status)
                        {
                            case SessionDataStatusEnum.Blocked:
                                // Locked by another user: that user's name is shown and the form
                                // stays view-only.
                                ShowMessageBox($"Pacjent jest aktualnie modyfikowany przez użytkownika {sessionDataStatus.UserName}.", MessageBoxValidationOK);
                                break;
                            case SessionDataStatusEnum.Deleted:
                                ShowMessageBox("Pacjent został usunięty i nie można go edytować.", MessageBoxValidationOK);
                                break;
                            case SessionDataStatusEnum.BlockedByUser:
                                // The record is held from this computer. The warning is skipped
                                // when this controller is already in edit mode.
                                if (!IsInEditModePrimaryData)
                                    ShowMessageBox("Pacjent jest aktualnie modyfikowany w innej zakładce na tym komputerze.", MessageBoxValidationOK);
                                break;
                            case SessionDataStatusEnum.HaveNoNewRecord:
                            case SessionDataStatusEnum.Error:
                                ShowMessageBox("Wystąpił ogólny błąd przy próbie edycji pacjenta.\nNie można edytować.", MessageBoxValidationOK);
                                break;
                            case SessionDataStatusEnum.OK:
                                ppdmv.CurrentStyleType = StyleResourcesType.EditMode;
                                IsInEditModePrimaryData = true;
                                break;
                        }
                    }

                    break;
            }
            // Re-reads the title so that a granted lock shows " (Edycja)".
            RefreshDataInDockWindow();
        }

        /// <summary>
        /// Aktualizowanie modułów w momencie zmiany danych
        /// </summary>
        private void Ppdmv_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // HasChanges depends on PatientFullData, not on a field of its own, so it is raised by
            // hand here.
            RaisePropertyChanged("HasChanges");
            RefreshModules();
        }

        protected override void RefreshDataInDockWindow()
        {
            base.RefreshDataInDockWindow();

            // This default title remains for a new patient or when no row has been loaded.
            string title = "Teczka pacjenta";

            // A row whose id is negative (not yet stored) keeps the default title. A stored row
            // gives "Pacjent - " followed by the first and last name columns.
            if(PatientFullData?.PacjenciRow != null)
                if ((int)(PatientFullData?.PacjenciRow["id"]) >= 0)
                    title = $"Pacjent - {PatientFullData.PacjenciRow["imie"]} {PatientFullData.PacjenciRow["nazwisko"]}";

            // When no DockWindow is set, nothing is written; the title is built again on later
            // refreshes.
            if (DockWindow != null)
            {
                 switch (openMode)
                {
                    case OpenModeEnum.EditMode:
                        // The " (Edycja)" suffix needs both edit mode and a granted edit state.
                        if(IsInEditModePrimaryData)
                            title += " (Edycja)";
                        break;
                }
                DockWindow.Title = title;
                // After a new patient is saved, IdPatient changes, so the name moves from
                // "PatientNewStudy" to the id-based name.
                DockWindow.Name = GetPatientDataName(IdPatient);
            }
        }

        /// <summary>
        /// Inicjalizacja danych
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Zwykła komunikacja między modelami
        /// </summary>
        public override void Response(string type, params object[] value)
        {
            switch (type)
            {
                // Both messages replace the current view with a message box view.
                case "donthavepermission":
                    CurrentViewModel = new MessageBoxModelView("Nie masz uprawnień do wyświetlania tej zawartości");
                    break;
                case ACCESS_DENIED:
                    // value[0] must be a text key; at least one value must be passed.
                    CurrentViewModel = new MessageBoxModelView(LanguageDict.GetText(value[0] as string));
                    break;
                case "ShwInnerWindow":
                    // With no argument, the inner window is cleared. With an argument that is not
                    // IControlContent, the 'as' cast also leaves it null.
                    if (value == null || value.Length == 0)
                    {
                        InnerWindow = null;
                    }
                    else
                    {
                        InnerWindow = value[0] as IControlContent;
                    }

                    break;
                default:
                    // Any other message type closes the inner window.
                    InnerWindow = null;
                    break;
            }
        }

        #region IDocument

        /// <summary>
        /// Załadowanie danych z dokumentu, odświeżanie danych
        /// </summary>
        public void Load()
        {

            // Nothing loads for a new patient or while editing, so edits in progress are not
            // overwritten by a reload.
            if (IdPatient >= 0 && !IsInEditModePrimaryData)
            {
                PatientFullData.Load(IdPatient);
                // Bindings to PatientFullData are told to re-read the object after it has been
                // filled.
                RaisePropertyChanged(nameof(PatientFullData));

                // When the primary data form is shown, the edit/lock logic runs, and that logic
                // also refreshes the title. Otherwise only the title is refreshed.
                if (CurrentViewModel == StoreViewModels.Resolve<PatientPrimaryDataMV>(PATIENT_DATA))
                {
                    Ppdmv_LoadUpdate();
                    return;
                }

                RefreshDataInDockWindow();
            }
        }

        /// <summary>
        /// Zapisywanie danych
        /// </summary>
        public void Save()
        {
            // The adapter named girl is used only for the duplicate count below.
            pacjenciTableAdapter girl = BridaZa.Database.Patients.GetPacjenciTableAdapter(ConnectionProvider);
            PatientPrimaryDataMV ppdmv = StoreViewModels.Resolve<PatientPrimaryDataMV>(PATIENT_DATA);

            // Because of '&&', the duplicate query runs only for an unsaved patient (negative id).
            // It counts existing patients with the same first name, surname and PESEL.
            if ((int)PatientFullData.PacjenciRow["id"] < 0 &&
                (int)girl.GetCountIdenticalPatientByNameAndPesel(ppdmv.Firstname, ppdmv.Surname, ppdmv.PESEL) > 0)
            {
                // Yes/No prompt: only Yes, handled by DoubleCreatePatientButtonAction, goes on to
                // SaveWithCheck. The box left in InnerWindow tells ChangeBookmarkAction that the
                // save is still pending.
                MessageBoxModelView mbmv = new MessageBoxModelView(LanguageDict.GetTextPath(
                    PrefixResources.LANGUAGE_PRIMARY_DATA, "DoublePatientData",
                    $"{ppdmv.Firstname} {ppdmv.Surname} {ppdmv.PESEL}"
                    ), LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PRIMARY_DATA, "Title"), MessageBoxButton.YesNo);
                mbmv.ButtonAction += DoubleCreatePatientButtonAction;
                InnerWindow = mbmv;
                return;
            }
            // Existing patients, and new patients with no match, go straight to validation.
            SaveWithCheck();
        }
        #endregion IDocument

        #region Save

        /// <summary>
        /// This box has only an OK button, so the handler passed in must clear InnerWindow;
        /// MessageBoxValidationOK does just that.
        /// </summary>
        internal void ShowMessageBox(string text, EventHandler<MessageBoxResult> eventHandler)
        {
            MessageBoxModelView mbmv = new MessageBoxModelView(text, LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PRIMARY_DATA, "Title"), MessageBoxButton.OK);
            mbmv.ButtonAction += eventHandler;
            InnerWindow = mbmv;
        }
        
        /// <summary>
        /// Zapczywanie oraz sprawdzanie czy dane są poprawne
        /// </summary>
        private void SaveWithCheck()
        {
            PatientPrimaryDataMV ppdmv = StoreViewModels.Resolve<PatientPrimaryDataMV>(PATIENT_DATA);
            // All rules are validated first so that HasErrors and GetAllError reflect every field.
            ppdmv.Validator.ValidateAll();

            if (ppdmv.HasErrors)
            {
                // Header H and errors A and B give "H\n- A\n- B". The OK result is not Yes, so
                // DoubleCreatePatientButtonAction only closes the box.
                ShowMessageBox(string.Join("\n- ", 
                    LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PRIMARY_DATA, "ErrorsFields"),
                    string.Join("\n- ", ppdmv.GetAllError()))
                    , DoubleCreatePatientButtonAction);

                return;
            }

            PatientFullData.Save();
            // The id is read back after PatientFullData.Save, so a new patient (id -1) takes its
            // stored id here, before the mode change below refreshes the window name and title;
            // from then on GetPatientDataName, Load and the lock calls use the real id.
            IdPatient = (int)PatientFullData.PacjenciRow["id"];
            // Only a patient saved in add mode switches to edit mode. An existing patient keeps
            // its mode.
            if (openMode == OpenModeEnum.AddMode)
                SetOpenMode(OpenModeEnum.EditMode);
            ppdmv.RefreshData();
        }
        #endregion Save

        #region Refresh

        public override void RefreshData()
        {
            // Load comes before the base refresh, so the base sees the newly loaded patient.
            Load();
            //Po załadowania danych istnieje możliwość zaaktualizowania elementów z danymi pacjenta
            //To wywołanie jednak musi zostać wymuszone.
            base.RefreshData();
        }

        public override void RefreshContent()
        {
            // Reloads the data before the base refreshes the content.
            RefreshData();
            base.RefreshContent();
        }

        #endregion Refresh

        #region ClosingAplication

        /// <summary>
        /// Wywoływane w momencie gdy chcemy zamknąć zakładkę
        /// </summary>
        protected override void DockWindow_OnClosing(object sender, CancelEventArgs e)
        {
            //Poniższa funkcja zawiera wywołanie zdarzenia na dokumencie
            base.DockWindow_OnClosing(sender, e);

            //Sprawdzenie czy zmieniono dane pacjenta
            if (HasChanges)
            {
                // With unsaved changes, closing is cancelled and a Yes/No box is shown on the dock
                // window. The window can then close only through ClosingAplicationButtonAction.
                MessageBoxModelView mbmv = new MessageBoxModelView(LanguageDict.GetTextPath(
                    PrefixResources.LANGUAGE_PRIMARY_DATA, "ClosingAndHasChanges"),
                    LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PRIMARY_DATA, "Title.Closing"), MessageBoxButton.YesNo);
                mbmv.ButtonAction += ClosingAplicationButtonAction;
                DockWindow.InnerWindow = mbmv;
                e.Cancel = true;
            }
            else
            {
                // Without pending changes, an existing patient's "pacjenci" lock is released and
                // edit mode ends before the window closes.
                if (IdPatient >= 0)
                {
                    SessionService.UnBlockStudy(IdPatient, "pacjenci");
                    IsInEditModePrimaryData = false;
                }
            }
        }

        /// <summary>
        /// Closes the box and does nothing else; it is used for the lock status messages.
        /// </summary>
        internal void MessageBoxValidationOK(object sender, MessageBoxResult e)
        {
            InnerWindow = null;
        }

        /// <summary>
        /// Akcja podjęta na oknie dotyczącym uzyskania potwierdzenia zamknięcia okna
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClosingAplicationButtonAction(object sender, MessageBoxResult e)
        {
            InnerWindow = null;
            if (e == MessageBoxResult.Yes)
            {
                // Changes are rejected before CloseContent, so a repeated closing check reads
                // HasChanges only after the rejection.
                PatientFullData.RejectChanges();
                CloseContent();
            }
        }

        #endregion ClosingAplication

        #region DoubleCreatePatient

        /// <summary>
        /// Akcja podjęta na oknie dotyczącym uzyskania potwierdzenia zamknięcia okna
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoubleCreatePatientButtonAction(object sender, MessageBoxResult e)
        {
            // Handles both the duplicate prompt and the validation error box. Only Yes saves, and
            // SaveWithCheck then validates again.
            InnerWindow = null;
            if (e == MessageBoxResult.Yes)
            {
                SaveWithCheck();
            }
        }
        #endregion DoubleCreatePatient

        #region Changed Bookmark

        /// <summary>
        /// Informacja czy można opuścić zakładkę.
        /// Jeżeli możliwa jest zmiana to jest uruchamiany proces 
        /// sprawdzający czy wszystkie dane zostały zapisane i czy 
        /// uprawnienia nie zostały zmienione
        /// </summary>
        protected override bool CanChangeBookmark(IBookmark bookmark)
        {
            // This checks the bookmark being left, not the target, which waits in mbmv.Parameter
            // until the user answers.
            PatientPrimaryDataMV ppdmv = CurrentBookmarkSelected as PatientPrimaryDataMV;

            if (ppdmv != null)
            {
                // A negative NumberId means the patient form has never been saved. Leaving is
                // blocked until the user answers.
                if (ppdmv.NumberId < 0)
                {
                    MessageBoxModelView mbmv = new MessageBoxModelView(LanguageDict.GetTextPath(
                    PrefixResources.LANGUAGE_PREFIX_CASE, "NewPatientNotSave"),
                    LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_CASE, "Title.Save"), MessageBoxButton.YesNo);
                    mbmv.Parameter = bookmark;
                    mbmv.ButtonAction += ChangeBookmarkAction;
                    InnerWindow = mbmv;
                    return false;
                }
                else if (PatientFullData.HasChanges)
                {
                    MessageBoxModelView mbmv = new MessageBoxModelView(LanguageDict.GetTextPath(
                    PrefixResources.LANGUAGE_PREFIX_CASE, "PatientHasChanged"),
                    LanguageDict.GetTextPath(PrefixResources.LANGUAGE_PREFIX_CASE, "Title.Save"), MessageBoxButton.YesNo);
                    mbmv.Parameter = bookmark;
                    mbmv.ButtonAction += ChangeBookmarkAction;
                    InnerWindow = mbmv;
                    return false;
                }
                else if (ppdmv.CurrentStyleType == StyleResourcesType.EditMode)
                {
                    // Leaving an edit form with nothing pending releases the lock, so the next
                    // visit must ask CheckDocumentAndBlockIt again.
                    SessionService.UnBlockStudy(IdPatient, "pacjenci");
                    IsInEditModePrimaryData = false;
                }

            }
            // Other bookmarks can always be left without checks.
            return true;
        }

        /// <summary>
        /// Akcja podjęta na oknie dotyczącym uzyskania potwierdzenia zamknięcia okna
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeBookmarkAction(object sender, MessageBoxResult e)
        {
            InnerWindow = null;
            MessageBoxModelView mbmv = sender as MessageBoxModelView;
            if (mbmv != null)
            {
                if (e == MessageBoxResult.Yes)
                {
                    // Save can leave a duplicate or validation box in InnerWindow; the bookmark
                    // changes only when none was shown. Answering No keeps the current bookmark.
                    Save();
                    if (InnerWindow == null)
                        CurrentBookmarkSelected = mbmv.Parameter as IBookmark;
                }
            }
        }

        #endregion Changed Bookmark

        public int GetPatientId()
        {
            // Returns -1 for a new patient until SaveWithCheck stores the saved id.
            return IdPatient;
        }
    }
}
