/*
 * Builds the KOJD-AFA-PBM speech trial card: a page header, the card's document id section and a
 * KSekcjaCardAFAPBM section bound to one row of karta_kojd_afa_PBM. CreateDBData adds that row
 * under the main card row, and LoadCardFromBase fills the table by the stored main row's id and
 * takes its first row. SaveCardToBase sets the row's id_karty to the stored main row's id before
 * updating. Remove takes the row out of its table before the base removal.
 */
using System;
using System.Windows;
using System.Collections.Generic;

using BridaZa.DataGov.KOJD_AFA.KSekcje;
using BridaZa.Documents.General;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using DalbeBex.Content.Documents;
using System.Data;

namespace BridaZa.DataGov.KOJD_AFA
{
    /// <summary>
    /// A card with one detail row in karta_kojd_afa_PBM, tied to the main card row through id_karty.
    /// </summary>
    public class KartaBadaniaKOJDAFAPBM : KartaBadania
    {
        private DataRowView rowViewKartaPBM;

        internal DataRowView RowViewKartaPBM
        {
            get { return rowViewKartaPBM; }

            private set
            {
                // Setting the same row again raises no PropertyChanged, so bindings refresh only
                // when the detail row really changes.
                if (object.Equals(rowViewKartaPBM, value))
                {
                    return;
                }
                rowViewKartaPBM = value;
                OnPropertyChanged(nameof(RowViewKartaPBM));
            }
        }

        public KartaBadaniaKOJDAFAPBM(BadanieViewModel badanie) : base(badanie, "KOJDAP", "KOJD-AFA-PBM", 0)
        {
        }

        protected override string GetTitleShordCardCode()
        {
            return Title;
        }

        public override BridaZa.Stuff.Services.Documents.IBadanieContentModelView BeforeShowEvent()
        {
            // The document is built on the first show, and later shows reuse it.
            if (Dokument == null)
            {
                PrepareDocument();
            }
            return Dokument;
        }

        public override void PrepareDocument()
        {
            base.PrepareDocument();

            KDokument kdokument = new KDokumentWithAutoDataContext(this);

            PageHeader header = new PageHeader(this, "PRÓBY BADANIA MOWY");
            kdokument.AddSekcje(header.GetKSekcja(), null);

            CardDocumentId cardAddForm = new CardDocumentId() { DataContext = this };
            kdokument.AddSekcje(cardAddForm.GetListOfSekcje(), null);

            KSekcjaCardAFAPBM card = new KSekcjaCardAFAPBM();
            // Only this section takes the detail row as its data; the header and id sections pass
            // null.
            kdokument.AddSekcje(card.GetSekcje(), RowViewKartaPBM);

            kdokument.FooterCreator = FooterCreator;

            kdokument.CreatePages(false);
            base.Dokument = kdokument;
        }

        public override bool CreateDBData()
        {
            bool change = base.CreateDBData();
            // A row is added only when the card has none, so a loaded or earlier created row keeps
            // the card from getting a second one. The returned change tells the caller whether a
            // row was made.
            if (RowViewKartaPBM == null)
            {
                RowViewKartaPBM = Badanie.datasetBadanie.karta_kojd_afa_PBM.DefaultView.AddNew();
                // This is the main row's id as it stands in the dataset; SaveCardToBase overwrites
                // it with the stored main row's id.
                RowViewKartaPBM["id_karty"] = KartaMainRowView["id"];
                RowViewKartaPBM.EndEdit();
                change = true;
            }
            return change;
        }

        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            if (DbKartaMainRow != null)
            {
                using (var db = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var tableAdapter = new BridaZa.Documents.badanieDataSetTableAdapters.karta_kojd_afa_PBMTableAdapter();
                    tableAdapter.Connection = db.Connection;
                    tableAdapter.FillByIdKarty(Badanie.datasetBadanie.karta_kojd_afa_PBM, DbKartaMainRow.id);
                }

                // With no stored row, RowViewKartaPBM keeps its value, so a later CreateDBData can
                // still add one.
                if (Badanie.datasetBadanie.karta_kojd_afa_PBM.Count > 0)
                {
                    RowViewKartaPBM = Badanie.datasetBadanie.karta_kojd_afa_PBM.DefaultView[0];
                }
            }
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
            if (DbKartaMainRow != null && RowViewKartaPBM != null)
            {
                using (var db = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var tableAdapter = new BridaZa.Documents.badanieDataSetTableAdapters.karta_kojd_afa_PBMTableAdapter();
                    tableAdapter.Connection = db.Connection;
                    // base.SaveCardToBase runs first, so the main row's id taken here is the
                    // stored one.
                    RowViewKartaPBM["id_karty"] = DbKartaMainRow.id;
                    tableAdapter.Update(Badanie.datasetBadanie.karta_kojd_afa_PBM);
                }
            }
        }

        public override void Remove()
        {
            if (RowViewKartaPBM != null)
            {
                // A detached row is not in its table's rows, so it is not removed from them. The
                // reference is cleared either way, so a later CreateDBData makes a new row.
                if (RowViewKartaPBM.Row.RowState != DataRowState.Detached)
                    RowViewKartaPBM.Row.Table.Rows.Remove(RowViewKartaPBM.Row);
                RowViewKartaPBM = null;
            }
            base.Remove();
        }
    }
}
