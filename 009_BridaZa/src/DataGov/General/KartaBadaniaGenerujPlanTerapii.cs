/*
 * Provides a study card that creates a therapy plan as a child study of the current study, or
 * leads to the plan that already exists. On tab events the card rebuilds its content, which can be
 * a "not needed" or "no permission" message, a busy notice, an activation panel, or a redirect to
 * the existing child study. Confirming the panel locks result editing, saves the study and opens
 * the new plan in a dock window kept in _dockWindowWithPT. Later tab switches to this card bring
 * that window forward instead. UpdateTitle changes the card title once a child study exists or the
 * session reports a nonzero state.
 */
using BridaZa.badanieDataSetTableAdapters;
using BridaZa.DataGov.BadanieContent;
using BridaZa.DataGov.KORP;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.ElementySystemu.KlasaPomocnicze;
using BridaZa.MainContentGov;
using BridaZa.MainContentGov.Badania;
using BridaZa.Resources.Lang;
using System;
using System.Threading;
using System.Windows;

namespace BridaZa.DataGov.General
{
    public class KartaBadaniaGenerujPlanTerapii : KartaBadania, IKartaGeneral
    {
        /// <summary>
        /// Used as the initial title and restored by UpdateTitle; comparing against it decides
        /// whether the card list must refresh.
        /// </summary>
        static String GenerujPT = "Generuj plan terapii";
        /// <summary>
        /// Study type created as the plan, and also the type checked against the user's
        /// permissions.
        /// </summary>
        BadanieType _createTypeTerapia;
        /// <summary>
        /// Null until btTAK_Click creates the plan window; the window can be closed later, so every
        /// use also checks DockWindowList membership.
        /// </summary>
        DockWindow _dockWindowWithPT;

        public KartaBadaniaGenerujPlanTerapii(BadanieViewModel badanie, BadanieType createTypeBadanie)
            : base(badanie, "Generuj", GenerujPT)
        {
            _createTypeTerapia = createTypeBadanie;

            // Hooks the owning study's tab list so this card reacts when it is selected.
            Badanie.BadanieView.tabsKartyBadania.OnTabChanged += new EventHandler<CSharpClasses.Controls.TabListTabChangedEventArgs>(TabsKartyBadania_OnTabChanged);
            Badanie.BadanieView.tabsKartyBadania.OnTabChanging += new EventHandler<CSharpClasses.Controls.TabListTabChangingEventArgs>(TabsKartyBadania_OnTabChanging);
        }

        void TabsKartyBadania_OnTabChanged(object sender, CSharpClasses.Controls.TabListTabChangedEventArgs e)
        {
            // Passing true lets an existing child plan open as soon as this card becomes the
            // active tab.
            if(e.TabObject == this)
            {
                PrepareBadanieContent(true);
            }
        }
        void TabsKartyBadania_OnTabChanging(object sender, CSharpClasses.Controls.TabListTabChangingEventArgs e)
        {
            if(e.NewTabObject == this)
            {
                // While the plan window is still docked, switching to this card is cancelled and
                // the window is activated instead; UpdateTitle below runs for every tab change.
                if (_dockWindowWithPT != null && Badanie.MainWindowRef.DockWindowManager.DockWindowList.IndexOf(_dockWindowWithPT) >= 0)
                {
                    Badanie.MainWindowRef.DockWindowManager.ShowAndActivateDockWindow(_dockWindowWithPT);
                    e.Cancel = true;
                }
            }
            UpdateTitle();
        }
        void PrepareBadanieContent(bool openStudy)
        {
            // Content is decided in this order: plan not needed, plan window or child study
            // present, no permission, busy session, then the activation panel.
            if (!Badanie.CanCreatePlanTerapii())
            {
                BadanieContent = new BCC_MessageBox("Otrzymane wyniki sugerują, że plan terapii nie jest potrzebny.");
            }
            else
            {
                // The window is missing or closed, so child studies are looked up in the database.
                if (_dockWindowWithPT == null || Badanie.MainWindowRef.DockWindowManager.DockWindowList.IndexOf(_dockWindowWithPT) < 0)
                {
                    badaniaTableAdapter adapter = new badaniaTableAdapter();
                    badanieDataSet.badaniaDataTable table = new badanieDataSet.badaniaDataTable();
                    adapter.FillDataByBadanieParent(table, Badanie.CurrentBadanieRow.id);
                    UpdateTitle();
                    if (table.Rows.Count > 0)
                    {
                        if (openStudy)
                        {
                            // Opens the last filled row; for example, with three child rows it
                            // opens index 2.
                            OpenBadanie(((badanieDataSet.badaniaRow)table.Rows[table.Rows.Count - 1]).id);
                        }
                    }
                    else
                    {
                        // Assumes the thread principal is a KomPrincipal; any other principal
                        // makes this cast throw.
                        if (!((KomPrincipal)Thread.CurrentPrincipal).HasPermissionForBadanie(_createTypeTerapia))
                        {
                            BadanieContent = new BCC_MessageBox("Nie masz uprawnień do utworzenia planu terapii.");
                            return;
                        }

                        var check = Badanie.MainWindowRef.Session.CheckDocumentIsState(Badanie.CurrentBadanieRow.id, SessionDocumentType.HasPlanTerapii);
                        // Only the Busy status blocks creation here; a null result or any other
                        // status falls through to the activation panel.
                        if (check != null)
                        {
                            switch (check.Status)
                            {
                                case SessionDataStatusEnum.Busy:
                                    BadanieContent = new BCC_MessageBox(TextDict.GetText("txtPlanTerapiiCreateByOtherUser", new string[] { check.UserName }));
                                    return;
                            }
                        }

                        var bc = new BCC_Uaktywnienie();
                        bc.AttentionText = "Kliknij poniżej, aby utworzyć plan terapii dla tego badania.\n\nUwaga! Wygenerowanie planu terapii oznacza zablokowanie możliwości edycji uzyskanych wyników. Pozostaje jedynie możliwość edycji pozostałych danych takich jak komentarze, uwagi i innych elementów, które nie mają wpływu na charakter planu terapii.\n\nOperacja ta nie jest odwracalna!";
                        bc.MainTextTitle = "Utwórz plan terapii.";

                        // The activation button leads to the yes/no question in btWygeneruj_Click
                        // rather than creating the plan directly.
                        bc.btUaktywnijSciezke.Click += new RoutedEventHandler(btWygeneruj_Click);

                        BadanieContent = bc;
                        return;
                    }
                }

                // Reached when the plan window is open, or when child rows exist.
                BadanieContent = new BCC_MessageBox("Plan terapii jest dostępny.");
            }
        }

        public override IBadanieContent BeforeShowEvent()
        {
            // False keeps an ordinary show from opening the child study; only the tab-changed path
            // opens it.
            PrepareBadanieContent(false);
            return BadanieContent;
        }

        public override void CreateDBData()
        {
            UpdateTitle();
        }

        void btNIE_Click(object sender, RoutedEventArgs e)
        {
            Badanie.RefreshCurrentKartaBadania();
        }

        void btTAK_Click(object sender, RoutedEventArgs e)
        {
            Badanie.FindKarty("KOSF-A");
            // Results become read-only before the save, so the stored study already has editing
            // locked.
            Badanie.CanEditResult = false;

            Badanie.SaveBadanieToBaseWithoutCheck();

            IPlanTerapii planTerapii;
            if (_dockWindowWithPT != null)
            {
                // The earlier window was closed: the first stored child study is reopened instead
                // of a second plan being created; with no rows it falls through to creation.
                if (Badanie.MainWindowRef.DockWindowManager.DockWindowList.IndexOf(_dockWindowWithPT) < 0)
                {
                    var table = new badanieDataSet.badaniaDataTable();
                    var adapter = new badaniaTableAdapter();
                    adapter.FillByIdBadanieParent(table, Badanie.CurrentBadanieRow.id);

                    if (table.Count > 0)
                    {
                        OpenBadanie(table[0].id);
                        return;
                    }
                }
                else
                {
                    Badanie.MainWindowRef.DockWindowManager.ShowAndActivateDockWindow(_dockWindowWithPT);
                    return;
                }
            }
            // The current study is passed as the last argument to the new plan, created in normal
            // mode.
            planTerapii = (IPlanTerapii)BadanieAllTypes.CreateBadanie(_createTypeTerapia, Badanie.MainWindowRef, Enums.BadanieMode.Normal, null, Badanie);
            _dockWindowWithPT = new DockWindow(planTerapii, "");
            Badanie.MainWindowRef.DockWindowManager.AddDockWindow(_dockWindowWithPT);
            Badanie.MainWindowRef.DockWindowManager.ShowAndActivateDockWindow(_dockWindowWithPT);

            // Rebuilding after the window exists makes the card show "Plan terapii jest dostępny."
            BeforeShowEvent();
            Badanie.RefreshCurrentKartaBadania();
            UpdateViewControl();
        }
        void btOtworz_Click(object sender, RoutedEventArgs e)
        {
            // Expects the button's Tag to hold a badaniaRow.
            var p = (badanieDataSet.badaniaRow)((System.Windows.Controls.Button)sender).Tag;
            OpenBadanie(p.id);
        }
        void OpenBadanie(int id)
        {
            // Opens the study in the same open mode as the current one.
            Badanie.MainWindowRef.TaskOpenBadanieAlertWrongMode(id, Badanie.OpenMode);
        }

        void btWygeneruj_Click(object sender, RoutedEventArgs e)
        {
            var bc = new BCC_UaktywnieniePytanie();
            bc.MainTextTitle = "Czy chcesz zapisać dokumenty\ni wygenerować plan terapii?";
            bc.AttentionText = "Wygenerowanie planu terapii spowoduje zablokowanie możliwości edycji uzyskiwanych wyników.";
            bc.btTAK.Click += new RoutedEventHandler(btTAK_Click);
            bc.btNIE.Click += new RoutedEventHandler(btNIE_Click);

            // Swaps the shown content for the question; TAK creates the plan and NIE refreshes the
            // card.
            Badanie.ChangeBadanieContent(bc);
        }

        /// <summary>
        /// Intentionally empty: the card stores nothing of its own.
        /// </summary>
        public override void SaveCardToBase()
        {
        }

        public void UpdateTitle()
        {
            // Stays true for a study with no row or a negative id, because no database or session
            // check runs for it.
            bool can = true;
            if (Badanie.CurrentBadanieRow != null && Badanie.CurrentBadanieRow.id >= 0)
            {
                badaniaTableAdapter ad = new badaniaTableAdapter();

                // Any stored child study, or any nonzero session state, switches the title to the
                // "go to plan" text.
                if ((int)ad.CountChildByIdParent(Badanie.CurrentBadanieRow.id) > 0)
                {
                    can = false;
                }
                var state = Badanie.MainWindowRef.Session.CheckDocumentIsState(Badanie.CurrentBadanieRow.id,
                    SessionDocumentType.HasPlanTerapii);
                if (state != null && (int)state.Status != 0)
                {
                    can = false;
                }
            }
            if (can)
            {
                // Editing of results is re-enabled only when it is locked and another card is
                // current.
                if (!Badanie.CanEditResult && Badanie._currentKarta != this)
                {
                    Badanie.CanEditResult = true;
                    UpdateViewControl();
                }
                string tmp = this.Title;
                Title = GenerujPT;
                // Refreshes only on an actual title change, for example from "Idź do planu
                // terapii" back to GenerujPT, not on every call.
                if (tmp != this.Title)
                {
                    Badanie.RefreshCurrentKartaBadania();
                }
            }
            else
            {
                Title = "Idź do planu terapii";
            }
        }

        public override void UpdateViewControl()
        {
            base.UpdateViewControl();
        }
    }
}
