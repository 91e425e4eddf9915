/*
 * Opens study cards and notes in dock windows. The public OpenDocument overloads take a request by
 * metadata or by study id, store its mode, study id, patient, parent card and type in fields, and
 * pass it to one of three paths: the note library, the new-card path or the stored-card path. New
 * cards go through CreateDocument, which checks the patient, the user's permission and the stored
 * version before it picks a view model class. Stored studies go through
 * TaskOpenBadanieAlertWrongMode and TaskOpenBadanie, which reuse an open window, check deletion,
 * protection and the edit lock, then load through DBLoadBadanie into CreateDocument. Refusals
 * replace the dock window's inner content with a prompt, whose button handlers put the saved
 * content back and may repeat the request from the stored fields.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using BridaZa.Authentication.Features.Employees.ViewModels;
using BridaZa.Authentication;
using BridaZa.Authentication.Principal;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.ElementySystemu.Session;
using DalbeBex.Common;
using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.DataGov;
using BridaZa.DataGov.KORP.Version;
using BridaZa.DataGov.KOGS.Versions;
using BridaZa.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Extensions;
using BridaZa.Documents.Studies.StudyKOJR;
using BridaZa.Documents.Studies.StudyKOZE;
using BridaZa.Documents.Studies.StudyKOZE.v1;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Activity;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Stuff.Services.Primitive;
using BridaZa.Stuff.Services.Session;
using BridaZa.Documents.Features.Documents;
using BridaZa.Stuff.Services.Modules.EventAggregators.EventTypes;
using BridaZa.Documents.Features.Trees.Metadatas;
using BridaZa.Documents.Notes.Controller;
using System.Linq;
using System.Diagnostics;

namespace BridaZa.MainContentGov.Badania
{
    /// <summary>
    /// Turns open requests into dock windows holding study cards or notes. One instance serves the
    /// dock window given to its constructor, and that window is where its refusal and permission
    /// prompts appear.
    /// </summary>
    public class DocumentFactory : IDocumentFactory
    {
        /// <summary>
        /// Inner content of dockWindow, saved just before ShowMessageBoxWithOKButton or
        /// ShowMessageBoxWithYesNoButton replaces it. Each button handler writes it back, so
        /// closing a prompt returns the window to what it showed before. Starts as null.
        /// </summary>
        private IControl lastContent = null;

        //okno MainWindow
        private readonly IBridaZaWindow bridaZaWindow;

        //okno dokowalne bezpośrednio powiązane z tym kontrolerem
        private readonly IDockWindowWithInnerWindow dockWindow;

        //pola przechowywane, aby można było podczas interakcji użytkownika wrócić do poprzedniego stanu
        private long? _idPatient;
        /// <summary>
        /// Id of the study being opened; null means a new card. OpenDocument(int) and DBLoadBadanie
        /// set it, the new-card overload clears it, and the retry handlers read it to reopen the
        /// same study.
        /// </summary>
        private int? _idBadania;
        /// <summary>
        /// Parent card, passed on to the KTGS, PTSF, PTLD, PTRP and PTGS classes. When it is null
        /// on a new card, CreateDocument asks for a patient instead.
        /// </summary>
        private IBadanieViewModel _parentBadanieViewModel;
        /// <summary>
        /// Mode of the last request. CreateDocument takes its checks from this field rather than
        /// from a parameter, so the field must be set before CreateDocument runs.
        /// </summary>
        private DocumentOpenMode _openMode;
        /// <summary>
        /// Type of the last request, used by the class choice in CreateDocument and by the
        /// permission check. OpenDocument(int) clears it and DBLoadBadanie fills it from the stored
        /// row.
        /// </summary>
        private DocumentType _documentType;

        /// <summary>
        /// The window supplies the session, database provider and dock window manager used
        /// throughout. dockWindow may be null, in which case the message helpers show nothing.
        /// </summary>
        public DocumentFactory(IBridaZaWindow bridaZaWindow, IDockWindowWithInnerWindow dockWindow)
        {
            this.bridaZaWindow = bridaZaWindow;
            this.dockWindow = dockWindow;
        }

        public IEnumerable<ITreeDataBase> GetDocuments(DocumentType docType,
            ITreeRootManager manager,
            ITreeDataBase parent,
            Func<IDockWindowWithInnerWindow, ITreeDataBase, IDocumentActionButtonActions>
                actionsGenerator)
        {
            // A new bridge is made on each call; it receives this factory's dock window and the
            // caller's generator of action buttons for each card.
            BadanieEmptyCardBridge badanieBridgeVersionSelector = new BadanieEmptyCardBridge();

            return badanieBridgeVersionSelector.FillCards(dockWindow, actionsGenerator, docType, manager, parent);
        }

        /// <summary>
        /// Entry point for requests coming from the tree. Notes go to the document library; any
        /// other type is routed by TargetId to the new-card overload or the stored-study overload.
        /// </summary>
        public void OpenDocument(DocumentOpenMode openMode, IMetadataToDocument metadata)
        {
            // With no target type there is no class to choose, so the request is dropped without a
            // message.
            if (metadata.TargetDocumentType == null)
                return;

            this._documentType = metadata.TargetDocumentType;

            // Only rows of the "document" table take this path, and of these only NOTE is handled;
            // any other type returns at the else below without opening anything.
            if (metadata.TargetDocumentType.TableName == "document")
            {
                OpenElement eventData = new OpenElement(metadata.TargetDocumentType.Name, metadata.TargetId, bridaZaWindow, (int)openMode);

                if (metadata.TargetDocumentType == DocumentType.NOTE)
                {
                    // The library opens the note controller with the create, display and edit
                    // functionalities. A Preview request is passed as EditAndParameters and any
                    // other mode as JustEdit. The cast yields null if the library returns some
                    // other object.
                    DockWindowDocumentNoteController controller = DocumentLibrary.OpenDocument(new DockWindowDocumentLibrary(typeof(DockWindowDocumentNoteController),
                                                                                             "IconEmployeeTeam",
                                                                                             eventData,
                        BridaZa.Stuff.Providers.Users.Functionalities.CreateDocuments,
                        BridaZa.Stuff.Providers.Users.Functionalities.DisplayDocument,
                        BridaZa.Stuff.Providers.Users.Functionalities.EditDocument),
                                                                                             bridaZaWindow.GetWindow() as IBridaZaWindow,
                                                                                             openMode == DocumentOpenMode.Preview ? BridaZa.Documents.Enums.OpenModeEnum.EditAndParameters :
                                                                                             BridaZa.Documents.Enums.OpenModeEnum.JustEdit) as DockWindowDocumentNoteController;

                    // Relations are added only to a note that is new on both sides: a negative
                    // TargetId and a controller whose IdDocument is still negative. Opening an
                    // existing note never adds links.
                    if (metadata.TargetId < 0 && metadata.SourcesId != null && controller != null && controller.IdDocument < 0)
                    {
                        // Each known source key with a positive id links the note to that patient,
                        // user, team or patient group as Related. For example, SourcesId
                        // {PatientId: 7, UserId: 0} links patient 7 only.
                        if (metadata.SourcesId.ContainsKey("PatientId"))
                        {
                            int id = metadata.SourcesId["PatientId"];
                            if (id > 0)
                                controller.SetPatientRelation(id, BridaZa.Documents.Enums.DocumentPersonRelationTypeEnum.Related);
                        }
                        if (metadata.SourcesId.ContainsKey("UserId"))
                        {
                            int id = metadata.SourcesId["UserId"];
                            if (id > 0)
                                controller.SetEmployeeRelation(id, BridaZa.Documents.Enums.DocumentPersonRelationTypeEnum.Related);
                        }
                        if (metadata.SourcesId.ContainsKey("EmployeeTeamId"))
                        {
                            int id = metadata.SourcesId["EmployeeTeamId"];
                            if (id > 0)
                                controller.SetEmployeeTeamRelation(id, BridaZa.Documents.Enums.DocumentPersonRelationTypeEnum.Related);
                        }
                        if (metadata.SourcesId.ContainsKey("PatientGroupId"))
                        {
                            int id = metadata.SourcesId["PatientGroupId"];
                            if (id > 0)
                                controller.SetPatientGroupRelation(id, BridaZa.Documents.Enums.DocumentPersonRelationTypeEnum.Related);
                        }
                    }
                }
                else return;

                // Activity is logged only for a note that already exists and is opened with every
                // Edit bit set and not as Preview; new notes are not logged here.
                if (metadata.TargetId > 0 && openMode != DocumentOpenMode.Preview && (openMode & DocumentOpenMode.Edit) == DocumentOpenMode.Edit)
                {
                    this.bridaZaWindow.Session.Activity.LogActivity(EnumActivity.OpenDocumentNoteEdit, new long?(metadata.TargetId));
                }
            }
            else
            {
                // A negative TargetId marks a card not yet in the database, so it goes to the
                // new-card overload with no callback and no parent. Otherwise the id names a
                // stored study.
                if (metadata.TargetId < 0)
                {
                    OpenDocument(openMode, metadata, null, null);
                }
                else
                    OpenDocument(openMode, metadata.TargetId);
            }
        }

        /// <summary>
        /// Opens a stored study by id. Patient and type are cleared because DBLoadBadanie reads the
        /// type from the database, and the patient check reads the patient from the study row. The
        /// parent field keeps its earlier value.
        /// </summary>
        public void OpenDocument(DocumentOpenMode openMode, int idBadania)
        { 
            _openMode = openMode;
            _idBadania = idBadania;
            _idPatient = null;
            _documentType = null;

            // The returned status is not used here, because the called method shows any message
            // itself.
            TaskOpenBadanieAlertWrongMode(idBadania, _openMode);
        }

        /// <summary>
        /// Creates a new card. afterOpenAction runs with the card, or with null when creation was
        /// refused, so callers must accept null.
        /// </summary>
        public void OpenDocument(DocumentOpenMode openMode, IMetadataToDocument metadata, Action<IBadanieViewModel> afterOpenAction = null, IBadanieViewModel parentBadanieViewModel = null)
        {
            _openMode = openMode;
            _idBadania = null;
            _parentBadanieViewModel = parentBadanieViewModel;
            _documentType = metadata.TargetDocumentType;

            // _idPatient is assigned only when a PatientId source is present. CreateDocument
            // passes it to SelectPatient and saves the card at once only when it has a value.
            if (metadata.SourcesId != null && metadata.SourcesId.ContainsKey("PatientId"))
            {
                int id = metadata.SourcesId["PatientId"];
                _idPatient = id;
            }

            // CreateDocuments is the functionality the permission check tests for a new card.
            IBadanieViewModel badanie = CreateDocument(Functionalities.CreateDocuments, afterOpenAction);

            if (badanie != null)
            {
                // A null result means a prompt already sits in this factory's dock window or no
                // patient was chosen, so no new window is added.
                DockWindow dockWindow = new DockWindow(badanie);
                this.bridaZaWindow.DockWindowManager.AddDockWindow(dockWindow);

                bridaZaWindow.DockWindowManager.ShowAndActivateDockWindow(dockWindow);
            }

            if (afterOpenAction != null)
                afterOpenAction(badanie);
        }

        /// <summary>
        /// Builds the view model for _documentType in _openMode. The guards run in this order:
        /// inactive patient, missing id for Edit, permission, stored version. Any refusal shows a
        /// prompt and returns null. func is used only by the permission check.
        /// </summary>
        private IBadanieViewModel CreateDocument(Functionalities func, Action<IBadanieViewModel> afterOpenAction = null)
        {
            IBadanieViewModel document = null;

            // This cast sits outside the try block, so a window that is not a MainWindow throws to
            // the caller instead of becoming a message.
            MainWindow mw = (MainWindow)bridaZaWindow;

            // An inactive patient gets no new document and none opened for editing; a preview
            // (the ReadOnly bit) is let through.
            if (IsEditOpening(_openMode))
            {
                if (CheckIfPatientIsHiddenAndShowMessage())
                    return null;
            }
            // A mode holding every Edit bit needs an existing study id. For example, Edit with
            // _idBadania null or -1 is refused with the message that the document does not exist.
            if ((_openMode & DocumentOpenMode.Edit) == DocumentOpenMode.Edit && (!_idBadania.HasValue || _idBadania.Value < 0))
            {
                ShowMessageBoxWithOKButton("Nie można otworzyć dokumentu, który nie istnieje.");
                return null;
            }

            // CheckParameter puts its own prompt in the dock window, so no message is shown here.
            if (!CheckParameter(_documentType, func, afterOpenAction))
                return null;

            try
            {
                using (new WaitCursor())
                {
                    // Without a stored row (a new card, or an id with no row) the version stays
                    // NewDocumentVersion, so a new card gets the newest class of its type.
                    int dbVersion = BadanieViewModel.NewDocumentVersion;
                    if (_idBadania != null)
                    {
                        badanieDataSet.badaniaDataTable badaniaData = new badanieDataSet.badaniaDataTable();
                        using (IDatabaseUse use = bridaZaWindow.DatabaseProvider.DatabaseUseFactory.Use())
                        {
                            badaniaTableAdapter badaniaTA = new badaniaTableAdapter { Connection = use.Connection };
                            badaniaTA.FillByIdBadania(badaniaData, _idBadania.Value);
                        }
                        // A row whose badanie_wersja is not an int, such as DBNull, counts as
                        // version 0 and so selects the oldest class of every versioned type.
                        if (badaniaData.DefaultView.Count > 0)
                        {
                            object verObj = badaniaData.DefaultView[0].Row["badanie_wersja"];
                            if (verObj is int)
                            {
                                int ver = (int)verObj;
                                dbVersion = ver;
                            }
                            else
                                dbVersion = 0;
                        }
                    }

                    ///---sprawdzamy czy dokument w bazie jest utworzony w nowszym programie, bo nie można go otworzyć
                    if (dbVersion > 13)
                    {
                        // Versions above 13 are refused. Unlike the other refusals, this one uses
                        // a system MessageBox instead of a dock window prompt; the WaitCursor ends
                        // with its using block as the method returns.
                        MessageBox.Show("Dokument został utworzony w nowszej wersji programu.\n\nAby go przeglądać należy zaktualizować program.",
                        "Otwieranie badania", MessageBoxButton.OK, MessageBoxImage.Information);
                        return null;
                    }

                    // Types with several stored versions pick their class by the version read
                    // above: KORP splits at 5, KOZE at 10, KOGS and PTSF at 11, KTGS at 9 and 13.
                    // For example, a KTGS row of version 10 fails dbVersion < 9, passes < 13 and
                    // gets BadanieKartaGS_2.
                    if (_documentType == DocumentType.KORP)
                    {
                        if (dbVersion < 5)
                            document = new BridaZa.DataGov.KORP.Version.BadanieKORP(mw, _openMode, _idBadania);
                        else
                            document = new BridaZa.DataGov.BadanieKORP(mw, _openMode, _idBadania);
                    }
                    else if (_documentType == DocumentType.KOZE)
                    {
                        if (dbVersion < 10)
                            document = new BridaZa.Documents.Studies.StudyKOZE.v1.BadanieKOZE(mw, _openMode, _idBadania);
                        else
                            document = new BridaZa.Documents.Studies.StudyKOZE.BadanieKOZE(mw, _openMode, _idBadania);
                    }
                    else if (_documentType == DocumentType.KOLD)
                    {
                        document = new BadanieKOLD(mw, _openMode, _idBadania);
                    }
                    else if (_documentType == DocumentType.KOGS)
                    {
                        if (dbVersion < 11)
                            document = new BadanieKOGS_1(mw, _openMode, _idBadania);
                        else
                            document = new BridaZa.DataGov.KOGS.BadanieKOGS(mw, _openMode, _idBadania);
                    }
                    else if (_documentType == DocumentType.KOSF)
                    {
                        document = new BadanieKOSF(mw, _openMode, _idBadania);
                    }
                    else if (_documentType == DocumentType.DJ)
                    {
                        document = new BadanieKODJ(mw, _openMode, _idBadania);
                    }
                    else if (_documentType == DocumentType.KOJR)
                    {
                        document = new BadanieKOJR(mw, _openMode, _idBadania);
                    }
                    else if (_documentType == DocumentType.KOKW)
                    {
                        document = new BadanieKartaW(mw, _openMode, _idBadania);
                    }
                    else if (_documentType == DocumentType.KTGS)
                    {
                        // Card types that live inside another card receive the parent cast to
                        // BadanieViewModel; a parent of any other type arrives as null.
                        if (dbVersion < 9)
                            document = new BadanieKartaGS_1(mw, _openMode, _idBadania, _parentBadanieViewModel as BadanieViewModel);
                        else if (dbVersion < 13)
                            document = new BadanieKartaGS_2(mw, _openMode, _idBadania, _parentBadanieViewModel as BadanieViewModel);
                        else
                            document = new BadanieKartaGS(mw, _openMode, _idBadania, _parentBadanieViewModel as BadanieViewModel);
                    }
                    else if (_documentType == DocumentType.KOJD_AFA)
                    {
                        document = new BadanieKOJD(mw, _openMode, _idBadania);
                    }
                    else if (_documentType == DocumentType.PTSF)
                    {
                        if (dbVersion < 11)
                            document = new BridaZa.DataGov.KOSF.Versions.TherapyProgramKOSF_1(mw, _openMode, _idBadania, _parentBadanieViewModel as BadanieViewModel);
                        else
                            document = new BridaZa.DataGov.TherapyProgramKOSF(mw, _openMode, _idBadania, _parentBadanieViewModel as BadanieViewModel);
                    }
                    else if (_documentType == DocumentType.PTLD)
                    {
                        document = new TherapyProgramKOLD(mw, _openMode, _idBadania, _parentBadanieViewModel as BadanieViewModel);
                    }
                    else if (_documentType == DocumentType.PTRP)
                    {
                        document = new TherapyProgramKORP(mw, _openMode, _idBadania, _parentBadanieViewModel as BadanieViewModel);
                    }
                    else if (_documentType == DocumentType.PTGS)
                    {
                        document = new TherapyProgramKOGS(mw, _openMode, _idBadania, _parentBadanieViewModel as BadanieViewModel);
                    }
                    else if (DocumentType.IsInGroup(_documentType, DocumentTypeGroup.Orzeczenia))
                    {
                        // Every type in the Orzeczenia group shares one class, which receives the
                        // type itself along with the language dictionary.
                        document = new OrzeczenieOpinia(LanguageDict.Instance, mw, _openMode, _documentType, _idBadania);
                    }
                    else
                    {
                        // Any type not matched above is refused with its name in the message; the
                        // ?. keeps a null type from throwing.
                        ShowMessageBoxWithOKButton("Ta wersja programu nie obsługuje tego typu badania: " + _documentType?.ToString());
                        return null;
                    }

                    //eventy zostaną wywołane wcześniej, nim zostanie stworzone drzewo, dlatego trzeba manualnie zalogować aktywność
                    if (_openMode != DocumentOpenMode.Preview && (_openMode & DocumentOpenMode.Edit) == DocumentOpenMode.Edit)
                        mw.Session.Activity.LogActivity(EnumActivity.OpenStudyEdit, _idBadania);
                }
            }
            catch (Exception e)
            {
                // Any exception from the version read or from a constructor becomes a message in
                // the dock window and a null result.
                ShowMessageBoxWithOKButton(e.Message);
                return null;
            }

            // A new document with no parent document takes its patient (none, -1, from the
            // add-study screen: its row and card rows are made the same way and the patient's card
            // makes the patient on the first save); quick save only for a patient given. If the
            // patient is not selected, the result is null and no window opens.
            if (_idBadania == null && this._parentBadanieViewModel == null)
            {
                if (!document.SelectPatient(_idPatient ?? -1))
                    document = null;
                else if (_idPatient != null)
                    document = SaveNewDocument(document);
            }

            // Runs on every card that got this far, new or loaded, after the patient step above.
            if (document != null)
                document.AfterCreationAfterSelectPatient();

            return document;
        }

        /// <summary>
        /// Returns true, after showing a message, when the card's patient is marked hidden. The
        /// patient comes from _idPatient, or for a stored study from its row. For example, with
        /// _idPatient null and _idBadania 42, row 42 is read, its id_pacjenta 7 is taken, and
        /// patient 7 is checked.
        /// </summary>
        private bool CheckIfPatientIsHiddenAndShowMessage()
        {
            // _idPatient is a long, and it is narrowed to int because the table adapters here take
            // int ids.
            int patientId = (int)(_idPatient ?? -1);

            if (patientId < 0 && _idBadania != null && _idBadania >= 0)
            {
                badanieDataSet.badaniaDataTable badania = new BridaZa.Documents.badanieDataSet.badaniaDataTable();
                using (IDatabaseUse use = bridaZaWindow.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    badaniaTableAdapter badaniaTA = new badaniaTableAdapter
                    {
                        Connection = use.Connection
                    };
                    badaniaTA.FillByIdBadania(badania, _idBadania.Value);
                    if (badania.Count > 0)
                        patientId = badania[0].id_pacjenta;
                }
            }

            // When no patient is known (a new card with no PatientId), there is nothing to check
            // and the opening goes on.
            if (patientId >= 0)
            {
                BridaZa.Documents.badanieDataSet.pacjenciDataTable pacjenci = new BridaZa.Documents.badanieDataSet.pacjenciDataTable();

                using (IDatabaseUse use = bridaZaWindow.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    pacjenciTableAdapter pacjenciTA = new pacjenciTableAdapter
                    {
                        Connection = use.Connection
                    };
                    pacjenci = pacjenciTA.GetDataById(patientId);
                }
                // Only an existing patient row with hidden set causes a refusal; a missing row
                // lets the opening go on.
                if (pacjenci.Count > 0 && pacjenci[0].hidden)
                {
                    ShowMessageBoxWithOKButton($"Pacjent {pacjenci[0].imie} {pacjenci[0].nazwisko} jest nieaktywny.\n\nDokument {_documentType} nie może zostać utworzony, otwarty w trybie edycji.");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the current user's right for dt and func, and puts a prompt in dockWindow when
        /// the right is refused. Thread.CurrentPrincipal must be a UserPrincipal, since both casts
        /// throw otherwise.
        /// </summary>
        private bool CheckParameter(DocumentType dt, Functionalities func, Action<IBadanieViewModel> afterOpenAction = null)
        {
            
            IBridaZaPrincipal _identity = (IBridaZaPrincipal)Thread.CurrentPrincipal;
            IUserIdentity _UserIdentity = (IUserIdentity)_identity.Identity;
            // Deny, OnlyPreview and LackLicense stop the opening and put a prompt in the dock
            // window. Any other result lets it go on. A preview is checked with its open mode, so a
            // lacking licence lets it through, as the licence prompt below offers it.
            var permissionKod = ((UserPrincipal)_identity).HasPermissionForBadanie(dt, func, _openMode);
            // The switch handles LackRole, LackCertificate and LackLicense; any other result falls
            // through to return true.
            switch (permissionKod)
            {
                // The role prompt has only an OK button, and closing it restores lastContent.
                case PermissionType.LackRole:
                    MessageBoxVM msg = new MessageBoxVM(LanguageDict.GetTextPath("txt.BridaZa.Documents.List.Errors.", "EditDocument.LackRole"),
                        LanguageDict.GetTextPath("txt.BridaZa.Documents.List.Errors.", "EditDocument.LackRole.Title"),
                       MessageBoxButton.OK);
                    msg.ButtonAction += MsgBox_ButtonActionClose;
                    dockWindow.InnerWindow = msg;
                    return false;
                case PermissionType.LackCertificate:
                    // A missing certificate is passed over when the user may display the study
                    // type that dt converts to. Otherwise the certificate view model is shown, and
                    // its callback can retry through MsgBox_ButtonActionReopen with the same
                    // afterOpenAction.
                    if (((UserPrincipal)_identity).HasPermissionForBadanie(DocumentType.ConvertToStudy(dt), Functionalities.DisplayDocument) == PermissionType.Access)
                    {
                        break;//pozwolenie jest tylko dla orzeczeń
                    }
                    LackCertificateViewModel lackCert = new LackCertificateViewModel(dockWindow, dt, (bool re) => MsgBox_ButtonActionReopen(re, afterOpenAction));
                    dockWindow.InnerWindow = lackCert;
                    return false;
                case PermissionType.LackLicense:
                    // For a stored study, the licence prompt offers Yes/No, and Yes reopens the
                    // study in Preview through MsgBox_ButtonActionYesNo. A new card gets only OK,
                    // since nothing is stored yet to preview.
                    if (_idBadania != null && _idBadania.Value >= 0)
                    {
                        msg = new MessageBoxVM(LanguageDict.GetTextPath("txt.BridaZa.Documents.List.Errors.", "EditDocument.LackLicence.PreviewMode"),
                        LanguageDict.GetTextPath("txt.BridaZa.Documents.List.Errors.", "EditDocument.LackLicence.Title"),
                       MessageBoxButton.YesNo);
                        msg.ButtonAction += MsgBox_ButtonActionYesNo;
                    }
                    else
                    {
                        msg = new MessageBoxVM(LanguageDict.GetTextPath("txt.BridaZa.Documents.List.Errors.", "EditDocument.LackLicence"),
                            LanguageDict.GetTextPath("txt.BridaZa.Documents.List.Errors.", "EditDocument.LackLicence.Title"),
                           MessageBoxButton.OK);
                        msg.ButtonAction += MsgBox_ButtonActionClose;
                    }
                    dockWindow.InnerWindow = msg;
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Gives a new card its first save and its edit lock when a patient was supplied. A card
        /// without a row gets one for _idPatient, and that call casts the card to BadanieViewModel.
        /// </summary>
        private IBadanieViewModel SaveNewDocument(IBadanieViewModel badanie)
        {
            if (badanie.CurrentBadanieRow == null)
                (badanie as BadanieViewModel).CreateNewBadanieRow(_idPatient);

            // Only a row whose Id is an int below zero (not yet stored) is saved. A failed save
            // returns the card unsaved and unlocked. After a successful save, the lock is taken on
            // the row's Id as it stands after the save.
            if (badanie.CurrentBadanieRow["Id"] is int id)
            {
                if (id < 0)
                {
                    //szybki zapis w nowym badaniu

                    //zapisz
                    if (!badanie.CheckAndSaveBadanieWithMessages())
                        return badanie;

                    //blokada nowego
                    bridaZaWindow.Session.CheckDocumentAndBlockIt((int)badanie.CurrentBadanieRow["Id"], "badania", false);
                }
            }
            return badanie;
        }

        /// <summary>
        /// Swaps the dock window's content for an OK message and saves the replaced content in
        /// lastContent, which the close handler puts back. With no dock window the message is
        /// dropped.
        /// </summary>
        private void ShowMessageBoxWithOKButton(string text)
        {
            if (this.dockWindow == null)
                return;

            this.lastContent = dockWindow.InnerWindow;
            var MsgBox = new MessageBoxVM(text,
                "Dokument", MessageBoxButton.OK);
            MsgBox.ButtonAction += MsgBox_ButtonActionClose;
            dockWindow.InnerWindow = MsgBox;
        }

        /// <summary>
        /// Works like the OK version but with Yes/No buttons. Yes reopens _idBadania in Preview, so
        /// this is used only where a study id is set: the BlockedByAnotherUser branch reached
        /// through OpenDocument(int).
        /// </summary>
        private void ShowMessageBoxWithYesNoButton(string text)
        {
            if (this.dockWindow == null)
                return;

            this.lastContent = dockWindow.InnerWindow;
            MessageBoxVM MsgBox = new MessageBoxVM(text,
            "Dokument", MessageBoxButton.YesNo);
            MsgBox.ButtonAction += MsgBox_ButtonActionYesNo;
            dockWindow.InnerWindow = MsgBox;
        }

        /// <summary>
        /// Callback of the certificate prompt. After restoring the content, a true answer repeats
        /// the last request from the stored fields. A stored study is reopened by id with the
        /// stored mode; a new card is reopened from fresh metadata with TargetId -1 and the stored
        /// patient.
        /// </summary>
        private void MsgBox_ButtonActionReopen(bool reopen, Action<IBadanieViewModel> afterOpenAction)
        {
            dockWindow.InnerWindow = this.lastContent;
            if (reopen)
            {
                if (_idBadania != null)
                    OpenDocument(_openMode, _idBadania.Value);
                else
                {
                    //stwórz nowe orzeczenie
                    var metadata = new PatientDocumentMetadata(_documentType, -1);
                    if (_idPatient != null)
                        metadata.SourcesId["PatientId"] = (int)_idPatient.Value;

                    // The new card is requested in Preview mode rather than _openMode, with the
                    // parent and the callback passed along.
                    OpenDocument(DocumentOpenMode.Preview, metadata, afterOpenAction, _parentBadanieViewModel);

                }
            }
        }
        /// <summary>
        /// Both places that attach this handler do so only when _idBadania has a value, which
        /// .Value needs.
        /// </summary>
        private void MsgBox_ButtonActionYesNo(object sender, MessageBoxResultReturn e)
        {
            dockWindow.InnerWindow = this.lastContent;
            if (e.Result == MessageBoxResult.Yes)
                OpenDocument(DocumentOpenMode.Preview, _idBadania.Value);
        }

        private void MsgBox_ButtonActionClose(object sender, MessageBoxResultReturn e)
        {
            dockWindow.InnerWindow = this.lastContent;
        }

        #region Task
        #region Task - ładowanie z bazy danych

        /// <summary>
        /// An opening for editing: any mode without the ReadOnly bit that a preview carries (Edit and
        /// its other names, New). It takes the lock, needs the edit right and is refused on a
        /// document another user protects or of an inactive patient; a preview does none of these.
        /// </summary>
        internal static bool IsEditOpening(DocumentOpenMode mode) => (mode & DocumentOpenMode.Preview) != DocumentOpenMode.Preview;

        /// <summary>
        /// Reads the study's type code first, because CreateDocument chooses the class by
        /// _documentType. It then tests EditDocument or DisplayDocument, depending on whether
        /// OpenMode is an edit opening.
        /// </summary>
        private IBadanieViewModel DBLoadBadanie(int idBadania, DocumentOpenMode OpenMode)
        {
            using (IDatabaseUse use = this.bridaZaWindow.DatabaseProvider.DatabaseUseFactory.Use())
            {
                badaniaTableAdapter badTA = new badaniaTableAdapter
                {
                    Connection = use.Connection
                };
                _documentType = DocumentType.GetDocumentType((string)badTA.GetTypBadania(idBadania));
            }

            this._idBadania = idBadania;
            return this.CreateDocument(IsEditOpening(OpenMode) ? Functionalities.EditDocument : Functionalities.DisplayDocument);
        }

        /// <summary>
        /// Zwraca id założonego badania danego pacjenta 
        /// </summary>
        public int? FindDocumentsByUserAndType(long? patient, DocumentType documentType)
        {
            if (patient == null)
                return null;

            BridaZa.Documents.badanieDataSet.badaniaDataTable dataStudy = new BridaZa.Documents.badanieDataSet.badaniaDataTable();
            using (IDatabaseUse use = this.bridaZaWindow.DatabaseProvider.DatabaseUseFactory.Use())
            {
                badaniaTableAdapter taStudy = new badaniaTableAdapter
                {
                    Connection = use.Connection
                };
                // The query takes the patient narrowed to int and the type's Code. The result is
                // the id of the first row returned, or null when there are no rows.
                taStudy.FillByIdPatientStudyIsWToku(dataStudy, (int)patient, documentType.Code);
            }
            var study = dataStudy.FirstOrDefault();
            if (study != null)
                return study.id;
            return null;
        }
        /// <summary>
        /// Zadanie ładowania karty dla pacjentów
        /// </summary>
        private ISessionDataStatus TaskOpenBadanie(int idBadania, DocumentOpenMode OpenMode = DocumentOpenMode.Preview)
        {
            //---ładowanie badań ogólnych
            using (new WaitCursor())
            {
                BadanieViewModel badanie = null;
                // A study already shown in a dock window is not loaded twice. Its window is
                // brought to the front, and the status tells the caller whether the two modes
                // agree.
                DockWindow dockWindow = FindBadanieDockWindow(idBadania);

                if (dockWindow != null)//karta jest już otwarta, więc pokazuję ją na wierzchu
                {
                    this.bridaZaWindow.DockWindowManager.ShowAndActivateDockWindow(dockWindow);
                    badanie = dockWindow.Content as BadanieViewModel;
                    // Previous is returned only for a ready card whose edit-ness differs from the
                    // request, for example a card open for edit when Preview is asked; otherwise
                    // the result is Open.
                    if (badanie != null && badanie.BadanieState == BadanieStatus.ReadyToCheckState)
                    {
                        //lecz ma inny tryb otwarcia niż obecny to trzeba odświeżyć badanie
                        if (IsEditOpening(badanie.OpenMode) != IsEditOpening(OpenMode))
                        {
                            return new SessionDataStatus(SessionDataStatusEnum.Previous, "");
                        }
                    }
                    return new SessionDataStatus(SessionDataStatusEnum.Open, "");
                }

                //-----------------------------otwiera nowy dokument-----------------------------------------
                bridazaDataSet.badaniaDataTable dtBadania = new bridazaDataSet.badaniaDataTable();
                using (IDatabaseUse use = this.bridaZaWindow.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    BridaZa.bridazaDataSetTableAdapters.badaniaTableAdapter taBadania = new BridaZa.bridazaDataSetTableAdapters.badaniaTableAdapter
                    {
                        Connection = use.Connection
                    };
                    // The read uses the field _idBadania, not the parameter. The path through
                    // OpenDocument(int) sets both to the same id before this runs.
                    taBadania.FillByIdBadania(dtBadania, _idBadania.Value);
                }
                // The current identity must be a KomIdentity; its Id is compared with the
                // protecting user below.
                KomIdentity _currentUser = (KomIdentity)Thread.CurrentPrincipal.Identity;

                if (dtBadania.Count > 0)
                {
                    using (IDatabaseUse use = this.bridaZaWindow.DatabaseProvider.DatabaseUseFactory.Use())
                    {
                        BridaZa.bridazaDataSetTableAdapters.pacjenciTableAdapter pacjenciOD = new BridaZa.bridazaDataSetTableAdapters.pacjenciTableAdapter
                        {
                            Connection = use.Connection
                        };
                        // A positive value from PatientIsHidden marks the patient inactive.
                        // ForceEditOnInactivePatient is then added to the local mode that
                        // DBLoadBadanie receives.
                        object isInactiveObj = pacjenciOD.PatientIsHidden(dtBadania[0].id_pacjenta);
                        if (isInactiveObj is int inactive && inactive > 0)
                        {
                            OpenMode |= DocumentOpenMode.ForceEditOnInactivePatient;
                        }
                    }
                }

                // A hidden study row stops here with Deleted before any lock is taken, and the
                // caller then shows the deleted message.
                if (dtBadania.Count > 0 && dtBadania.Rows[0]["hidden"] is bool propObj && propObj)
                {
                    if ((OpenMode & DocumentOpenMode.Edit) != DocumentOpenMode.Edit)
                    {
                        OpenMode |= DocumentOpenMode.Edit;
                    }
                    return new SessionDataStatus(SessionDataStatusEnum.Deleted, "");
                }


                if (dtBadania.Count > 0)
                {
                    if (dtBadania.Rows[0]["id_userProtected"] is int obj)
                    {
                        // Protection by another user blocks an opening for editing; a preview
                        // goes on to load. "???" stands in when the protecting user no longer
                        // exists.
                        if (obj != _currentUser.Id)
                        {
                            if (IsEditOpening(OpenMode))
                            {
                                BridaZa.Authentication.DataSets.uzytkownicyDataTable dsUser = new BridaZa.Authentication.DataSets.uzytkownicyDataTable();
                                using (IDatabaseUse use = this.bridaZaWindow.DatabaseProvider.DatabaseUseFactory.Use())
                                {
                                    BridaZa.Authentication.DataSetsTableAdapters.uzytkownicyTableAdapter taOpenner = new BridaZa.Authentication.DataSetsTableAdapters.uzytkownicyTableAdapter
                                    {
                                        Connection = use.Connection
                                    };
                                    taOpenner.FillById(dsUser, obj);
                                }
                                string sOpenner = "???";
                                if (dsUser.Count > 0)
                                {
                                    sOpenner = dsUser[0].Imie + " " + dsUser[0].Nazwisko;
                                }
                                // The status built here carries the protection text, which
                                // TaskOpenBadanieAlertWrongMode places above its preview offer.
                                return new SessionDataStatus(SessionDataStatusEnum.BlockedByAnotherUser, LanguageDict.GetText("txtOpenStudyIsProtected", sOpenner));
                            }
                        }
                    }
                }

                ISessionDataStatus sessionDataStatus = null;

                //sprawdzamy czy badanie nie jest edytowane przez innego, czy nie jest usunięte.
                if (IsEditOpening(OpenMode))
                {
                    // Edit openings take the lock on the study in the badania table. A lock held
                    // by someone else becomes BlockedByAnotherUser with that user's name in the
                    // text; Deleted and Exception are returned unchanged. Any other result goes on
                    // to load.
                    sessionDataStatus = bridaZaWindow.Session.CheckDocumentAndBlockIt(idBadania, "badania", false);

                    switch (sessionDataStatus.Status)
                    {
                        case SessionDataStatusEnum.BlockedByAnotherUser:
                            return new SessionDataStatus(SessionDataStatusEnum.BlockedByAnotherUser, "Zestaw dokumentów jest aktualnie edytowany przez " + sessionDataStatus.UserName + " i nie można go edytować.");
                        case SessionDataStatusEnum.Deleted:
                        case SessionDataStatusEnum.Exception:
                            return sessionDataStatus;
                    }
                }
                else
                {
                    // A preview takes no lock and reports New.
                    sessionDataStatus = new SessionDataStatus(SessionDataStatusEnum.New, "");
                }

                try
                {
                    // DBLoadBadanie returns null when CreateDocument refuses, for example for an
                    // inactive patient or a missing permission; that case is handled below, not by
                    // the catch.
                    badanie = (BadanieViewModel)this.DBLoadBadanie(idBadania, OpenMode);
                }
                catch (Exception ee)
                {
                    LogFile.Report(System.Diagnostics.TraceEventType.Error, ee);
                    // badanie is still null whenever the load or the cast throws, so the lock is
                    // released and Exception is returned with the error text.
                    if (badanie == null)
                    {
                        bridaZaWindow.Session.UnBlockStudy(idBadania, "badania");
                        return new SessionDataStatus(SessionDataStatusEnum.Exception, ee.Message);
                    }
                }

                if (badanie != null)
                {
                    // The window is added before validation so that a validation message can sit
                    // inside it. The message stores the window as its Parameter for
                    // MsgBox_ButtonAction.
                    DockWindow dwd = new DockWindow(badanie);
                    this.bridaZaWindow.DockWindowManager.AddDockWindow(dwd);
                    bridaZaWindow.DockWindowManager.ShowAndActivateDockWindow(dwd);

                    string msg = badanie.LoadValidateData();
                    if (msg.Length > 0)
                    {
                        MessageBoxVM MsgBox = new MessageBoxVM(msg, "Otwieranie",
                        MessageBoxButton.OK);
                        MsgBox.ButtonAction += MsgBox_ButtonAction;
                        MsgBox.Parameter = dwd;

                        dwd.InnerWindow = MsgBox;
                    }

                    // AnalysisCards runs whether or not a validation message was shown.
                    badanie.AnalysisCards();
                }
                else if (IsEditOpening(OpenMode))
                    bridaZaWindow.Session.UnBlockStudy(idBadania, "badania");

                // The status returned is the lock result for an edit opening or New for a preview,
                // even when the card was refused. A refused edit opening has already had its lock
                // released just above.
                return sessionDataStatus;
            }
        }

        /// <summary>
        /// Clears only the dock window carried as the message's Parameter, and only on OK.
        /// </summary>
        private void MsgBox_ButtonAction(object sender, MessageBoxResultReturn e)
        {
            if (e.Parameter is DockWindow dwd)
            {
                if (e.Result == MessageBoxResult.OK)
                    dwd.InnerWindow = null;
            }
        }

        /// <summary>
        /// Otwiera badanie i wyświetla komunikat zależny od wyniku otwarcia
        /// </summary>
        public ISessionDataStatus TaskOpenBadanieAlertWrongMode(int idBadania, DocumentOpenMode OpenMode = DocumentOpenMode.Preview)
        {
            ISessionDataStatus sessionDataStatus = TaskOpenBadanie(idBadania, OpenMode);

            // Only Blocked, Deleted and Previous show a message. Open, New and Exception return
            // without one, so a load failure is only written to the log file.
            switch (sessionDataStatus.Status)
            {
                case SessionDataStatusEnum.BlockedByAnotherUser:
                    // The status text is followed by the offer to open in preview; Yes reopens the
                    // study in Preview through MsgBox_ButtonActionYesNo.
                    ShowMessageBoxWithYesNoButton(sessionDataStatus.UserName + "\n\n" + LanguageDict.GetText("txtOpenStudyOpenInPreviewMode"));
                    break;
                case SessionDataStatusEnum.Deleted:
                    ShowMessageBoxWithOKButton(LanguageDict.GetText("txtOpenStudyIsDelete"));
                    break;
                case SessionDataStatusEnum.Previous:
                    // Previous means the open card's edit-ness differs from the request: a preview
                    // request meets a card open for edit, and an edit request meets a card open in
                    // preview.
                    if (!IsEditOpening(OpenMode))
                    {
                        ShowMessageBoxWithOKButton("Ten zestaw dokumentów został wcześniej otwarty do edycji.\n\n" +
                            "Jeśli chcesz go przeglądać to zamknij i otwórz ponownie w trybie podglądu.");
                    }
                    else
                    {
                        ShowMessageBoxWithOKButton("Ten zestaw dokumentów został wcześniej otwarty w trybie podglądu.\n\n" +
                            "Jeśli chcesz go edytować to zamknij i otwórz ponownie w trybie edycji.");
                    }
                    break;

            }
            return sessionDataStatus;
        }

        #endregion
        #region Task - szukanie okna badania wśród otwartych okien

        /// <summary>
        /// Returns the first dock window whose content, or that content's OwnerDockWindow, is a
        /// BadanieViewModel with this id, or null if none. A window whose content belongs to a card
        /// through OwnerDockWindow therefore also counts.
        /// </summary>
        private DockWindow FindBadanieDockWindow(int idBadania)
        {
            foreach (DockWindow dw in bridaZaWindow.DockWindowManager.DockWindowList)
            {
                BadanieViewModel badania = dw.Content as BadanieViewModel;
                if (badania == null && dw.Content.OwnerDockWindow != null)
                    badania = dw.Content.OwnerDockWindow as BadanieViewModel;

                if (badania != null && badania.IdBadania == idBadania)
                {
                    return dw;
                }
            }
            return null;
        }
        #endregion

        #endregion
    }
}
