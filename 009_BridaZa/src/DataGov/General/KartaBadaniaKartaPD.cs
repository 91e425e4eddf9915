/*
 * Keeps the PD card's own karta_korp_pd row, tied to the card's karta_main row by id_karty, in
 * step with that row: it is made with the main row, loaded after it, re-pointed and written after
 * the base save, and deleted with the card. Each time the card is shown, its document is rebuilt:
 * the header, the document id, the study's description, one line for each age result, and then the
 * study type's written fields, which are bound to the PD row.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Content.Documents;
using BridaZa.DataGov.General.Study;
using BridaZa.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.DataGov.General
{
    /// <summary>
    /// The description of the profile (card PD) of an A/C study: the study's description, the
    /// spheres' results by age level (in the card's order of ages) and the written fields of its row
    /// (karta_korp_pd), which a study type lays out and fills from card P.
    /// </summary>
    public class KartaBadaniaKartaPD : KartaBadania, IKartaGeneral
    {
        private DataRowView rowViewPD;

        public KartaBadaniaKartaPD(BadanieAC badanie)
            : base(badanie, GetCardCode(badanie), "Opis profilu", 0)
        {
            BadanieAC = badanie;
        }

        public BadanieAC BadanieAC { get; }

        /// <summary>
        /// The order of the age levels in the results (the oldest first when descending).
        /// </summary>
        public ListSortDirection SortDirection { get; set; } = ListSortDirection.Ascending;

        public DataRowView RowViewPD
        {
            get => rowViewPD;
            // The change is raised so that fields bound to RowViewPD follow a row that is made,
            // loaded or dropped.
            private set { rowViewPD = value; OnPropertyChanged(nameof(RowViewPD)); }
        }

        /// <summary>
        /// The code is built from the study type, so a type string "ab" gives "AB‑PD".
        /// </summary>
        public static string GetCardCode(BadanieViewModel badanie) => badanie.TypBadaniaString.ToUpper() + "‑PD";

        public override bool CreateDBData()
        {
            // A PD row is added only once, so a second call returns false even when the base
            // succeeds.
            if (base.CreateDBData() && RowViewPD == null)
            {
                RowViewPD = Badanie.datasetBadanie.karta_korp_pd.DefaultView.AddNew();
                RowViewPD["id_karty"] = DbKartaMainRow.id;
                RowViewPD.EndEdit();
                return true;
            }
            return false;
        }

        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            // Without a karta_main row there is no id_karty to look up, so RowViewPD keeps its
            // earlier value.
            if (DbKartaMainRow == null)
                return;
            using (var use = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                new karta_korp_pdTableAdapter { Connection = use.Connection }.FillByIdKarty(Badanie.datasetBadanie.karta_korp_pd, DbKartaMainRow.id);
            RowViewPD = FindRowView(Badanie.datasetBadanie.karta_korp_pd.DefaultView, "id_karty", DbKartaMainRow.id);
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
            // The base save runs first, so the PD row takes the main row's id as it stands after
            // that save.
            if (DbKartaMainRow != null && RowViewPD != null)
                RowViewPD["id_karty"] = DbKartaMainRow.id;
            else if (Badanie.datasetBadanie.karta_korp_pd.GetChanges(DataRowState.Deleted) == null)
                return;
            // This is reached with a PD row to write, or with no PD row but pending deletions
            // (from Remove), which still have to be written.
            using (var use = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                new karta_korp_pdTableAdapter { Connection = use.Connection }.Update(Badanie.datasetBadanie.karta_korp_pd);
        }

        public override void Remove()
        {
            // The row is deleted only if it is not already deleted.
            if (RowViewPD != null && RowViewPD.Row.RowState != DataRowState.Deleted)
                RowViewPD.Delete();
            RowViewPD = null;
            // Clearing the document makes the next show build it anew.
            Dokument = null;
            base.Remove();
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            // The document is rebuilt on every show, so it follows the current results and fields.
            PrepareDocument();
            return BadanieContent = Dokument;
        }

        public override void PrepareDocument()
        {
            base.PrepareDocument();
            var dokument = new KDokumentWithAutoDataContext(this);
            var pageHeader = new PageHeader(this) { PageCode = TitleShortCode, PageTitle = Title.ToUpper() };
            dokument.AddSekcje(pageHeader.GetKSekcja());
            dokument.AddSekcje(new CardDocumentId { DataContext = this }.GetListOfSekcje(), null);
            dokument.AddSekcje(new KSekcja(new TextBlock { Text = BadanieAC.DescriptionStudyForCardPD, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(4) }, false));

            // The sphere titles, keyed by sphere type, are handed to the study, which prepares
            // Results from them.
            var dictionary = BadanieAC.DocumentSchemaManager.Spheres.ToDictionary(x => x.Type, x => x.FullTitle);
            BadanieAC.PrepareResultsToShow(dictionary);
            // Descending keeps the order the study holds; the default, Ascending, reverses it.
            var results = SortDirection == ListSortDirection.Descending ? BadanieAC.Results.ToList() : BadanieAC.Results.Reverse().ToList();
            foreach (var result in results)
            {
                // An age code missing from the age collection is shown as the code itself.
                var ageName = BadanieAC.DocumentSchemaManager.AgeCollection.Ages.FirstOrDefault(x => x.AgeCodeName == result.Age)?.AgeName ?? result.Age;
                // Spheres with no level are left out, so with two spheres of which one has no
                // level, only one is listed.
                var spheres = string.Join(", ", result.Spheres.Where(x => x.Level != null).Select(x => $"{x.Type}: {x.Level.ScoreClassification}"));
                dokument.AddSekcje(new KSekcja(new TextBlock { Text = $"{ageName} — {spheres}", TextWrapping = TextWrapping.Wrap, Margin = new Thickness(4, 1, 4, 1) }, false));
            }

            var extended = KSeksjaExtendedFields();
            // When the study type lays out no fields, nothing is added.
            if (extended != null)
                dokument.AddSekcje(extended, RowViewPD);
            dokument.FooterCreator = FooterCreator;
            Dokument = dokument;
            Dokument.CreatePages();
        }

        /// <summary>
        /// The written fields of the card, laid out by the study type.
        /// </summary>
        public virtual List<KSekcja> KSeksjaExtendedFields() => null;

        /// <summary>
        /// Takes the field's text from the row of card P.
        /// </summary>
        public virtual void CopyDataFromDB(DataRowView row, string name)
        {
            // RowViewPD must already exist, and the column must carry the same name in both rows.
            RowViewPD[name] = row[name];
        }
    }
}
