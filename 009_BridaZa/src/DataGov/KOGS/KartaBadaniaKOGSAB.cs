using System.Data;
using System.Linq;
using BridaZa.DataGov.KOGS.Parts;
using BridaZa.DataGov.KOGS.Views;
using BridaZa.Documents.General;
using BridaZa.Documents.Views.Cards;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Content.Documents;
using KDocuments.BridaZa.Schema.DocumentElements;

namespace BridaZa.DataGov.KOGS
{
    /// <summary>
    /// The KOGS test card (KS-AB) of one part of the school year: the tests of the part's level in
    /// every sphere, each scored 0, 1 or 2 points. Each sphere's answers are one karta_ac row of the
    /// card (Sphere, Age, A{test}_result, {sphere}_comments), which the level reads and scores by
    /// the KOGS rule (KOGSLevelScore).
    /// </summary>
    public class KartaBadaniaKOGSAB : PrimitiveKartaBadaniaKOGS
    {
        public KartaBadaniaKOGSAB(BadanieViewModel badanie, string kartaCode, KOGSStudyType studyType)
            : base(badanie, kartaCode, studyType)
        {
        }

        public override IBadanieContentModelView BeforeShowEvent()
        {
            CreateDBData();
            if (Dokument == null)
                PrepareDocument();
            return Dokument;
        }

        public override void PrepareDocument()
        {
            var kdokument = new KDokumentWithAutoDataContext(this);
            kdokument.AddSekcje(new PageHeader(this).GetKSekcja());
            foreach (var level in Levels)
                kdokument.AddSekcje(new KSekcja(new KOGS_LevelView { DataContext = level }, true));
            kdokument.FooterCreator = FooterCreator;
            kdokument.CreatePages(false);
            Dokument = kdokument;
        }

        /// <summary>
        /// Adds the card's rows when it has none (once the study has its row), then makes sure each
        /// sphere has its karta_ac row and that the part's levels read and score their rows.
        /// </summary>
        public override bool CreateDBData()
        {
            // A new study has no row until its patient is chosen; its cards get theirs then.
            if (Badanie.CurrentBadanieRow == null)
                return false;
            bool change = base.CreateDBData();
            if (DbKartaMainRow == null)
                return change;
            var table = Badanie.datasetBadanie.Tables["karta_ac"];
            foreach (var level in Levels)
            {
                string sphere = level.FindParent<Sphere>().Type;
                var view = new DataView(table, $"Id_karty = {DbKartaMainRow.id} AND Sphere = '{sphere}'", "", DataViewRowState.CurrentRows);
                DataRowView row;
                if (view.Count == 0)
                {
                    row = view.AddNew();
                    row["Id_karty"] = DbKartaMainRow.id;
                    row["Sphere"] = sphere;
                    row["Age"] = CreateAgeName(StudyType);
                    row.EndEdit();
                    change = true;
                }
                else
                    row = view[0];
                level.SetNewAnalisysFunction(KOGSLevelScore.AnalisysLevel);
                level.DataRowView = row;
            }
            return change;
        }

        /// <summary>
        /// What the level's results say, from the best result to the worst: the skills shown with
        /// each (with the test's code when asked), and the examiner's remarks.
        /// </summary>
        public void GetResetDescForLevel(Level level, ref ResetDescriptionData data, bool withAttempt)
        {
            foreach (string result in new[] { "2", "1", "0" })
            {
                var skills = level.Tests.Where(x => x.Result == result)
                    .Select(x => (withAttempt ? x.Attempt + " " : "") + (x.Skill ?? x.Description));
                data.ResultDescription.Add(new System.Collections.Generic.KeyValuePair<string, string>(result, string.Join("; ", skills)));
            }
            data.AdditionalInformation = level.Comments;
        }

        /// <summary>
        /// The laterality of the card's part (sphere M) in words; empty when there is no card or
        /// the laterality is not known.
        /// </summary>
        public static string CreateResetDescForSphereM(KartaBadaniaKOGSAB karta, Sphere sphere)
        {
            var study = karta?.StudyKOGS;
            if (study == null || sphere == null)
                return "";
            var part = karta.StudyType == KOGSStudyType.Autumn ? study.KartaBadaniaKOGSPpartAutum : study.KartaBadaniaKOGSPpartSpring;
            if (part == null || part.ModelLat < 0)
                return "";
            return sphere.Title + ": " + study.GetLateralizationName("txtKOGSLateralization", part.ModelLat);
        }
    }
}
