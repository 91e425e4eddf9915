/*
 * A card for a KOSF examination that builds a paged document from a header, the main KOSF section
 * and summary sections, and stores one karta_kosf_a row linked to the card's main row. The row
 * view _rowViewKOSF is shared state: CreateDBData or LoadCardFromBase sets it, PrepareDocument
 * binds sections to it, SaveCardToBase writes it and Remove deletes it. Sections take the row view
 * as their DataContext when the document is built, so it has to be set before PrepareDocument for
 * them to show its data.
 */
using BridaZa.DataGov.BadaniaCalc;
using BridaZa.DataGov.KOSF.Sekcje;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Documents.General.BadanieContents;
using DalbeBex.Content.Documents;
using badanieDataSetTableAdapters = BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.Helpers;
using BridaZa.Documents.Views.Cards;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Data;
using System.Windows;

namespace BridaZa.DataGov.KOSF
{
    public class KartaBadaniaKOSF : KartaBadania
    {
        /// <summary>
        /// Kept so that CreateHelp and NotifyDateChanged can query and refresh the main section
        /// after the document is built.
        /// </summary>
        private KSekcja_KOSF _sekcja_KOSF;
        private KSekcja_KOSF_Podsumowanie _sekcja_KOSF_Podsumowanie;

        /// <summary>
        /// Stays null until CreateDBData adds a row or LoadCardFromBase finds one.
        /// </summary>
        private DataRowView _rowViewKOSF = null;

        internal KSekcja_KOSF_Podsumowanie Sekcja_KOSF_Podsumowanie { get => _sekcja_KOSF_Podsumowanie; }

        private KOSFPoziom kosfWynik;
        public KOSFPoziom KOSFWynik
        {
            get { return kosfWynik; }
            set {
                // Skips the change notification when the value is unchanged; object.Equals also
                // handles null on either side.
                if (object.Equals(kosfWynik, value))
                    return;
                kosfWynik = value;
                OnPropertyChanged(ResultNames.KOSFWynik);
            }
        }


        public KartaBadaniaKOSF(BadanieKOSF badanie) : base(badanie, "KOSF-A", "KOSF-A", 0)
        {
            // The initial result is built from the examined child's age data.
            this.KOSFWynik = new KOSFPoziom(this.Badanie.WiekMetryka);
        }

        protected BadanieKOSF _badanieKOSF {
            // The cast relies on Badanie being the BadanieKOSF that the constructor received.
            get { return (BadanieKOSF)this.Badanie; }
        }


        public override IBadanieContentModelView BeforeShowEvent()
        {
            // When the age's year part is below 3, a message is shown instead of the document.
            if (this.Badanie.WiekMetryka.WiekMetrykalnyRok < 3)
            {
                return new BCC_MessageBox("Badanie KOSF jest dostępne dla dzieci w wieku powyżej 3;0 lat.");
            }

            // The document is built once and reused on later shows.
            if (this.Dokument == null)
                this.PrepareDocument();
            this.BadanieContent = this.Dokument;
            return this.BadanieContent;
        }

        public override void PrepareDocument()
        {
            base.PrepareDocument();

            // The base call may already have produced a document, and in that case nothing is
            // rebuilt.
            if (this.Dokument != null)
                return;

            var document = new KDokumentWithAutoDataContext(this);

            var headerNagl = new PageHeader(this, @"Umiejętności osiągane przez dziecko w wieku od 3;0 do 7;6 roku życia");

            document.AddSekcje(new KSekcja(headerNagl, true));


            this._sekcja_KOSF = new KSekcja_KOSF(this);
            this._sekcja_KOSF.SetTabIndexex();
            this._sekcja_KOSF.Metryka.Badanie = this._badanieKOSF;
            // Personal data binds to the examination row, while both result borders bind to the
            // KOSF row.
            this._sekcja_KOSF.Dane.DataContext = this._badanieKOSF.BadanieRowView;
            this._sekcja_KOSF.borderBadanieWstepne.DataContext = this._rowViewKOSF;
            this._sekcja_KOSF.borderBadanieWlasciwe.DataContext = this._rowViewKOSF;

            document.AddSekcje(new KSekcja(this._sekcja_KOSF, true));


            this._sekcja_KOSF_Podsumowanie = new KSekcja_KOSF_Podsumowanie();
            this._sekcja_KOSF_Podsumowanie.SetDataContext(this._rowViewKOSF);

            // The summary section contributes several sections at once.
            document.AddSekcje(this._sekcja_KOSF_Podsumowanie.GetListOfSekcje(), null, false);

            document.FooterCreator = this.FooterCreator;

            this.Dokument = document;

            document.CreatePages();
            // Queued at Render priority, so the results refresh after this method returns instead
            // of in the middle of page creation.
            this._sekcja_KOSF.Dispatcher.BeginInvoke(() => this._sekcja_KOSF.UpdateResultControls(), System.Windows.Threading.DispatcherPriority.Render);

        }



        public override bool CreateDBData()
        {
            // The base result is kept unless a new KOSF row is added here.
            var success = base.CreateDBData();

            if (this._rowViewKOSF == null)
            {
                this._rowViewKOSF = this.Badanie.datasetBadanie.karta_kosf_a.DefaultView.AddNew();
                this._rowViewKOSF["id_karty"] = this.DbKartaMainRow["id"];
                // EndEdit commits the new row into the table, linked through id_karty to the main
                // card row.
                this._rowViewKOSF.EndEdit();
                success = true;
            }

            return success;
        }

        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();

            if (this.DbKartaMainRow != null)
            {
                using (var database = this.Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var adapter = new badanieDataSetTableAdapters.karta_kosf_aTableAdapter()
                    {
                        Connection = database.Connection,
                    };

                    // Loads only the rows whose id_karty matches this card's main row id.
                    adapter.FillByIdKarty(this.Badanie.datasetBadanie.karta_kosf_a, (int)this.DbKartaMainRow["id"]);
                }

                // If several rows match, only the first one is used.
                if (this.Badanie.datasetBadanie.karta_kosf_a.Count > 0)
                    this._rowViewKOSF = this.Badanie.datasetBadanie.karta_kosf_a.DefaultView[0];
            }
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();

            if (this.DbKartaMainRow != null && this._rowViewKOSF != null)
            {
                using (var database = this.Badanie.DatabaseProvider.DatabaseUseFactory.Use())
                {
                    var adapter = new badanieDataSetTableAdapters.karta_kosf_aTableAdapter();
                    adapter.Connection = database.Connection;
                    // The row is re-linked to the main row's id after the base save has run and
                    // just before writing.
                    this._rowViewKOSF["id_karty"] = this.DbKartaMainRow["id"];
                    // Update writes every pending change in the karta_kosf_a table, not only this
                    // row.
                    adapter.Update(this.Badanie.datasetBadanie.karta_kosf_a);
                }
            }
        }

        public override void Remove()
        {
            this._sekcja_KOSF = null;

            if (this._rowViewKOSF != null)
            {
                // The row is deleted and the reference cleared, so later saves skip this card's
                // KOSF data.
                this._rowViewKOSF.Delete();
                this._rowViewKOSF = null;
            }

            base.Remove();
        }

        public override bool CheckCard()
        {
            // The document has to exist because CreateHelp reads the main section.
            if (this.Dokument == null)
                this.PrepareDocument();

            this.CreateHelp();

            // Any validation error from the help list makes the card invalid.
            if (this.PomocDoKarty.GetValidationError().Count > 0)
                return false;

            return true;
        }

        public override void CreateHelp()
        {
            base.CreateHelp();

            // The completeness check runs only while the examination is in approval.
            if (this.Badanie.IsInApproval)
            {
                if (this.Dokument == null)
                    this.PrepareDocument();

                if (!this._sekcja_KOSF.CzyOdwodziedziWypelnione())
                {
                    // The error is added in SaveEnabled mode with the key txtKOSFnotfill.
                    var eltPomocy = new KartaElementPomocy(KartaElementPomocyTyp.Error, @"txtKOSFnotfill", null, KartaElementPomocyMode.SaveEnabled, KartaPomocyEnumsPriority.Normal);
                    this.PomocDoKarty.Add(eltPomocy);
                }

            }
        }

        public void NotifyDateChanged()
        {
            // Without a document there is no section to refresh.
            if (this.Dokument == null)
                return;
            this._sekcja_KOSF.UpdateResultControls();
        }
    }
}
