using System;
using System.Data;
using System.Linq;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using KDocuments.BridaZa.Schema.DocumentTherapy;
using BridaZa.DataGov.General.Interface;
using BridaZa.DataGov.TherapyProgram;
using BridaZa.DataGov.TherapyProgram.Models;
using BridaZa.Documents.General;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.General.Study.TherapyProgramAC
{
    /// <summary>
    /// A therapy programme made from a study of the A/C path: the study's failed attempts give one
    /// therapy card each per sphere, age and category, tied to the programme's matching attempt,
    /// and the ages of those cards are the programme's ages.
    /// </summary>
    public abstract class TherapyProgramForAC : TherapyProgramWithProgress
    {
        public TherapyProgramForAC(MainWindow mainWindow, DocumentOpenMode OpenInReadOnly = DocumentOpenMode.Normal, int? idBadania = null, BadanieViewModel parentViewModel = null)
            : base(mainWindow, OpenInReadOnly, idBadania, parentViewModel)
        {
        }

        /// <summary>
        /// The code of the therapy cards: the study's type with "-PT" (e.g. KORP-PT), numbered.
        /// </summary>
        protected string TherapyCardCode => DocumentType.ConvertToStudy(TypBadania)?.Code + "-PT";

        /// <summary>
        /// A study that hands its results on gives the programme's cards; a subclass may have set
        /// them already.
        /// </summary>
        internal override void PrepareTherapyProgramFromStudy(BadanieViewModel parentViewModel)
        {
            if (ResultsForTherapyProgram == null && parentViewModel is IStudyWithTherapy study)
            {
                ResultsForTherapyProgram = study.GetResultsForTherapyProgram();
            }

            if (ResultsForTherapyProgram != null)
            {
                FindAndPreparePersonalDefaultTherapy(DocumentSchemaManager, ResultsForTherapyProgram);
            }

            base.PrepareTherapyProgramFromStudy(parentViewModel);
        }

        /// <summary>
        /// Ties each card to the first attempt of the detailed goal of its sphere, age and category
        /// that names one of the card's attempts (else the goal's first attempt), and adds the
        /// card's age to the programme's ages. A card with no such goal keeps no attempt.
        /// </summary>
        internal void FindAndPreparePersonalDefaultTherapy(DocumentSchemaManager document, TherapyCardsList therapies)
        {
            if (document?.Therapy == null || therapies == null)
            {
                return;
            }

            foreach (TherapyCardSpecyfication card in therapies.CardSpecyfications)
            {
                TherapyProgramCelSzczegolowy celSzczegolowy = document.Therapy.CeleOgolne
                    .Where(x => x.SphereType == card.SphereType)
                    .SelectMany(x => x.CeleSzczegolowe)
                    .FirstOrDefault(x => x.IdAge == card.CodeAge && x.IdCat == card.IdCategory);
                if (celSzczegolowy == null)
                {
                    continue;
                }

                card.Proba = celSzczegolowy.Proba.FirstOrDefault(x => (x.Attempt ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries).Intersect(card.Attempts).Any())
                    ?? celSzczegolowy.Proba.FirstOrDefault();

                if (document.Therapy.Age.IndexOf(card.CodeAge) < 0)
                {
                    document.Therapy.Age.Add(card.CodeAge);
                }
            }
        }

        /// <summary>
        /// After the progress and profile cards, one therapy card for each of the study's results.
        /// </summary>
        public override void CreateDedicatedCard()
        {
            base.CreateDedicatedCard();

            if (ResultsForTherapyProgram == null)
            {
                return;
            }

            int ordinalNumber = _listKartyBadania.OfType<TherapyCardBase>().Count();
            foreach (TherapyCardSpecyfication card in ResultsForTherapyProgram.CardSpecyfications)
            {
                var therapyCard = new TherapyCardBase(this, TherapyCardCode, ++ordinalNumber) { CardSpecyfication = card };
                therapyCard.AddListenerForTherapyProbeResult(card.Proba);
                _listKartyBadania.Add(therapyCard);
                // A new programme's cards get their rows now: the row keeps the card's specification.
                if (CurrentBadanieRow != null && !IsPreviewMode)
                {
                    therapyCard.CreateDBData();
                }
            }
        }

        /// <summary>
        /// The therapy cards of a stored programme are made from its card rows before they are
        /// read; each reads its specification from its extension row.
        /// </summary>
        public override void LoadKartyFromBase()
        {
            foreach (DataRow row in TableFragmentKartaMain.Rows)
            {
                if (row.RowState == DataRowState.Deleted || !(row["typ_karty"] is string code) || !code.StartsWith(TherapyCardCode))
                {
                    continue;
                }
                if (_listKartyBadania.Any(x => x.KartaCode == code) || !int.TryParse(code.Substring(TherapyCardCode.Length), out int ordinalNumber))
                {
                    continue;
                }
                _listKartyBadania.Add(new TherapyCardBase(this, TherapyCardCode, ordinalNumber));
            }

            base.LoadKartyFromBase();
        }
    }
}
