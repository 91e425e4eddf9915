using System.Collections.Generic;
using System.Linq;
using KDocuments.BridaZa.Schema.DocumentTherapy;
using BridaZa.DataGov.General.Study.TherapyProgramAC;
using BridaZa.DataGov.TherapyProgram.Models;
using BridaZa.Documents.General.Interface;
using BridaZa.MainContentGov.Badania;

namespace BridaZa.DataGov.TherapyProgram
{
    /// <summary>
    /// A therapy card of a programme made from a study: it works on the study's failed attempts of
    /// one sphere, age level and category (its specification, kept in the card's extension row)
    /// through the programme's attempt of the detailed goal they match.
    /// </summary>
    public class TherapyCardBase : KartaTerapii, IKartaExtensionData
    {
        private const char Separator = ';';

        public TherapyCardBase(TherapyProgramForAC badanie, string kartaCode, int? ordinalNumber = null)
            : base(badanie, kartaCode + ordinalNumber, kartaCode, "KARTA TERAPII", ordinalNumber)
        {
        }

        public TherapyCardSpecyfication CardSpecyfication { get; set; } = new TherapyCardSpecyfication();

        /// <summary>
        /// Shows the detailed goals of the card's sphere, age and category only.
        /// </summary>
        protected override IEnumerable<TherapyProgramCelSzczegolowy> GetCeleSzczegolowe(TherapyProgramCelOgolny celOgolny)
        {
            if (celOgolny.SphereType != CardSpecyfication.SphereType)
                return Enumerable.Empty<TherapyProgramCelSzczegolowy>();
            return celOgolny.CeleSzczegolowe.Where(x => x.IdAge == CardSpecyfication.CodeAge && x.IdCat == CardSpecyfication.IdCategory);
        }

        /// <summary>
        /// The programme's attempts the card works on.
        /// </summary>
        public IEnumerable<TherapyProgramProba> GetUsedProba()
        {
            if (CardSpecyfication.Proba != null)
                yield return CardSpecyfication.Proba;
        }

        /// <summary>
        /// A change in the attempt (its skills or forms) rebuilds the card's document when it is
        /// next shown.
        /// </summary>
        public void AddListenerForTherapyProbeResult(TherapyProgramProba proba)
        {
            if (proba == null)
                return;
            proba.PropertyChanged -= Proba_PropertyChanged;
            proba.PropertyChanged += Proba_PropertyChanged;
        }

        private void Proba_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Dokument = null;
        }

        #region ExtensionData

        public IExtensionCardData ExtensionCardData { get; private set; }

        public void CreateExtensionData()
        {
            ExtensionCardData = new SpecyficationData();
        }

        /// <summary>
        /// Reads the specification stored as "sphere;age;category;attempt,attempt".
        /// </summary>
        public void SetExtensionData(string data)
        {
            CreateExtensionData();
            string[] parts = (data ?? "").Split(Separator);
            if (parts.Length < 4)
                return;
            CardSpecyfication.SphereType = parts[0];
            CardSpecyfication.CodeAge = parts[1];
            CardSpecyfication.IdCategory = int.TryParse(parts[2], out int idCategory) ? idCategory : 0;
            CardSpecyfication.Attempts.Clear();
            foreach (string attempt in parts[3].Split(',').Where(x => x.Length > 0))
                CardSpecyfication.Attempts.Add(attempt);
        }

        public string GetExtensionData()
        {
            return string.Join(Separator.ToString(), CardSpecyfication.SphereType, CardSpecyfication.CodeAge,
                CardSpecyfication.IdCategory.ToString(), string.Join(",", CardSpecyfication.Attempts));
        }

        /// <summary>
        /// The specification is set when the card is made and is not edited afterwards.
        /// </summary>
        private sealed class SpecyficationData : IExtensionCardData
        {
            public bool IsChanged => false;

            public void AcceptChanges()
            {
            }
        }

        #endregion
    }
}
