/*
 * Observation card backed by one row of the dataset's karta_korp_o table, linked to the main card
 * row through id_karty. LoadCardFromBase fills that table for the current card and keeps its first
 * row. CreateDBData loads first and creates the main row and a detail row only when none exists.
 * SaveCardToBase writes the table back after the base save. PrepareDocument builds the header,
 * identification and observation sections once, passing along whatever row _rowViewO holds at that
 * moment.
 */
using System.Collections.Generic;
using System.Windows;
using DalbeBex.Controls;
using DalbeBex.Content.Documents;
using KDocuments.BridaZa.Schema.DocumentElements;
using BridaZa.DataGov.General.Study;
using BridaZa.DataGov.KORP.Version.Elementy;
using BridaZa.DataGov.KORP.Version.Sekcje;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.General.Cards.Tests;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff;
using BridaZa.Documents.General.Interface;

namespace BridaZa.DataGov.KORP
{
    internal class KartaBadaniaKORPO : KartaBadania, IKartaGeneral
    {
        System.Data.DataRowView _rowViewO = null;
        KSekcja_KORPO _sekcja_korp_o;

        public KartaBadaniaKORPO(BadanieKORP badanie)
            : base(badanie, "KP-O", "Obserwacja")
        {
        }

        /// <summary>
        /// Yields the observation elements lazily, so _sekcja_korp_o must already exist when the
        /// sequence is enumerated.
        /// </summary>
        public IEnumerable<FrameworkElement> GetListOfSekcje()
        {
            foreach (FrameworkElement logElement in _sekcja_korp_o.kartaObserwacji.Children)
            {
                yield return logElement;
            }
        }

        private FrameworkElement createProfilPoziomWieku()
        {
            return null;
        }

        protected BadanieKORP _badanieKORP
        {
            get { return (BadanieKORP)Badanie; }
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (Dokument == null) PrepareDocument();
            this.BadanieContent = Dokument;
            return Dokument;
        }

        public override void PrepareDocument()
        {
            base.PrepareDocument();

            if (Dokument == null)
            {
                Dokument =
                    new KDokumentWithAutoDataContext(this);
                _sekcja_korp_o = new KSekcja_KORPO();
                PageHeader pageHeader_KORP_C = new PageHeader(this) { PageCode = "KORP-O", PageTitle = "KARTA OBSERWACJI" };
                // The page id shows the study's ordinal number taken from the current study row.
                pageHeader_KORP_C.PageId = _badanieKORP.CurrentBadanieRow.ordinal_study_number;
                Dokument.AddSekcje(pageHeader_KORP_C.GetKSekcja());

                CardDocumentId documentId = new CardDocumentId();
                documentId.DataContext = this;

                Dokument.AddSekcje(documentId.GetListOfSekcje());


                // _rowViewO is handed over with the elements, so only a row loaded or created
                // before this first build reaches them.
                Dokument.AddSekcje(GetListOfSekcje(), _rowViewO);
            }

            Dokument.CreatePages();
        }

        public override bool CreateDBData()
        {
            // Loading first means an existing card is found and reused instead of a second main
            // row being created; true is returned on every path.
            LoadCardFromBase();
            if (DbKartaMainRow == null)
            {
                base.CreateDBData();
                if (_rowViewO == null)
                {
                    // A new detail row is started in the default view and pointed at the new main
                    // row's id, and EndEdit commits it into the table.
                    _rowViewO = Badanie.datasetBadanie.karta_korp_o.DefaultView.AddNew();
                    _rowViewO["id_karty"] = DbKartaMainRow["id"];
                    _rowViewO.EndEdit();

                    return true;
                }
            }
            return true;
        }

        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            if (DbKartaMainRow != null)
            {
                using (var kDatabaseUse = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    karta_korp_oTableAdapter tableAdapterO = new karta_korp_oTableAdapter();
                    tableAdapterO.Connection = kDatabaseUse.Connection;

                    // The adapter uses the connection of kDatabaseUse, which is disposed when the
                    // using block ends.
                    tableAdapterO.FillByIdKarty(Badanie.datasetBadanie.karta_korp_o, (int)DbKartaMainRow["id"]);
                }

                // When no row was found, _rowViewO keeps its previous value.
                if (Badanie.datasetBadanie.karta_korp_o.Count > 0)
                {
                    _rowViewO = Badanie.datasetBadanie.karta_korp_o.DefaultView[0];
                }
            }
        }
        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
            if (DbKartaMainRow != null && _rowViewO != null)
            {
                using (var kDatabaseUse = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    karta_korp_oTableAdapter tableAdapterO = new karta_korp_oTableAdapter();
                    tableAdapterO.Connection = kDatabaseUse.Connection;


                    // id_karty is copied again after the base save, so the detail row carries the
                    // main row's id as it stands after that save.
                    _rowViewO["id_karty"] = DbKartaMainRow["id"];


                    // Update sends every pending change in the karta_korp_o table, not only this
                    // card's row.
                    tableAdapterO.Update(Badanie.datasetBadanie.karta_korp_o);
                }
            }
        }


        public override void Remove()
        {
            if (_rowViewO != null)
            {
                // A detached row is in no table's Rows, so it is only dropped from the field.
                // Otherwise it is removed from its table before the base removal runs.
                if (_rowViewO.Row.RowState != System.Data.DataRowState.Detached) _rowViewO.Row.Table.Rows.Remove(_rowViewO.Row);
                _rowViewO = null;
            }
            base.Remove();
        }
        public bool CanChangeBirdDate() {
            return true;
        }
    }
}
