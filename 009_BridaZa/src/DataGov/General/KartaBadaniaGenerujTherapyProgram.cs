/*
 * A tab card on a study that either creates a child document of a configured type (a therapy
 * program) or opens the one that already exists. The constructor sets the tab title through
 * SetTitle, which checks the database for a child row with the type's code and checks whether a
 * remembered dock window is still open. Each time the card is shown, PrepareBadanieContent picks a
 * panel: a blocking message, a certificate/permission panel, a create prompt wired to
 * btWygeneruj_Click, or an open panel wired to _tabRef_Click. GenerateTherapyProgram saves a new
 * study, checks permission, then activates, reopens or creates the document. AfterOpen and
 * _tabRef_Click store the hosting window in _dockWindowWithPT, and later checks read that field.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DalbeBex.Content.DockWindows;
using DalbeBex.Controls;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa;
using BridaZa.DataGov.BadanieContent;
using BridaZa.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using badaniaTableAdapter = BridaZa.Documents.badanieDataSetTableAdapters.badaniaTableAdapter;
using pacjenciTableAdapter = BridaZa.bridazaDataSetTableAdapters.pacjenciTableAdapter;
using BridaZa.Documents.Features.Trees.Metadatas;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using BridaZa.Documents.General.Extensions;
using BridaZa.Documents.General.Interface;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.MainContentGov;
using BridaZa.MainContentGov.Badania;
using BridaZa.MainContentGov.Badania.Utility.Model;
using BridaZa.MainContentGov.Badania.Utility.Model.Manager;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Stuff.Services.Primitive;
using BridaZa.Stuff.Services.Session;
using BridaZa.bridazaDataSetTableAdapters;

namespace BridaZa.DataGov.General
{
    public class KartaBadaniaGenerujTherapyProgram : BridaZa.Documents.General.KartaBadania, BridaZa.Documents.General.Interface.IKartaGeneral, BridaZa.Documents.General.Interface.ICard
    {
        /// <summary>
        /// Its Code is matched against each child row's typ_badania, and every permission check
        /// here is made for this type.
        /// </summary>
        private readonly DocumentType _createTypeTerapia;
        /// <summary>
        /// Starts as the study's open mode; Cert_PropertyChanged adds the Preview flag when the
        /// certificate panel ends with a cancel status.
        /// </summary>
        private DocumentOpenMode TherapyOpenMode;
        /// <summary>
        /// Dock window hosting the generated or opened child document. It counts as open only while
        /// DockWindowManager.DockWindowList still contains it.
        /// </summary>
        protected DockWindow _dockWindowWithPT = null;
        /// <summary>
        /// Prefix of a language key; GetDocumentFullName and GetDocumentShortName append "Short" to
        /// it.
        /// </summary>
        public readonly string documentPrefixName;
        /// <summary>
        /// Key for the create prompt's attention text; it is protected and not readonly, so derived
        /// cards may replace it.
        /// </summary>
        protected string langShortCreate = "txtTherapyProgramCreateInfo";

        public KartaBadaniaGenerujTherapyProgram(BadanieViewModel badanie, DocumentType createTypeBadanie, string docPrefixName = "txtTherapyProgramTitle")
          : base(badanie, "Generuj", "", 0)
        {
            this.documentPrefixName = docPrefixName;
            this._createTypeTerapia = createTypeBadanie;
            this.TherapyOpenMode = badanie.OpenMode;
            // SetTitle is virtual and runs inside the constructor, so an override executes before
            // any derived constructor body. It also queries the database at construction time.
            this.SetTitle();
            this.HasDBStructure = false;
        }

        /// <summary>
        /// Returns true when the database holds a child row of the configured type, reporting that
        /// row's status. Otherwise it returns true when the remembered window is listed at an index
        /// above zero, reporting that window's study status.
        /// </summary>
        public bool HasTherapyProgram(out string status)
        {
            status = null;
            // With no study or no current row, status stays null and the result is false.
            if (this.Badanie?.CurrentBadanieRow == null)
            {
                return false;
            }
            badanieDataSet.badaniaDataTable table = new badanieDataSet.badaniaDataTable();
            using (IDatabaseUse use = this.Badanie.DatabaseProvider.DatabaseUseFactory.Use())
            {
                new badaniaTableAdapter() { Connection = use.Connection }.FillDataByBadanieParent(table, ((int)this.Badanie.CurrentBadanieRow["id"]));
            }
            foreach (DataRow row in table.Rows)
            {
                // A DBNull typ_badania gives an empty string and a missing value gives null;
                // neither equals a type code, so such rows are skipped.
                if (this._createTypeTerapia.Code.Equals(row["typ_badania"]?.ToString()))
                {
                    status = row["status"]?.ToString();
                    // The first matching row wins, even if later rows of the same type exist.
                    return true;
                }
            }
            if (this._dockWindowWithPT != null && this.Badanie.MainWindowRef.DockWindowManager.DockWindowList.IndexOf(this._dockWindowWithPT) > 0)
            {
                // If the window content is not a study, status stays null but the result is still
                // true.
                if (this._dockWindowWithPT.Content is BadanieViewModel bdw)
                {
                    status = bdw.CurrentBadanieRow?["status"]?.ToString();
                }
                return true;
            }
            return false;
        }

        public override DocumentOpenStatus IsReadOnly
        {
            get
            {
                return DocumentOpenStatus.Update;
            }
        }

        private PermissionType CheckPermission(Functionalities func, string cancelButtonName = null)
        {
            // The cast throws InvalidCastException if the thread principal is not a KomPrincipal.
            PermissionType permissionType = ((KomPrincipal)Thread.CurrentPrincipal).HasPermissionForBadanie(this._createTypeTerapia, func, this.Badanie.OpenMode);
            return permissionType;
        }

        private void PrepareBadanieContent()
        {
            // A non-null message means the study blocks creation. The panel is chosen from the
            // message and the study state.
            string checkFinishMsg = this.Badanie.CheckStudyIsFinish(this.Badanie.TypBadaniaString + "‑PT");
            if (checkFinishMsg != null)
            {
                if (this.Badanie.BadanieState != BadanieStatus.New)
                {
                    // Only a new study shows the returned message; any other state replaces it
                    // with the generic "not required" text.
                    base.BadanieContent = new BCC_MessageBox(DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtTherapyProgramNotRequest"));
                    return;
                }
                base.BadanieContent = new BCC_MessageBox(checkFinishMsg);
                return;
            }
            else
            {
                badanieDataSet.badaniaDataTable dt = new badanieDataSet.badaniaDataTable();
                using (IDatabaseUse use = this.Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    new badaniaTableAdapter() { Connection = use.Connection }.FillDataByBadanieParent(dt, this.Badanie.CurrentBadanieRow.id);
                }
                // The database is checked only when no remembered window is open. If the window is
                // open, or a matching child row exists, execution falls through to the open panel
                // below.
                if (this._dockWindowWithPT == null || this.Badanie.MainWindowRef.DockWindowManager.DockWindowList.IndexOf(this._dockWindowWithPT) < 0)
                {
                    bool has = false;
                    foreach (DataRow row in dt.Rows)
                    {
                        if (this._createTypeTerapia.Code.Equals(row["typ_badania"]?.ToString()))
                        {
                            has = true;
                        }
                    }
                    if (!has)
                    {
                        // A new study whose open mode has its lowest bit set only gets an
                        // explanatory message.
                        if (((int)this.Badanie.OpenMode & 1) == 1 && this.Badanie.BadanieState == BadanieStatus.New)
                        {
                            BCC_MessageBox content3 = new BCC_MessageBox(DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtTherapyProgramCanCreateInPreviewMode", this.GetDocumentFullName()));
                            this.BadanieContent = content3;
                            return;
                        }
                        else if (PermissionType.Access != CheckPermission(Functionalities.ADD_PATH_SCHEDULE))
                        {
                            // Without ADD_PATH_SCHEDULE access, the certificate panel replaces the
                            // create prompt.
                            base.BadanieContent = CreatePremissionMessage();
                            return;
                        }
                        else
                        {
                            using (IDatabaseUse use = this.Badanie.MainWindowRef.DatabaseProvider.DatabaseUseFactory.Use())
                            {
                                bridazaDataSet.pacjenciDataTable pacjenci = new bridazaDataSet.pacjenciDataTable();
                                pacjenciTableAdapter tableAdapter = new pacjenciTableAdapter();
                                tableAdapter.Connection = use.Connection;
                                bridazaDataSet.pacjenciDataTable pacjenciDataTable = pacjenci;
                                // A study with no patient yet (-1) finds no row; if no patient row
                                // is found, creation is not blocked.
                                int num = this.Badanie.PatientID ?? -1;
                                tableAdapter.FillById(pacjenciDataTable, num);
                                // A hidden (inactive) patient blocks creation; the message names
                                // the patient.
                                if (pacjenci.Count > 0 && pacjenci[0].hidden)
                                {
                                    BCC_MessageBox content3 = new BCC_MessageBox($"Pacjent {pacjenci[0].imie} {pacjenci[0].nazwisko} jest nieaktywny.\n\nNie można dla niego utworzyć {this.GetDocumentFullName()}");
                                    this.BadanieContent = content3;
                                    return;
                                }
                            }
                            ISessionDataStatus response2 = this.Badanie.MainWindowRef.Session.CheckDocumentIsState(this.Badanie.CurrentBadanieRow.id, "planTerapi");
                            // If the session reports another user updating "planTerapi" for this
                            // study, creation is refused and that user's name is shown.
                            if (response2 != null && response2.Status == SessionDataStatusEnum.Update)
                            {
                                BCC_MessageBox content3 = new BCC_MessageBox(DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtTherapyProgramCreateByOtherUser", response2.UserName, this.GetDocumentFullName()));
                                this.BadanieContent = content3;
                                return;
                            }
                            {
                                BCC_Uaktywnienie okUaktywnienie = new BCC_Uaktywnienie();
                                okUaktywnienie.AttentionText = DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText(this.langShortCreate, this.GetDocumentFullName());
                                okUaktywnienie.MainTextTitle = DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtTherapyProgramCreateGenerate", this.GetDocumentFullName());
                                BCC_Uaktywnienie content = okUaktywnienie;
                                // The create button leads to btWygeneruj_Click, which may ask for
                                // confirmation before generating.
                                content.btUaktywnijSciezke.Click += this.btWygeneruj_Click;
                                this.BadanieContent = content;
                                return;
                            }
                        }
                    }
                }
                // Opening an existing child also needs ADD_PATH_SCHEDULE access here, not just
                // OPEN_SCHEDULE.
                if (PermissionType.Access != CheckPermission(Functionalities.ADD_PATH_SCHEDULE))
                {
                    base.BadanieContent = CreatePremissionMessage();
                    return;
                }
                BCC_NowaKarta content2 = new BCC_NowaKarta(null);
                content2.ButtonText = DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtTherapyProgramOpenTherapy", this.GetDocumentFullName());
                content2.TitleText = DalbeBex.Resources.Lang.TextDict.LanguageDict.GetText("txtTherapyProgramIsCreated", this.GetDocumentFullName());
                // The open button reuses the tab click handler, so opening follows the same path
                // as clicking the tab.
                content2.btWygenerujKORPC.Click += this._tabRef_Click;
                this.BadanieContent = content2;
                return;
            }
        }
        private void Cert_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is IModel window)
            {
                // Content becoming null signals that the certificate panel finished. Permission is
                // read again afterwards, because the panel may have changed it.
                if (e.PropertyName == "Content" && window.Content == null)
                {
                    PermissionType permission = ((KomPrincipal)Thread.CurrentPrincipal).HasPermissionForBadanie(this._createTypeTerapia, Functionalities.ADD_PATH_SCHEDULE, this.Badanie.OpenMode);
                    if (sender is ModelSettingUser cert)
                    {
                        if (cert.Status == ModelSettingUser.STATUS_CANCEL_ACTION)
                        {
                            TherapyOpenMode |= DocumentOpenMode.Preview;
                            // A cancelled certificate panel opens the existing document instead of
                            // generating one.
                            _tabRef_Click(this, new RoutedEventArgs());
                        }
                        // Only ModelSettingUser senders are unsubscribed; other IModel senders
                        // stay subscribed.
                        cert.PropertyChanged -= this.Cert_PropertyChanged;
                    }
                    if (permission == PermissionType.Access)
                    {
                        this.GenerateTherapyProgram();
                    }
                    // The refresh runs whether or not generation ran, so the card's panel is
                    // rebuilt.
                    this.Badanie.RefreshCurrentKartaBadania();
                }
            }
        }

        public override bool CanEditResult
        {
            get
            {
                return true;
            }
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            this.PrepareBadanieContent();
            // The panel is rebuilt on every show, so it reflects the current database and window
            // state.
            return this.BadanieContent;

        }

        public override bool CreateDBData()
        {
            this.UpdateTitle();
            // The card stores no data of its own; it only refreshes its title and reports false.
            return false;
        }

        private void btNIE_Click(object sender, RoutedEventArgs e)
        {
            this.Badanie.RefreshCurrentKartaBadania();
        }

        private void btTAK_Click(object sender, RoutedEventArgs e)
        {
            this.GenerateTherapyProgram();
        }

        /// <summary>
        /// Order matters: save, then check permission, then reuse an existing window or row, and
        /// only then create a new document.
        /// </summary>
        private void GenerateTherapyProgram()
        {
            if (this.Badanie.BadanieState == BadanieStatus.New)
            {
                // The new study is saved first and its results are locked. If unsaved changes
                // still remain after the save, generation stops with a message.
                this.Badanie.CanEditResult = false;
                this.Badanie.SaveBadanieToBaseWithoutCheck(false, false);
                if (this.Badanie.HasChanges())
                {
                    MessageBox.Show("Nie można utworzyć dokumentu (" + this.GetDocumentFullName() + "), jeśli nie ma danych zapisanych.\n\nZapisz dane i spróbuj ponownie.", "Badanie", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
            }
            if (((KomPrincipal)Thread.CurrentPrincipal).HasPermissionForBadanie(this._createTypeTerapia, Functionalities.ADD_PATH_SCHEDULE, this.Badanie.OpenMode) != PermissionType.Access)
            {
                // Without access, the card only refreshes.
                this.Badanie.RefreshCurrentKartaBadania();
                return;
            }
            if (this._dockWindowWithPT != null)
            {
                // A remembered window that was closed is reopened from the first row
                // FillByIdBadanieParent returns. If there are no rows, a new document is created.
                if (this.Badanie.MainWindowRef.DockWindowManager.DockWindowList.IndexOf(this._dockWindowWithPT) < 0)
                {
                    badanieDataSet.badaniaDataTable badaniaTable = new badanieDataSet.badaniaDataTable();
                    using (IDatabaseUse databaseUse = this.Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                    {
                        new badaniaTableAdapter() { Connection = databaseUse.Connection }.FillByIdBadanieParent(badaniaTable, (int)this.Badanie.CurrentBadanieRow["id"]);
                    }
                    if (badaniaTable.Count > 0)
                    {
                        this.OpenBadanie(badaniaTable[0].id);
                        return;
                    }
                }
                else
                {
                    // A remembered window that is still open is just brought forward.
                    this.Badanie.MainWindowRef.DockWindowManager.ShowAndActivateDockWindow(this._dockWindowWithPT);
                    return;
                }
            }
            DocumentFactory docFactory = new DocumentFactory((this.Badanie.BadanieView.GetWindow() as IBridaZaWindow), this.Badanie.BadanieView);
            BadanieDocumentMetadata docMetaData = new BadanieDocumentMetadata(this._createTypeTerapia, this.Badanie.IdBadania);
            int? nullable = this.Badanie.PatientID;
            // PatientId is passed to the new document only when the study has a patient.
            if (nullable != null)
            {
                int id = nullable ?? default(int);
                docMetaData.SourcesId.Add("PatientId", id);
            }
            // AfterOpen receives the opened view model, so the window hosting it can be
            // remembered.
            docFactory.OpenDocument(DocumentOpenMode.New, docMetaData, new Action<IBadanieViewModel>(AfterOpen), this.Badanie);
            // The returned panel is not used here; the call only rebuilds BadanieContent before
            // the refresh.
            this.BeforeShowEvent();
            this.Badanie.RefreshCurrentKartaBadania();
            UpdateViewControl();
        }

        private void AfterOpen(IBadanieViewModel obj)
        {
            // Scans the windows of the study's own parent manager. A null anywhere along the chain
            // leaves _dockWindowWithPT unchanged.
            var list = this.Badanie?.DockWindow?.ParentManager?.DockWindowList;
            if (list != null)
                foreach (var doc in list)
                {
                    // If several windows host the same model, the last match wins.
                    if (doc.Content == obj)
                        _dockWindowWithPT = doc;
                }
        }

        private void btOtworz_Click(object sender, RoutedEventArgs e)
        {
            // Throws if the sender is not a Button or its Tag is not a badaniaRow.
            badanieDataSet.badaniaRow row = (badanieDataSet.badaniaRow)(((Button)sender).Tag);
            this.OpenBadanie(row.id);
        }

        private BCC_FrameWindows CreatePremissionMessage()
        {
            BCC_FrameWindows content = new BCC_FrameWindows()
            {
                ModelWindowManager = new ModelContentManager(this.Badanie.MainWindowRef)
            };
            // The cancel button is disabled; Cert_PropertyChanged still handles a cancel status if
            // the model reports one.
            ModelSettingUser cert = new ModelSettingUser(content)
            {
                CanUseCancelButton = false
            };
            // The handler is attached before CertyfikatAction, so changes raised during the action
            // are handled too.
            cert.PropertyChanged += this.Cert_PropertyChanged;
            cert.CertyfikatAction(_createTypeTerapia, false);
            // If CertyfikatAction leaves Content null, the frame is returned empty.
            if (cert.Content != null)
                content.Content = cert.Content;
            return content;
        }

        private void OpenBadanie(int id)
        {
            PermissionType pt = this.CheckPermission(Functionalities.OPEN_SCHEDULE);
            // A missing certificate still allows opening; any other denial shows the certificate
            // panel instead.
            if (pt == PermissionType.Access || pt == PermissionType.LackCertificate)
            {
                var docManager = this.Badanie.MainWindowRef.DocumentManager(this.Badanie.BadanieView);
                // The child is opened with DocumentOpenMode.New and its row id.
                docManager.OpenDocument(DocumentOpenMode.New, id);
            }
            else
            {
                base.BadanieContent = CreatePremissionMessage();
            }

        }

        protected virtual void btWygeneruj_Click(object sender, RoutedEventArgs e)
        {
            // Since && binds tighter than ||, the program is generated directly when the study is
            // not new, or when it can no longer be edited and has no changes. Example: a new,
            // editable study gets the Yes/No question; Yes calls GenerateTherapyProgram, No only
            // refreshes.
            if (!this.Badanie.CanEditResult && !this.Badanie.HasChanges() || this.Badanie.BadanieState != BadanieStatus.New)
            {
                this.GenerateTherapyProgram();
                return;
            }
            BCC_UaktywnieniePytanie view = new BCC_UaktywnieniePytanie()
            {
                MainTextTitle = "Czy chcesz zapisać dokumenty\ni wygenerować nowy dokument (" + this.GetDocumentFullName() + ")?",
                AttentionText = "Wygenerowanie dokumentu (" + this.GetDocumentFullName() + ") spowoduje zablokowanie możliwości edycji uzyskiwanych wyników."
            };
            view.btTAK.Click += this.btTAK_Click;
            view.btNIE.Click += this.btNIE_Click;
            this.Badanie.ChangeBadanieContent(view, this);
        }

        public override void SaveCardToBase()
        {
        }

        private string GetDocumentFullName()
        {
            // Returns the same text as GetDocumentShortName. With the default prefix both read
            // "txtTherapyProgramTitleShort".
            return LanguageDict.GetText(this.documentPrefixName + "Short");
        }

        protected string GetDocumentShortName()
        {
            return LanguageDict.GetText(this.documentPrefixName + "Short");
        }

        protected virtual void SetTitle()
        {
            if (this._tabRef != null)
            {
                // Detaching first keeps repeated SetTitle calls from attaching the click handler
                // more than once.
                this._tabRef.Click -= this._tabRef_Click;
            }
            string status;

            if (HasTherapyProgram(out status))
            {
                this.Title = LanguageDict.GetText("txtTherapyProgramGotoPT", this.GetDocumentShortName());
                if (this._tabRef != null)
                {
                    // The tab becomes a Close-mode tab that opens the existing document; in Add
                    // mode no click handler is attached.
                    this._tabRef.Mode = TabsListTabMode.Close;
                    this._tabRef.Click += this._tabRef_Click;
                }
            }
            else
            {
                this.Title = LanguageDict.GetText("txtTherapyProgramGeneratePT", this.GetDocumentShortName());
                if (this._tabRef != null)
                {
                    this._tabRef.Mode = TabsListTabMode.Add;
                }
            }
        }

        public override void UpdateTitle()
        {
            this.SetTitle();
            // After the title, the study's view controls are refreshed so the tab shows the new
            // text.
            this.Badanie.UpdateViewControls();
        }

        protected virtual void _tabRef_Click(object sender, RoutedEventArgs e)
        {
            badanieDataSet.badaniaDataTable dt = new badanieDataSet.badaniaDataTable();
            using (IDatabaseUse use = this.Badanie.DatabaseProvider.DatabaseUseFactory.Use())
            {
                // Rows are not filtered by type, so the last child row of any type is opened.
                new badaniaTableAdapter() { Connection = use.Connection }.FillDataByBadanieParent(dt, this.Badanie.CurrentBadanieRow.id);
            }
            if (this._dockWindowWithPT == null || this.Badanie.MainWindowRef.DockWindowManager.DockWindowList.IndexOf(this._dockWindowWithPT) < 0)
            {
                if (dt.Rows.Count > 0)
                {
                    this.OpenBadanie((int)dt.Rows[dt.Rows.Count - 1]["id"]);
                    // Assumes OpenBadanie appended the new window as the last entry of the study's
                    // parent manager, and remembers that entry.
                    this._dockWindowWithPT = this.Badanie.DockWindow.ParentManager.DockWindowList[this.Badanie.DockWindow.ParentManager.DockWindowCount - 1];
                    this.UpdateTitle();
                    return;
                }
            }
            else
            {
                // A remembered window that is still open is activated instead of being reopened
                // from the database.
                this.Badanie.DockWindow.ParentManager.ShowAndActivateDockWindow(this._dockWindowWithPT);
            }
        }

        public override void UpdateViewControl()
        {
            base.UpdateViewControl();
        }
    }
}
