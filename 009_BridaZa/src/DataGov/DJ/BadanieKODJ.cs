using System.Collections.Generic;
using System.Data;
using System.Linq;
using BridaZa.DataGov.DJ;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.General.Cards;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;

namespace BridaZa.DataGov
{
    /// <summary>
    /// The DJ study (diagnosis of stuttering): the cards DJ-1 to DJ-8.1;8.2, each with its own row
    /// in the card table of its code (karta_dj_*), tied to its karta_main row by id_karty. A study
    /// holds one card of each code (BadanieKODJKarty); a stored one opens its stored cards and a fresh
    /// one of each code it holds no row of. As in the other studies, the patient's card comes first and
    /// the approval card last.
    /// </summary>
    public class BadanieKODJ : BadanieViewModel
    {
        public override DocumentType TypBadania => DocumentType.DJ;

        internal KartaBadaniaDaneWymagane _kartaDaneWym { get; private set; }
        internal KartaBadaniaZatwierdzanie _kartaZatwierdzanie { get; private set; }

        public BadanieKODJ(IBridaZaWindow mainWindow,
            DocumentOpenMode openMode = DocumentOpenMode.Edition,
            int? idBadania = null)
            : base(mainWindow, idBadania, openMode)
        {
            _kartaDaneWym = new KartaBadaniaDaneWymagane(this);
            _listKartyBadania.Add(_kartaDaneWym);
            _kartaZatwierdzanie = new KartaBadaniaZatwierdzanie(this);
            _listKartyBadania.Add(_kartaZatwierdzanie);

            if (idBadania.HasValue)
                LoadKartyFromBase();
            else
                foreach (var card in BadanieKODJKarty.Cards)
                    _listKartyBadania.Insert(_listKartyBadania.IndexOf(_kartaZatwierdzanie), CreateCard(card.Code));

            ShowKartaBadania(_kartaDaneWym);
            UpdateViewControls();
        }

        /// <summary>
        /// The study row for the patient is made first, then the patient's card takes the patient.
        /// </summary>
        public override bool SelectPatient(long idPatient)
        {
            CreateNewBadanieRow(idPatient);
            if (!_kartaDaneWym.UpdatePatientSelected())
                return false;
            // The DJ cards make their rows when they are first shown.
            CreateKartyDBData(_kartaDaneWym);
            return true;
        }

        /// <summary>
        /// Until the study has its patient only the patient's card can be used.
        /// </summary>
        public override void UpdateViewControls()
        {
            foreach (var karta in _listKartyBadania)
                if (karta != _kartaDaneWym)
                    karta.Enabled = PatientID.HasValue;
            base.UpdateViewControls();
        }

        /// <summary>
        /// The card view model of a DJ code; DJ-3, DJ-7 and DJ-8 have their own.
        /// </summary>
        private KartaBadaniaDJ_ViewModel CreateCard(string code)
        {
            switch (code)
            {
                case "DJ-3": return new KartaBadaniaDJ3_ViewModel(this);
                case "DJ-7": return new KartaBadaniaDJ7_ViewModel(this);
                case "DJ-8.1;8.2": return new KartaBadaniaDJ8_ViewModel(this);
                default: return new KartaBadaniaDJ_ViewModel(this, code);
            }
        }

        /// <summary>
        /// The card table of a DJ code (karta_dj_*), or null for another code.
        /// </summary>
        public DataTable Get_DJ_DataTable(string kartaCode)
        {
            var card = BadanieKODJKarty.Cards.FirstOrDefault(x => x.Code == kartaCode);
            if (card.Table == null)
                return null;
            switch (card.Table)
            {
                case "karta_dj_1": return datasetBadanie.karta_dj_1;
                case "karta_dj_21": return datasetBadanie.karta_dj_21;
                case "karta_dj_22": return datasetBadanie.karta_dj_22;
                case "karta_dj_3": return datasetBadanie.karta_dj_3;
                case "karta_dj_4": return datasetBadanie.karta_dj_4;
                case "karta_dj_5": return datasetBadanie.karta_dj_5;
                case "karta_dj_6": return datasetBadanie.karta_dj_6;
                case "karta_dj_7": return datasetBadanie.karta_dj_7;
                default: return datasetBadanie.karta_dj_8;
            }
        }

        /// <summary>
        /// Reads the card tables of the study, then makes its cards: one of each stored DJ karta_main
        /// row, and a fresh one of each code with no row (a card not shown before the save).
        /// </summary>
        public override void LoadKartyFromBase()
        {
            base.LoadKartyFromBase();
            using (var use = DatabaseProvider.DatabaseUseFactory.Use())
                foreach (var card in BadanieKODJKarty.Cards)
                    new karta_CardTableAdapter<DataTable>(card.Table) { Connection = use.Connection }.FillByIdBadania(Get_DJ_DataTable(card.Code), IdBadania);

            foreach (var card in BadanieKODJKarty.StoredCards(TableFragmentKartaMain))
            {
                var karta = CreateCard(card.Code);
                if (card.KartaMainId.HasValue)
                    karta.LoadCard_DJ_FromBase(card.KartaMainId.Value);
                _listKartyBadania.Insert(_listKartyBadania.IndexOf(_kartaZatwierdzanie), karta);
            }
        }

        /// <summary>
        /// After the study and its cards are written (the cards point their rows at their stored
        /// karta_main ids), writes the changed rows of the card tables.
        /// </summary>
        protected override bool SaveBadanieToBaseOverride(bool showMessage = true)
        {
            if (!base.SaveBadanieToBaseOverride(showMessage))
                return false;
            using (var use = DatabaseProvider.DatabaseUseFactory.Use())
                foreach (var card in BadanieKODJKarty.Cards)
                {
                    var table = Get_DJ_DataTable(card.Code);
                    if (table.GetChanges() != null)
                        new karta_CardTableAdapter<DataTable>(card.Table) { Connection = use.Connection }.Update(table);
                }
            return true;
        }
    }
}
