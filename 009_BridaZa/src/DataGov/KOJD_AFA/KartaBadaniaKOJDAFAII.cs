/*
 * The extended record card keeps its fields in one karta_kojd_afa_II detail row, joined to its
 * main row by id_karty. CreateDBData adds that row after the base makes the main row, and
 * LoadCardFromBase fills the table by the stored card's id. SaveCardToBase writes the table after
 * the base save, and Remove drops the row before the base does. The document holds the header, the
 * document-id form and the body, whose parts bind to that row.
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
    /// A card with one detail row in karta_kojd_afa_II, tied to the main card row through id_karty.
    /// </summary>
    public class KartaBadaniaKOJDAFAII : KartaBadania
    {
        /// <summary>
        /// Held through the property so views bound to the card hear of a new detail row; the
        /// setter notifies only when the value differs.
        /// </summary>
        private DataRowView rowViewKartaII;

        internal DataRowView RowViewKartaII
        {
            get { return rowViewKartaII; }

            private set
            {
                if (object.Equals(rowViewKartaII, value))
                {
                    return;
                }
                rowViewKartaII = value;
                OnPropertyChanged(nameof(RowViewKartaII));
            }
        }

        public KartaBadaniaKOJDAFAII(BadanieViewModel badanie) : base(badanie, "KOJDA2", "KOJD-AFA-II", 0)
        {
        }

        /// <summary>
        /// The short card code shown is the title KOJD-AFA-II, not the card code KOJDA2.
        /// </summary>
        protected override string GetTitleShordCardCode()
        {
            return Title;
        }

        public override BridaZa.Stuff.Services.Documents.IBadanieContentModelView BeforeShowEvent()
        {
            // Built on the first show only; later shows return the same document.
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

            PageHeader header = new PageHeader(this, "KARTA ZAPISU (ROZSZERZONA)");
            kdokument.AddSekcje(header.GetKSekcja(), null);

            CardDocumentId cardAddForm = new CardDocumentId() { DataContext = this };
            kdokument.AddSekcje(cardAddForm.GetListOfSekcje(), null);

            KSekcjaCardAFAII card = new KSekcjaCardAFAII();
            // The body's parts are taken out of its panel and bound to whatever detail row is set
            // at this moment.
            kdokument.AddSekcje(card.GetSekcje(), RowViewKartaII);

            kdokument.FooterCreator = FooterCreator;

            kdokument.CreatePages(false);
            base.Dokument = kdokument;
        }

        public override bool CreateDBData()
        {
            bool change = base.CreateDBData();
            // Keeps one detail row per card: a second call adds nothing once the row was loaded or
            // added.
            if (RowViewKartaII == null)
            {
                RowViewKartaII = Badanie.datasetBadanie.karta_kojd_afa_II.DefaultView.AddNew();
                // The main row's id as it stands now; SaveCardToBase sets it again from the stored
                // main row before writing.
                RowViewKartaII["id_karty"] = KartaMainRowView["id"];
                RowViewKartaII.EndEdit();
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
                    var tableAdapter = new BridaZa.Documents.badanieDataSetTableAdapters.karta_kojd_afa_IITableAdapter();
                    tableAdapter.Connection = db.Connection;
                    tableAdapter.FillByIdKarty(Badanie.datasetBadanie.karta_kojd_afa_II, DbKartaMainRow.id);
                }

                // The first loaded row becomes the detail row; with none it stays null, so a later
                // CreateDBData adds one.
                if (Badanie.datasetBadanie.karta_kojd_afa_II.Count > 0)
                {
                    RowViewKartaII = Badanie.datasetBadanie.karta_kojd_afa_II.DefaultView[0];
                }
            }
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
            if (DbKartaMainRow != null && RowViewKartaII != null)
            {
                using (var db = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var tableAdapter = new BridaZa.Documents.badanieDataSetTableAdapters.karta_kojd_afa_IITableAdapter();
                    tableAdapter.Connection = db.Connection;
                    // Set after the base save, so the link uses the stored main row's id.
                    RowViewKartaII["id_karty"] = DbKartaMainRow.id;
                    tableAdapter.Update(Badanie.datasetBadanie.karta_kojd_afa_II);
                }
            }
        }

        public override void Remove()
        {
            if (RowViewKartaII != null)
            {
                // A detached row is in no table's rows, so it is only dropped from the field.
                if (RowViewKartaII.Row.RowState != DataRowState.Detached)
                    RowViewKartaII.Row.Table.Rows.Remove(RowViewKartaII.Row);
                RowViewKartaII = null;
            }
            base.Remove();
        }
    }
}
