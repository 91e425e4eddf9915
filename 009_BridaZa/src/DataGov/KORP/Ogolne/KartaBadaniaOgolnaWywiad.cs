/*
 * Drives the interview card of a study: it keeps one karta_korp_w row per card, builds the
 * printable document from an XML-defined section, saves that row through a table adapter, and
 * shows a help hint offering to clear the form or refill it from the patient's previous interview.
 * LoadCardFromBase or CreateDBData must run first to pick or create the row that PrepareDocument,
 * CreateHelp and the hint buttons work on. The flags isFirstCard, isEdited and isUpdateTable are
 * shared state: the first two choose which hint CreateHelp shows, and the third mutes the row's
 * change handler while the code itself rewrites the row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BridaZa.Documents;
using badanieDataSetTableAdapters = BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Views.Cards;
using BridaZa.ElementySystemu.XMLDictionary;
using System.Data;
using CSharpClasses.Common;
using System.Windows;
using BridaZa.Documents.Helpers;

namespace BridaZa.DataGov.KORP.Ogolne
{
    class KartaBadaniaOgolnaWywiad : KartaBadania, IKartaGeneral
    {
        /// <summary>
        /// Section set built for the card version in PrepareDocument; it receives the row view and
        /// is dropped in Delete.
        /// </summary>
        protected Interface.IKSekcja_Wywiad _kSekcja;


        private badanieDataSet.karta_korp_wDataTable tableKartaKorpW;
        /// <summary>
        /// Bound in the constructor to the study dataset's karta_korp_w table; the setter raises a
        /// change notice only when a different table instance is assigned.
        /// </summary>
        public badanieDataSet.karta_korp_wDataTable TableKartaKorpW
        {
            get { return tableKartaKorpW; }
            private set
            {
                if (Object.Equals(tableKartaKorpW, value))
                    return;

                tableKartaKorpW = value;
                OnPropertyChanged("TableKartaKorpW");
            }
        }

        /// <summary>
        /// The single karta_korp_w row for this card, chosen by LoadCardFromBase (first filled row)
        /// or CreateDBData (row with matching id_karty, else a new one); null after Delete.
        /// </summary>
        DataRowView _rowViewKartaKorpW;

        /// <summary>
        /// True once the user has changed the row, and also right after an existing row is loaded;
        /// clearing or copying resets it to false.
        /// </summary>
        bool isEdited;
        /// <summary>
        /// True when the database holds no earlier interview for this patient; set only by
        /// CheckAndCopyCardInterview.
        /// </summary>
        bool isFirstCard;
        /// <summary>
        /// Held true while the code itself writes the row, so _rowViewKartaKorpW_PropertyChanged
        /// ignores those notifications and isEdited stays as it was.
        /// </summary>
        bool isUpdateTable;

        /// <summary>
        /// Registers the card under the interview code; isFirstCard keeps its default false until
        /// CheckAndCopyCardInterview runs.
        /// </summary>
        public KartaBadaniaOgolnaWywiad(BadanieViewModel badanie, string kartaName)
            :base(badanie, KartaCodes.Karta_Wywiad, kartaName, 0)
        {
            TableKartaKorpW = badanie.datasetBadanie.karta_korp_w;
            isEdited = false;
            isUpdateTable = false;
        }

        protected BadanieViewModel _badanie
        {
            get { return Badanie; }
        }

        /// <summary>
        /// Builds the document only on the first show; later calls reuse the cached Dokument.
        /// </summary>
        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (Dokument == null)
                PrepareDocument();

            BadanieContent = Dokument;
            return BadanieContent;
        }


        public override void PrepareDocument()
        {
            base.PrepareDocument();

            PageHeader Naglowek = new PageHeader() { PageCode = Title, PageTitle = "KARTA WYWIADU" };
            Naglowek.docId.Text = Badanie.CurrentBadanieRow.ordinal_study_number;

            PageFooter Stopka = new PageFooter();
            Stopka.PageCode = Naglowek.PageCode;

            Dokument = new KDokument();

            Dokument.AddSekcje(Naglowek.GetKSekcja());

            XMLDictionary dictio = new XMLDictionary();
            // The section layout is picked by the card version stored in the main card row; the
            // row view passed next is whatever LoadCardFromBase or CreateDBData left in
            // _rowViewKartaKorpW.
            _kSekcja = dictio.GetKorpW(dbKartaMainRow.CardVersion);            
            _kSekcja.SetData(this, Title, _rowViewKartaKorpW, DatyBadan , (badanieDataSet.karta_mainRow)(KartaMainRowView.Row));

            Dokument.AddSekcje(_kSekcja.GetListOfSekcje());
            Dokument.CreatePages(false);
        }

        public override bool CreateDBData()
        {
            bool created = base.CreateDBData();

            // Searches the default view for a row whose id_karty equals this card's id; only when
            // none exists is a new row added with id_karty and date_create filled, and EndEdit
            // commits it to the table.
            _rowViewKartaKorpW = WPFCommonFunctions.FindRowViewF(TableKartaKorpW.DefaultView, "id_karty", dbKartaMainRow.id);

            if (_rowViewKartaKorpW == null)
            {
                DataView dv = TableKartaKorpW.DefaultView;
                _rowViewKartaKorpW = dv.AddNew();
                _rowViewKartaKorpW["id_karty"] = dbKartaMainRow.id;
                _rowViewKartaKorpW["date_create"] = DateTime.Now;
                _rowViewKartaKorpW.EndEdit();                
            }

            // Now that a row exists, decides isFirstCard against the database and refreshes the
            // help hint.
            CheckAndCopyCardInterview();

            // Unsubscribing before subscribing keeps the handler from being attached twice when
            // CreateDBData runs again on the same row view.
            _rowViewKartaKorpW.PropertyChanged -= _rowViewKartaKorpW_PropertyChanged;
            _rowViewKartaKorpW.PropertyChanged += _rowViewKartaKorpW_PropertyChanged;
            return created;
        }

        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();

            if (dbKartaMainRow != null)
            {
                badanieDataSetTableAdapters.karta_korp_wTableAdapter adapter = new badanieDataSetTableAdapters.karta_korp_wTableAdapter { Connection = Badanie.ConnectionProvider.GetConnection() };
                // Fills the table with this card's rows only; if at least one comes back, the
                // first becomes the card's row and the card counts as edited, otherwise
                // _rowViewKartaKorpW stays as it was.
                adapter.FillByIdKarty(TableKartaKorpW, dbKartaMainRow.id);

                if (TableKartaKorpW.Count > 0)
                {
                    _rowViewKartaKorpW = TableKartaKorpW.DefaultView[0];
                    isEdited = true;
                }
            }
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();

            if (dbKartaMainRow == null)
                return;

            badanieDataSetTableAdapters.karta_korp_wTableAdapter adapter = new badanieDataSetTableAdapters.karta_korp_wTableAdapter { Connection = Badanie.ConnectionProvider.GetConnection() };
            // Stamps date_edit and reasserts id_karty before the adapter writes the table's
            // pending changes; without a main row the method has already returned after the base
            // save and nothing here is written.
            _rowViewKartaKorpW["date_edit"] = DateTime.Now;
            _rowViewKartaKorpW["id_karty"] = dbKartaMainRow.id;
            // isUpdateTable is raised only around the adapter call, so notifications raised while
            // the table is written do not mark the card edited.
            isUpdateTable = true;
            adapter.Update(TableKartaKorpW);
            isUpdateTable = false;
        }

        public override void Delete()
        {
            _kSekcja = null;

            if (_rowViewKartaKorpW != null)
            {
                // DataRowView.Delete drops a row that was only added, or marks a stored row
                // deleted so a later adapter update removes it from the database.
                _rowViewKartaKorpW.Delete();
                _rowViewKartaKorpW = null;
            }

            base.Delete();
        }

        /// <summary>
        /// Does nothing without a row; otherwise sets isFirstCard from a database query and
        /// rebuilds the hint. Copying itself happens in UpdateCardInterview.
        /// </summary>
        public void CheckAndCopyCardInterview()
        {
            if (_rowViewKartaKorpW == null)
                return;

            isFirstCard = false;
            badanieDataSet.karta_korp_wDataTable lastKartaW = new badanieDataSet.karta_korp_wDataTable();
            badanieDataSetTableAdapters.karta_korp_wTableAdapter adapterKartaW = new badanieDataSetTableAdapters.karta_korp_wTableAdapter { Connection = Badanie.ConnectionProvider.GetConnection() };
            // Looks up the patient's last interview; the current examination id is passed so the
            // query can leave the current one out. An empty result (or a study with no patient yet,
            // -1) means this is the first card.
            adapterKartaW.FillLastByIdPatient(lastKartaW, Badanie.PatientID ?? -1, _badanie.CurrentBadanieRow.id);

            // Example: when an earlier study of the patient has an interview row, the query
            // returns it, isFirstCard stays false and CreateHelp offers the Uaktualnij button.
            if (lastKartaW.Count == 0)
                isFirstCard = true;

            CreateHelp();
            UpdateHelpView();
        }

        void ClearCardInverview_Click(object sender, RoutedEventArgs handler)
        {
            // Asks for confirmation only when the form holds user edits; an unedited form is
            // cleared without a prompt.
            if (isEdited && (MessageBox.Show("Czy chcesz wyczyścić formularz?", "Wywiad", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes))
                return;

            isUpdateTable = true;

            // Resets every writable column except id_karty to its column default (DBNull.Value
            // where none is set), so the row stays linked to this card; the mute flag keeps these
            // writes from setting isEdited.
            for (int i = 0; i < _rowViewKartaKorpW.Row.ItemArray.Count(); i++)
            {
                if (!TableKartaKorpW.Columns[i].ReadOnly)
                    if (TableKartaKorpW.Columns[i].ColumnName != "id_karty")
                    _rowViewKartaKorpW.Row[i] = TableKartaKorpW.Columns[i].DefaultValue;
            }

            // Re-renders the current card so the cleared values show; the flags are then reset and
            // the hint rebuilt for the unedited state.
            Badanie.RefreshCurrentKartaBadania();

            isEdited = false;
            isUpdateTable = false;

            CreateHelp();
            UpdateHelpView();
        }

        /// <summary>
        /// Defaulted parameters let it serve both as a button handler and as a plain call.
        /// </summary>
        void UpdateCardInterview_Click(object sender = null, RoutedEventArgs handler = null)
        {
            UpdateCardInterview();
            Badanie.RefreshCurrentKartaBadania();
        }

        /// <summary>
        /// The hint currently in PomocDoKarty, kept so the next CreateHelp can remove it before
        /// choosing a new one.
        /// </summary>
        KartaElementPomocy _infoForUpdateCard;
        /// <summary>
        /// Picks one of six hints, but only while the card's open state is None and a row exists;
        /// otherwise the previous hint is just removed. The choice goes by isFirstCard, then the
        /// row's isCopied, then isEdited: a copied non-first card that was then changed gets
        /// CopyAndEdit with Wyczyść and Uaktualnij, an unchanged copy only Wyczyść.
        /// </summary>
        public override void CreateHelp()
        {
            base.CreateHelp();

            DocumentOpenStatus currentCardState = _badanie.GetKartaBadaniaState(this);

            // Removing the old hint first keeps repeated calls from stacking hints.
            if (_infoForUpdateCard != null)
                this.PomocDoKarty.Remove(_infoForUpdateCard);

            if (currentCardState == DocumentOpenStatus.None)
            {
                if (_rowViewKartaKorpW == null)
                    return;

                if (isFirstCard)
                {
                    // A first card has nothing to copy from, so there is no Uaktualnij button:
                    // edits offer only Wyczyść, and an untouched first card shows the text with no
                    // button.
                    if (isEdited)
                        _infoForUpdateCard = new KartaElementPomocy(
                        KartaElementPomocyTyp.Normal,
                        "txtBadanieKartaWywiadBrakKarty",
                        null,
                        new[] { "Wyczyść" },
                        new[] { new RoutedEventHandler(ClearCardInverview_Click) },
                        KartaElementPomocyMode.Default,
                        KartaPomocyEnumsPriority.normal
                       );
                    else
                        _infoForUpdateCard = new KartaElementPomocy(
                        KartaElementPomocyTyp.Normal,
                        "txtBadanieKartaWywiadBrakKarty",
                        null,
                        KartaElementPomocyMode.ModeOnlyEdit,
                        KartaPomocyEnumsPriority.normal
                       );
                }
                else
                {
                    // isCopied is cast directly to bool, so the column must hold a boolean here.
                    if ((bool)_rowViewKartaKorpW.Row["isCopied"])
                    {
                        if (isEdited)
                            _infoForUpdateCard = new KartaElementPomocy(
                               KartaElementPomocyTyp.Normal,
                               "txtBadanieKartaWywiadCopyAndEdit",
                               null,
                               new[] { "Wyczyść", "Uaktualnij" },
                               new[] { new RoutedEventHandler(ClearCardInverview_Click),
                                      new RoutedEventHandler(UpdateCardInterview_Click)},
                               KartaElementPomocyMode.ModeOnlyEdit,
                               KartaPomocyEnumsPriority.normal
                              );
                        else
                            _infoForUpdateCard = new KartaElementPomocy(
                                 KartaElementPomocyTyp.Normal,
                                 "txtBadanieKartaWywiadCopy",
                                 null,
                                 new[] { "Wyczyść" },
                                 new[] { new RoutedEventHandler(ClearCardInverview_Click) },
                                 KartaElementPomocyMode.ModeOnlyEdit,
                                 KartaPomocyEnumsPriority.normal
                                 );
                    }
                    else
                    {
                        if (isEdited)
                            _infoForUpdateCard = new KartaElementPomocy(
                              KartaElementPomocyTyp.Normal,
                              "txtBadanieKartaWywiadNoCopy",
                              null,
                              new[] { "Wyczyść", "Uaktualnij" },
                              new[] { new RoutedEventHandler(ClearCardInverview_Click),
                                      new RoutedEventHandler(UpdateCardInterview_Click) },
                              KartaElementPomocyMode.ModeOnlyEdit,
                              KartaPomocyEnumsPriority.normal
                             );
                        else
                            _infoForUpdateCard = new KartaElementPomocy(
                                KartaElementPomocyTyp.Normal,
                                "txtBadanieKartaWywiadCanCopy",
                                null,
                                new[] { "Uaktualnij" },
                                new[] { new RoutedEventHandler(UpdateCardInterview_Click) },
                                KartaElementPomocyMode.ModeOnlyEdit,
                                KartaPomocyEnumsPriority.normal
                               );

                    }
                }

                if (_infoForUpdateCard != null)
                    this.PomocDoKarty.Add(_infoForUpdateCard);
            }
        }

        /// <summary>
        /// Copies the patient's last earlier interview into this card's row; with no earlier
        /// interview it only refreshes the hint and changes nothing.
        /// </summary>
        public void UpdateCardInterview()
        {
            badanieDataSet.karta_korp_wDataTable lastKartaW = new badanieDataSet.karta_korp_wDataTable();
            badanieDataSetTableAdapters.karta_korp_wTableAdapter adapterKartaW = new badanieDataSetTableAdapters.karta_korp_wTableAdapter { Connection = Badanie.ConnectionProvider.GetConnection() };
            adapterKartaW.FillLastByIdPatient(lastKartaW, Badanie.PatientID ?? -1, _badanie.CurrentBadanieRow.id);

            if (lastKartaW.Count == 0)
            {
                CreateHelp();
                UpdateHelpView();
                return;
            }

            // By operator precedence this reads (stored row and not a copy) or edited: the prompt
            // appears when user edits or a stored own interview would be overwritten, while a
            // freshly added unedited row or an unedited copy is replaced without asking.
            if ((_rowViewKartaKorpW.Row.RowState != DataRowState.Added) &&
                 !(bool)_rowViewKartaKorpW.Row["isCopied"] || isEdited)
            {
                if (MessageBox.Show("Wszelkie dane wprowadzone zostaną zastąpione.\nCzy chcesz kontynuować?", "Wywiad", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    return;
            }

            isUpdateTable = true;

            badanieDataSet.karta_korp_wRow drv = lastKartaW[0];

            // Copies by column index, which lines up because both rows come from the same
            // karta_korp_w table type; read-only columns and id_karty are skipped so the row keeps
            // its own key and card link, and every other column takes the earlier value.
            for (int i = 0; i < _rowViewKartaKorpW.Row.ItemArray.Count(); i++)
            {
                if (!drv.Table.Columns[i].ReadOnly)
                    if (drv.Table.Columns[i].ColumnName != "id_karty")
                        _rowViewKartaKorpW.Row[i] = drv[i];
            }

            // Set after the loop, so the copied isCopied value never survives; with isEdited false
            // and isFirstCard false, CreateHelp then picks the Copy hint with only Wyczyść.
            _rowViewKartaKorpW.Row["isCopied"] = true;
            isEdited = false;
            isUpdateTable = false;
            CreateHelp();
            UpdateHelpView();
        }


        /// <summary>
        /// Any change to the row outside the code's own bulk writes marks the card edited and
        /// rebuilds the hint, so confirmations and the edited variants of the hint take effect.
        /// </summary>
        void _rowViewKartaKorpW_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (isUpdateTable)
                return;

            isEdited = true;
            CreateHelp();
            UpdateHelpView();
        }

        /// <summary>
        /// This base version throws on every call, so a caller needs a subclass that overrides it.
        /// </summary>
        public virtual void CopyCardInterview(badanieDataSet.karta_korp_wRow row)
        { 
            throw new Exception("Funkcja CopyCardInterview w BadanieViewModel musi być przeciążona.");
        }       
    }
}
