using System.Collections.Generic;
using System.Linq;
using BridaZa.DataGov.KOGS.Interface;
using BridaZa.Documents.General;
using KDocuments.BridaZa.Schema.DocumentElements;

namespace BridaZa.DataGov.KOGS.Parts
{
    /// <summary>
    /// A KOGS card of one part of the school year (autumn, spring, or their extensions): its
    /// title names the part, its index is the part, and its tests are the levels of the part's age
    /// (MSC_1 autumn, MSC_2 spring, MSC_3 and MSC_4 their extensions) in every sphere of the study.
    /// </summary>
    public abstract class PrimitiveKartaBadaniaKOGS : KartaBadania
    {
        protected PrimitiveKartaBadaniaKOGS(BadanieViewModel badanie, string kartaCode, KOGSStudyType studyType)
            : base(badanie, kartaCode, null, (int)studyType)
        {
            StudyType = studyType;
            Title = PrepareTitle(kartaCode, studyType);
        }

        public KOGSStudyType StudyType { get; }

        /// <summary>
        /// The age code of a part's levels in the sphere definitions.
        /// </summary>
        public static string CreateAgeName(KOGSStudyType studyType) => "MSC_" + ((int)studyType + 1);

        public string PrepareTitle(string kartaCode, KOGSStudyType studyType)
        {
            switch (studyType)
            {
                case KOGSStudyType.Autumn: return kartaCode + " jesień";
                case KOGSStudyType.Spring: return kartaCode + " wiosna";
                case KOGSStudyType.AutumnExp: return kartaCode + " jesień (rozszerzenie)";
                default: return kartaCode + " wiosna (rozszerzenie)";
            }
        }

        internal IBadanieKOGS StudyKOGS => Badanie as IBadanieKOGS;

        /// <summary>
        /// The level of this part's age in each sphere that has one, in the order of the spheres.
        /// </summary>
        public IEnumerable<Level> Levels => StudyKOGS?.DocumentSchemaManager.Spheres
            .Select(x => x.Levels.FirstOrDefault(y => y.Age == CreateAgeName(StudyType))).Where(x => x != null) ?? Enumerable.Empty<Level>();

        /// <summary>
        /// A study holds a code once per part, so the part's karta_main row is the one of its code
        /// and number.
        /// </summary>
        public override void LoadCardFromBase()
        {
            LoadCardFromBaseWhere(Badanie.DatabaseProvider, this, $"typ_karty = '{KartaCode}' AND numer = {(int)StudyType}", out var kartaMainRowView, out var datyBadan);
            if (kartaMainRowView == null)
                return;
            KartaMainRowView = kartaMainRowView;
            DatyBadan = datyBadan;
        }

        public override bool CreateDBData()
        {
            if (!base.CreateDBData())
                return false;
            KartaMainRowView["numer"] = (int)StudyType;
            return true;
        }
    }
}
