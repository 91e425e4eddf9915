/*
 * Drives a license-activation wizard hosted as dock-window content, from typed license identifiers
 * to sending the order, either online or as an offline verification file. One LicenseOrder, built
 * in PreparePages, is shared by every wizard page, and its OrderData is what gets validated,
 * cleared, sent or saved. The identifiers page parses and checks the typed lines and the
 * per-module period totals, then moves the wizard on by hand. Send-status and update-status
 * callbacks set the flags _wasSavedToHistory, _wasSended and _dontShowCloseMessage. The dock
 * window's closing handler reads those flags to decide whether to block or confirm closing.
 */
using DalbeBex.Common.Asynchronous;
using DalbeBex.Common.Extensions;
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Events;
using DalbeBex.Content.DockWindows.MenuBar;
using DalbeBex.Controls.Wizard;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang;
using DalbeBex.Webservice;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.ElementySystemu.License.Com;
using BridaZa.ElementySystemu.License.Order;
using BridaZa.ElementySystemu.License.Pages;
using BridaZa.ElementySystemu.License.Status;
using BridaZa.Stuff.Exceptions;
using BridaZa.WebserviceManager.Workers;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.ElementySystemu.License
{
    /// <summary>
    /// Interaction logic for DWLicenseIdentitiesOrder.xaml
    /// </summary>
    public partial class DWLicenseIdentitiesOrder : UserControl,
                                                    DalbeBex.Content.DockWindows.IDockWindowContent
    {
        private MainWindow _mainWindow;
        private LicenseOrder _licenseOrder;
        private LicenseStatusVM _licenseStatusVM;
        /// <summary>
        /// Non-null only after CheckIdentLic accepted every entered line; it is reset to null at
        /// the start of each check and whenever the identifier box gets focus, and
        /// SprawdzKumulacjeOkresow reads it.
        /// </summary>
        private List<LicenseIdentifier> _identsLics;

        private LicIdentPage_EnterLicIdents pageEnterLicIdents;
        private LicIdentPage_DaneLicencyjne pageDaneLicencyjne;
        private LicIdentPage_Podsumowanie pageSummary;
        private LicIdentPage_ShowSendStatus pageShowSendStatus;
        private LicIdentPage_Finalize pageFinalize;
        private LicIdentPage_Offline pageOffline;
        private LicIdentPage_FinalizeError pageFinalizeError;

        /// <summary>
        /// sendPressd blocks the Back button on the send page once an order was handed off; the
        /// other flags are set by job callbacks and read when the window closes or the final page
        /// reports its result.
        /// </summary>
        private bool sendPressd = false;
        private bool _wasSavedToHistory = false;
        private bool _wasSended = false;
        private bool _wasNewLicense = false;
        private bool _dontShowCloseMessage = false;

        internal DWLicenseIdentitiesOrder(MainWindow mainWindow)
        {
            this._mainWindow = mainWindow;
            // The status view model is built from the license status of the signed-in identity,
            // which must be a KomIdentity or the cast throws; its Model is used throughout for
            // lookups, sending and status updates.
            this._licenseStatusVM = new LicenseStatusVM(((KomIdentity)mainWindow.Session.UserAuthenticationViewModel.UserPrincipal.Identity).LicenseStatusH);

            // InitializeComponent must run first because PreparePages uses the XAML-defined
            // wizard.
            this.InitializeComponent();
            this.PreparePages();
        }

        #region Implementation IDockWindowContent

        public DockWindow DockWindow { get; private set; }

        public UIElement GetDockWindowContent(DockWindow parentOfContent)
        {
            DockWindow = parentOfContent;
            // Removing the handler before adding it keeps one subscription even if the host asks
            // for the content more than once.
            parentOfContent.OnClosing -= ParentOfContent_OnClosing;
            parentOfContent.OnClosing += ParentOfContent_OnClosing;

            return this;
        }

        private void ParentOfContent_OnClosing(object sender, DockWindowClosingArgs e)
        {
            // With _dontShowCloseMessage set (after an aborted order), closing goes straight to
            // reactivating the settings window with no prompt.
            if (_dontShowCloseMessage == false)
            {
                if (_wasSavedToHistory)
                {
                    // After the order is saved to history, closing is refused while a status
                    // update task is still running; if the order was saved but not sent, the user
                    // is only told it is kept in order history.
                    if (this._licenseStatusVM.Model.IsUpdateStatusTaskdRunning())
                    {
                        MessageBox.Show("Poczekaj, aktywacja licencji w toku.", "Aktywacja licencji", MessageBoxButton.OK, MessageBoxImage.Information);
                        e.Cancel = true;
                        return;
                    }
                    if (!_wasSended)
                        MessageBox.Show("Polecenie aktywacji licencji zostało zapisane w historii zamówień.", "Aktywacja licencji", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                    if (MessageBox.Show("Czy na pewno chcesz anulować aktywację licencji?", "Aktywacja licencji", MessageBoxButton.YesNo, MessageBoxImage.Warning) ==
                        MessageBoxResult.No)
                    {
                        // With nothing saved yet, answering No to the cancel question keeps the
                        // window open.
                        e.Cancel = true;
                        return;
                    }
            }

            // Runs on every close that was not cancelled, bringing the dock window named
            // "Ustawienia" to the front.
            this._mainWindow.DockWindowManager.ShowAndActivateDockWindow("Ustawienia");
        }

        public IDockWindowContent OwnerDockWindow => null;

        public void CloseContent()
        {
            this.DockWindow.Close(this);
        }

        #endregion

        public MenuBarModelView TopMenuBar { get { return null; } }
        public MenuBarModelView BottomMenuBar { get { return null; } }


        public void PreparePages()
        {
            // A single order object is shared by all pages below, so data entered on one page is
            // what later pages show and send.
            this._licenseOrder = new LicenseOrder(this._licenseStatusVM.Model, true);

            this.pageEnterLicIdents = new LicIdentPage_EnterLicIdents();
            // Focusing the identifier box strips the ✔/✖ marks and drops any earlier accepted
            // identifier list.
            this.pageEnterLicIdents.txtItents.GotFocus += TxtItents_GotFocus;

            this.pageDaneLicencyjne = new LicIdentPage_DaneLicencyjne(this._licenseOrder);

            this.pageSummary = new LicIdentPage_Podsumowanie(this._licenseOrder.OrderData);

            this.pageShowSendStatus = new LicIdentPage_ShowSendStatus(_licenseOrder);
            this.pageShowSendStatus.btSendOrder.Click += BtSendOrder_Click;
            // The "without internet" text starts the same save path as the send button, but in
            // offline mode.
            this.pageShowSendStatus.txtWithoutInternetConn.MouseUp += ShowSendStatus_TxtWithoutInternetConn_MouseDown;

            this.pageFinalize = new LicIdentPage_Finalize(this, this._licenseOrder);
            this.pageOffline = new LicIdentPage_Offline(this, this._licenseOrder);
            this.pageOffline.btSaveVeryFile.Click += BtSaveVeryFile_Click;
            this.pageFinalizeError = new LicIdentPage_FinalizeError(this, this._licenseOrder);

            this.wizard.OnCancel += Wizard_OnCancel;

            // Pages are added in order, so index 0 is the identifier page; NextPage from the
            // send-status page reaches the finalize page, while the offline and error pages are
            // reached only through GotoPage.
            WizardPage page;

            // = Strona 2 - Wpisywanie identyfikatorów
            this.wizard.AddPage(page = new WizardPage(pageEnterLicIdents) { VisibleElements = WizardPageElements.Back | WizardPageElements.Next,
                                                                            PageInfo = "Wpisz identyfikatory licencji." });
            page.OnShow += PageEnterLicIdents_OnShow;
            page.OnButtonClick += EnterLicIdents_OnButtonClick;

            // = Strona 3 - Wpisanie danych licencyjnych
            this.wizard.AddPage(page = new WizardPage(pageDaneLicencyjne) { VisibleElements = WizardPageElements.Back | WizardPageElements.Next | WizardPageElements.Cancel | 
                                                                                              WizardPageElements.ClearGoBack,      
                                                                            PageInfo = "Wpisz dane licencyjne."});
            page.OnShow += PageDaneLicencyjne_OnShow;
            page.OnButtonClick += PageDaneLicencyjne_OnButtonClick;

            // = Strona 4 - Podsumowanie i dane podatkowe
            this.wizard.AddPage(page = new WizardPage(pageSummary) { PageInfo = "Podsumowanie."} );
            page.OnShow += SummaryOnShow;

            // = Strona 5 - Pokazuje postępy wysyłania zamówienia
            this.sendPressd = false;
            this.wizard.AddPage(page = new WizardPage(pageShowSendStatus) { VisibleElements = WizardPageElements.Back | WizardPageElements.Cancel,
                                                                            PageInfo = "Wysyłanie zamówienia." });
            page.OnShow += ShowSendStatusOnShow;
            // Once sending started, CanBack returns false so the user cannot step back.
            page.CanBack += ShowSendStatus_CanBack;     // To dla klawisza [Cofnij]

            // = Strona 6 - Informacja o zakończeniu aktywowania licencji
            this.wizard.AddPage(page = new WizardPage(pageFinalize) { VisibleElements = WizardPageElements.None,
                                                                      PageInfo = "Możesz zamknąć okno." });
            page.OnShow += PageFinalize_OnShow;

            // = Strona 7 - Informacja o tym jak aktywować licencję offline
            this.wizard.AddPage(page = new WizardPage(pageOffline) { VisibleElements = WizardPageElements.Back,
                                                                     PreviousPage = new WizardPageLink(pageShowSendStatus),
                                                                     PageInfo = "Zapisz plik weryfikacyjny."});

            // = Strona 8 - Informacja o zakończeniu z błędem aktywowania licencji
            this.wizard.AddPage(page = new WizardPage(pageFinalizeError) { VisibleElements = WizardPageElements.None,
                                                                           PageInfo = "Możesz zamknąć okno." });

            // Shows the identifier page first, which also triggers loading the terms URLs.
            this.wizard.GotoPage(0);
        }

        /// <summary>
        /// Runs every time the identifier page is shown, so the terms URLs are refreshed on each
        /// visit.
        /// </summary>
        private void PageEnterLicIdents_OnShow(object sender)
        {
            this.updateTermsURLFromServer();
        }

        private void PageDaneLicencyjne_OnButtonClick(object sender, WizardButtonClickEventArgs e)
        {
            // On Yes, the whole order form is cleared and the click is marked handled; on No,
            // nothing is set.
            if (e.ButtonClicked == WizardButton.ClearGoBack)
            {
                if (MessageBox.Show("Czy chcesz wyczyścić formularz zamówienia?", "Zamówienie", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    this._licenseOrder.OrderData.ClearData();
                    e.Handled = true;
                }
            }
            else
            {
                if (e.ButtonClicked == WizardButton.Next)
                {
                    // ValidateErrors returns null when the order data is valid; otherwise the
                    // first field with an error gets focus and the click is marked handled.
                    string text = _licenseOrder.OrderData.ValidateErrors();

                    if (text != null)
                    {
                        this.pageDaneLicencyjne.daneLic.FocusTextBoxValidationWithError();
                        e.Handled = true;
                    }

                    // The acceptance check still runs when the data is invalid, getting false, so
                    // both kinds of problems can be shown at once; only when it passes are the
                    // accepted agreements copied into OrderData.
                    if (this.pageDaneLicencyjne.terms.ValidateAcceptances(text == null))
                    {
                        this.pageDaneLicencyjne.terms.UpdateAgreements(_licenseOrder.OrderData);
                    }
                    else
                        e.Handled = true;
                }
            }
        }

        private void EnterLicIdents_OnButtonClick(object sender, WizardButtonClickEventArgs e)
        {
            if (e.ButtonClicked == WizardButton.Next)
            {
                this.EnterLicIdents_OnNext_Async();
                // Marking the click handled stops the wizard's own step; EnterLicIdents_OnNext_Run
                // calls NextPage itself only when every check passes.
                e.Handled = true;
            }
        }

        private void PageDaneLicencyjne_OnShow(object sender)
        {
            this._licenseOrder.OrderData.ClearErrors();
        }

        private void Wizard_OnCancel(object sender)
        {
            this.DockWindow.Close(this);
        }


        LongOperationInformer _longOperation = new LongOperationInformer();

        private string SprawdzKumulacjeOkresow()
        {
            // ograniczenie ilości okresów w stosunku do daty ostatniej możliwości uruchomienia modułu
            DateTime dtUTC = LicenseDatabaseCom.UpdateLastServerDateTimeUTC(_licenseStatusVM.Model.KKConfig.ConnectionStringFactory);

            // The limit is four 365-day years counted from the server's UTC date. Example: if a
            // module was last active until server date + 400 days and the entered identifiers add
            // 3 years, 400 + 1095 = 1495 days exceeds 1460, so a message is returned for that
            // module.
            DateTime maxDataDo = dtUTC.AddDays(365 * 4);
            // Identifiers are grouped per module code, so the period limit applies to the sum for
            // each module separately.
            var listagrupowanawgpodmoduluLS = _identsLics.GroupBy(idl => idl.ModuleCode);

            foreach (var grupa in listagrupowanawgpodmoduluLS)
            {
                int sumaOkresowAbonamentowych = grupa.Sum(r => r.Years);
                int sumaOkresowAbonamentowychWDniach = sumaOkresowAbonamentowych * 365;

                DateTime? dtL = _licenseStatusVM.Model.LastActiveModuleDate(grupa.First().ModuleCode);

                // When the module has a last active date, the new years are added on top of that
                // date and compared with the server-based limit.
                if (dtL.HasValue)
                {
                    if (maxDataDo >= dtL.Value.AddDays(sumaOkresowAbonamentowychWDniach))
                        continue;
                    return $"Za dużo wpisanych identyfikatorów dla modułu {grupa.First().ModuleCode}.\n\nSuma okresów abonamentowych" +
                           $" dla jednego modułu nie może przekraczać {4} lat(a).";
                }
                else
                {
                    // Without a last active date, only the entered years count: a sum of 5 for one
                    // module fails, a sum of 4 passes.
                    if (sumaOkresowAbonamentowych > 4)
                        return $"Za dużo wpisanych identyfikatorów dla modułu {grupa.First().ModuleCode}.\n\nSuma okresów abonamentowych dla jednego" +
                               $" modułu nie może przekraczać {4} lat(a).";
                }
            }

            // null means every module group stayed within the limit.
            return null;
        }

        private async void EnterLicIdents_OnNext_Async()
        {
            // A wait text is shown on the identifier page while EnterLicIdents_OnNext_Run executes
            // through the long-operation informer.
            await this._longOperation.ShowWaitView(() => {
                this.pageEnterLicIdents.ShowInfoTB(this.pageEnterLicIdents.txtCzekaj);
            }).Run(EnterLicIdents_OnNext_Run);
        }

        private void EnterLicIdents_OnNext_Run()
        {
            this.CheckIdentLic();

            // The period check runs only when CheckIdentLic accepted a non-empty list; otherwise
            // the page keeps the status text CheckIdentLic chose.
            if (this._identsLics?.Count > 0)
            {
                try
                {
                    // Sprawdzenie, czy suma lat zużytych w innych licencjach dla danego modułu nadal pozostała w maksymalnym 4 LTE.
                    string info = this.SprawdzKumulacjeOkresow();
                    // A non-null result is a message naming the module over the limit; the wizard
                    // then stays on this page.
                    if (info != null)
                    {
                        pageEnterLicIdents.ShowInfoTB(pageEnterLicIdents.txtKumulacja);
                        MessageBox.Show(info, "Przekroczenie okresu", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        this.EnterLicIdents_GotoNextPage();
                    }
                }
                catch (Exception e)
                {
                    LogFile.Report(TraceEventType.Error, e);
                    KExceptionBox.ShowWithInner(e);
                }
            }
        }

        private void CheckIdentLic()
        {
            // Commas and semicolons count as separators just like new lines, so "A,B;C" becomes
            // three lines before parsing.
            pageEnterLicIdents.txtItents.Text = pageEnterLicIdents.txtItents.Text.Replace(",", Environment.NewLine).Replace(";", Environment.NewLine);

            StringCollection lines = GetLinesFromTextBox(pageEnterLicIdents.txtItents);

            // Only a warning is shown; all lines are still processed afterwards.
            if (lines.Count > 20)
            {
                MessageBox.Show("Wpisano za dużo identyfikatorów jednocześnie. Maksymalnie może być 20.", "Informacja", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            _identsLics = null;
            List<LicenseIdentifier> identsLics = new List<LicenseIdentifier>();

            bool czyPoprawnie = true;
            bool zlyTypDlaDaneHistoryczne = false;
            bool juzUzyty = false;

            StringBuilder linijkaWiadomosci = new StringBuilder();

            for (int i = 0; i < lines.Count; i++)
            {
                string linia = lines[i];
                // All whitespace is removed, not just trimmed, and the text is upper-cased before
                // any comparison or parsing.
                linia = linia.RemoveWhitespaces().ToUpperInvariant();

                if (linia.Length > 0)
                {
                    // A trailing ✔ or ✖ left by an earlier check is dropped, so re-checking the
                    // same text gives the same result.
                    if (linia.LastIndexOfAny(new char[] { '✔', '✖' }) == (linia.Length - 1))
                        linia = linia.Substring(0, linia.Length - 1);  /// gdy to juz 2 raz sprawdzanie
                    try
                    {
                        // The line is passed by ref, so this call may rewrite it; its bool result
                        // decides whether parsing is tried at all, and false leaves the line
                        // marked ✖.
                        bool bIdToOffsetDummy = CheckInternetCon.Check(ref linia);
                        linia = linia.Replace('X', '_');

                        LicenseIdentifier lic = null;

                        if (bIdToOffsetDummy)
                        {
                            // A repeat of an already accepted identifier is skipped without a
                            // mark, so it disappears when the box is rewritten.
                            if (identsLics.FindIndex(x => x.Text == linia) != -1)
                                continue;

                            if (LicenseIdentifier.TryParse(linia, out lic))
                            {
                                // An identifier the license model already knows is rejected as
                                // used, and one whose database location differs from the order's
                                // license type is rejected as the wrong type.
                                if (this._licenseStatusVM.Model.FindLicense(linia) != null)
                                {
                                    lic = null;
                                    juzUzyty = true;
                                }
                                else
                                {
                                    if (lic.DatabaseLocation != this._licenseOrder.OrderData.LicenseType)
                                    {
                                        lic = null;
                                        zlyTypDlaDaneHistoryczne = true;
                                    }
                                }
                            }
                        }

                        // Every checked line is echoed back with ✔ or ✖, and one rejected line
                        // makes the whole entry invalid.
                        if (lic != null)
                        {
                            linijkaWiadomosci.AppendLine(linia + " ✔");
                            identsLics.Add(lic);
                        }
                        else
                        {
                            linijkaWiadomosci.AppendLine(linia + " ✖");
                            czyPoprawnie = false;
                        }
                    }
                    catch (Exception e)
                    {
                        LogFile.Report(TraceEventType.Error, e);
                        KExceptionBox.Show(e);
                        // On an exception, the method returns before the box is rewritten and with
                        // _identsLics still null, so the caller does not continue.
                        return;
                    }
                }
            }

            // The box is replaced with the marked lines, which also drops blank lines and repeated
            // identifiers.
            pageEnterLicIdents.txtItents.Text = linijkaWiadomosci.ToString();

            // The list is kept only when every line passed and at least one identifier remains.
            // Otherwise the shown reason, in order of precedence, is used identifier, then wrong
            // database type, then a generic invalid entry, which also covers empty input.
            if (czyPoprawnie && identsLics.Count > 0)
            {
                _identsLics = identsLics;
                pageEnterLicIdents.ShowInfoTB(pageEnterLicIdents.txtProszeDalej);
            }
            else
            if (juzUzyty)
                pageEnterLicIdents.ShowInfoTB(pageEnterLicIdents.txtUzyty);
            else
                if (zlyTypDlaDaneHistoryczne)
                pageEnterLicIdents.ShowInfoTB(pageEnterLicIdents.txtBazaDanychLS);
            else
                pageEnterLicIdents.ShowInfoTB(pageEnterLicIdents.txtNiepoprawne);

            return;
        }

        private void EnterLicIdents_GotoNextPage()
        {
            wizard.NextPage();
        }

        /// <summary>
        /// When the user returns to edit, the old result is discarded and the marks are removed, so
        /// the next Next click re-validates from scratch.
        /// </summary>
        private void TxtItents_GotFocus(object sender, RoutedEventArgs e)
        {
            pageEnterLicIdents.ShowInfoTB(null);
            this._identsLics = null;

            StringCollection linesOryginal = GetLinesFromTextBox(pageEnterLicIdents.txtItents);
            bool czyZmienione = false;
            StringBuilder lines = new StringBuilder();

            for (int i = 0; i < linesOryginal.Count; i++)
            {
                string linia = linesOryginal[i];
                linia = linia.RemoveWhitespaces();

                if (linia.Length > 0)
                {
                    if (linia.LastIndexOfAny(new char[] { '✔', '✖' }) == (linia.Length - 1))
                        linia = linia.Substring(0, linia.Length - 1);

                    // The text is rewritten only when some line changed, so an unchanged box keeps
                    // its content as is.
                    if (linia != linesOryginal[i])
                        czyZmienione = true;

                    lines.AppendLine(linia);
                }
            }

            if (czyZmienione)
            {
                pageEnterLicIdents.txtItents.Text = lines.ToString();
            }
        }

        static private string RemoveSpecialSigns(string str)
        {
            // Unlike the trailing-only stripping above, this removes every ✔ and ✖ anywhere in the
            // string.
            return str.RemoveChars(new char[] { '✔', '✖' });
        }

        static private StringCollection GetLinesFromTextBox(TextBox textbox)
        {
            StringCollection lines = new StringCollection();
            int cou = textbox.LineCount;

            for (int i = 0; i < cou; i++)
            {
                // Trim drops surrounding whitespace, including line-break characters, and blank
                // lines are skipped, so the collection holds only non-empty trimmed lines.
                string str = textbox.GetLineText(i).Trim();

                if (!String.IsNullOrWhiteSpace(str))
                    lines.Add(str);
            }

            return lines;
        }

        private void SummaryOnShow(object sender)
        {
            // Runs when the summary page is shown, so the order's identifiers are prepared before
            // the send page is reached.
            this._licenseOrder.PrepareIdentifiersForSend();
        }

        private void ShowSendStatusOnShow(object sender)
        {
            this.pageShowSendStatus.gridInformacje.Visibility = Visibility.Hidden;
            this.pageShowSendStatus.txtStateError.Visibility = Visibility.Collapsed;
        }

        private bool ShowSendStatus_CanBack(object sender)
        {
            return !this.sendPressd;
        }

        private void ShowSendStatus_TxtWithoutInternetConn_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Runs on mouse up when the left button is no longer held, starting the offline save
            // path.
            if(e.LeftButton == System.Windows.Input.MouseButtonState.Released)
                this.SaveOrderToDatabaseRunThread(true);
        }

        private void BtSendOrder_Click(object sender, RoutedEventArgs e)
        {
            this.SaveOrderToDatabaseRunThread(false);
        }

        private void SaveOrderToDatabaseRunThread(bool offline)
        {
            LicenseJobCallback callback = new LicenseJobCallback();
            callback.OnJobNotify += ShowSendStatus_OnJobNotify;

            // A false result means the order was not handed off; the user is asked to wait and
            // retry, and no send UI or flags change.
            if (this._licenseStatusVM.Model.AddOrderAndSendThread(_licenseOrder.OrderData, offline, callback))
            {
                // Resubscribing after removal keeps a single notice handler across repeated send
                // attempts; the handler is removed again when the job reports TaskEnd.
                this._licenseStatusVM.OnProcessNotice -= this.ShowSendStatus_OnProcessNotice;
                this._licenseStatusVM.OnProcessNotice += this.ShowSendStatus_OnProcessNotice;

                // From here Back is blocked, the send button and offline link are hidden, and the
                // progress log is cleared for the new attempt.
                this.sendPressd = true;

                // pokaz statusy wysyłania
                this.pageShowSendStatus.btSendOrder.Visibility = Visibility.Hidden;
                this.pageShowSendStatus.txtStateInfo.Visibility = Visibility.Visible;
                this.pageShowSendStatus.txtStateInfo.Text = "Wysyłanie...";
                this.pageShowSendStatus.txtStateError.Visibility = Visibility.Collapsed;
                this.pageShowSendStatus.gridInformacje.Visibility = Visibility.Visible;

                this.pageShowSendStatus.tbSendInfo.Clear();
                this.pageShowSendStatus.txtWithoutInternetConn.Visibility = Visibility.Hidden;
            }
            else
                MessageBox.Show("Proszę, odczekaj minutkę i spróbuj jeszcze raz.\n\nTrwa próba nawiązania połączenia z serwerem.",
                    "Prośba", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void ShowSendStatus_OnJobNotify(object sender, LicenseJobCallback.JobEventArg e)
        {
            if (e.JobNotified == LicenseStatusJobNotify.Started)
            {
                
            }
            else
            if (e.JobNotified == LicenseStatusJobNotify.Saved)
            {
                // Saved marks the order as recorded in history, which changes the close prompt;
                // Sended suppresses the "saved in history" note on close.
                this._wasSavedToHistory = true;
            }
            else
            if (e.JobNotified == LicenseStatusJobNotify.Sended)
            {
                this._wasSended = true;
            }
            else
            if (e.JobNotified == LicenseStatusJobNotify.SavedAfterSend)
            {
                
            }
            else
            if (e.JobNotified == LicenseStatusJobNotify.ImportantMessage)
            {
                // The message goes both to the error page, for a later abort, and to an immediate
                // warning box.
                this.pageFinalizeError.SetErrorText(e.Message);
                MessageBox.Show(e.Message, "Uwaga", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            if (e.JobNotified == LicenseStatusJobNotify.TaskEnd)
            {
                // TaskEnd notifications carry a JobResultEventArg, so the cast gives access to the
                // job result.
                LicenseJobCallback.JobResultEventArg ep = (LicenseJobCallback.JobResultEventArg)e;
                
                this._licenseStatusVM.OnProcessNotice -= this.ShowSendStatus_OnProcessNotice;

                if(ep.JobResult == LicenseStatusJobResult.Finished)
                {
                    // A finished job goes to the offline page when the order was marked offline,
                    // otherwise to the next page, which is the finalize page.
                    if (this._licenseOrder.OrderData.offline)
                        this.wizard.GotoPage(pageOffline);
                    else
                        this.wizard.NextPage();
                }
                else
                {
                    // Błędy przy wysyłaniu zamówienia
                    this.pageShowSendStatus.txtStateInfo.Visibility = Visibility.Collapsed;
                    this.pageShowSendStatus.txtStateError.Visibility = Visibility.Visible;
                    this.pageShowSendStatus.txtStateError.Text = "Wystąpił błąd, spróbuj ponownie.";
                    this.pageShowSendStatus.btSendOrder.Visibility = Visibility.Visible;
                    this.pageShowSendStatus.txtWithoutInternetConn.Visibility = Visibility.Visible;

                    // On failure the send button and offline link are shown again for a retry; if
                    // the status object's current saved order is aborted, the wizard instead jumps
                    // to the error page and closing proceeds without any prompt.
                    if (((LicenseStatus)e.NotifiedBy).CurrentSavedOrder?.IsAborted() == true)
                    {
                        this._dontShowCloseMessage = true;
                        this.wizard.GotoPage(pageFinalizeError);
                    }
                }
            }
        }

        private void ShowSendStatus_OnProcessNotice(object sender, ProcessNoticeEventArgs e)
        {
            // Non-empty notices are appended as lines to the send log, which scrolls to the newest
            // one.
            if (!string.IsNullOrEmpty(e.Notice))
            {
                this.pageShowSendStatus.tbSendInfo.AppendText(e.Notice + Environment.NewLine);
                this.pageShowSendStatus.tbSendInfo.ScrollToEnd();
            }
        }

        private void PageFinalize_OnShow(object sender)
        {
            // Waits up to 3000 ms for the status update already in progress; a new status update
            // is started only when the wait returns true.
            if (this._licenseStatusVM.Model.WaitForUpdateStatusTaskEnd(3000)) // 3 sek, bo rozpoczęło się zanim strona Finalize się pojawiła
            {
                // Uruchom sprawdź aktualny status, pobierz licencje i wygeneruj SzyfrVal
                LicenseJobCallback callback = new LicenseJobCallback();
                callback.OnJobNotify += this.FinishUpdateStatus_OnJobNotify;
                // Progress of this update is reported through FinishUpdateStatus_OnJobNotify to
                // the finalize page.
                this._licenseStatusVM.Model.UpdateStatusThread(null, callback, false, false);
            }
        }

        private void FinishUpdateStatus_OnJobNotify(object sender, LicenseJobCallback.JobEventArg e)
        {
            if (e.JobNotified == LicenseStatusJobNotify.Started)
            {
                this.pageFinalize.SetStatusUpdatingText("Sprawdzam czy są licencje do pobrania...");
            }
            else
            if (e.JobNotified == LicenseStatusJobNotify.LicensesUpdated)
            {
                this._wasNewLicense = true;
                this.pageFinalize.SetStatusUpdatingText("Nowe licencje zostały pobrane.");
            }
            else
            if (e.JobNotified == LicenseStatusJobNotify.Sended)
            {
            }
            else
            if (e.JobNotified == LicenseStatusJobNotify.TaskEnd)
            {
                // _wasNewLicense is set only by a LicensesUpdated notice, so at TaskEnd it tells
                // whether any new licenses were downloaded.
                if (!this._wasNewLicense)
                    this.pageFinalize.SetStatusUpdatingText("Nowe licencje nie zostały pobrane.");
            }
        }

        private void BtSaveVeryFile_Click(object sender, RoutedEventArgs e)
        {
            string fn;
            // Saves the current saved order's data through the model; the page shows the returned
            // file path on success, or null when the save did not succeed.
            if (this._licenseStatusVM.Model.SaveOrderToFileGUI(this._licenseStatusVM.Model.CurrentSavedOrder.OrderData, out fn))
                this.pageOffline.ShowResultFilePath(fn);
            else
                this.pageOffline.ShowResultFilePath(null);
        }

        private void updateTermsURLFromServer()
        {
            // Whether only secure HTTP may be used is read from the settings of the current thread
            // principal, which must be a KomIdentity.
            bool securehttp = ((KomIdentity)System.Threading.Thread.CurrentPrincipal.Identity).Settings.GetValue<bool>("SystemOnlySecureHttpConnect");
            
            // Defaults and the failure flag are set before the request, so the page shows default
            // URLs and the failure note unless the success callback arrives.
            this.pageDaneLicencyjne.terms.ServerConnectionFailInfo = true;
            this.pageDaneLicencyjne.terms.SetDefaultURLs();
            BridazaWebservice ws = new BridazaWebservice(this._licenseStatusVM.Model.KKConfig, LogFile.Instance, TextDict.LanguageDict, false);
            // The price-list request is sent asynchronously with only a success callback, so a
            // failed request leaves the defaults in place.
            ws.AsyncSend(this._licenseStatusVM.Model.KKConfig.WebPageBridaZaWsPriceList, null, securehttp, LoadPriceList_Success, null);
        }

        private void LoadPriceList_Success(AsyncSendTask ast)
        {
            // Terms URLs are read from the received price list into the terms control, and only
            // then is the connection-failure note cleared.
            DWLicenseKreatorZamowienia.FromPriceListReadTermsURL(ast.Received, this.pageDaneLicencyjne.terms);
            this.pageDaneLicencyjne.terms.ServerConnectionFailInfo = false;
        }
    }
}
