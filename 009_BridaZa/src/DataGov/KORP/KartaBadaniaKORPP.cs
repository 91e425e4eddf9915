/*
 * Builds the extension data of the KORP summary card: four free-text fields get generated
 * sentences that describe, sphere by sphere, the score level reached at the age ranges around the
 * study's current one. ExtensionCardDataPrepare cuts slices of the age results around the current
 * age index and passes each slice to GenerateSentenceForExtension. That method uses
 * FillTableForExtendedField to turn each sphere's score class into a translated sentence fragment.
 * One list of used spheres is shared by these calls in their fixed order, so a sphere described in
 * one field is left out of the later ones. The data travels as a serialized string through
 * GetExtensionData and SetExtensionData and is bound to the summary section in
 * KSekcjaPrepareSummary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Prism.Mvvm;
using DalbeBex;
using DalbeBex.Common.Extensions;
using DalbeBex.Content.Documents;
using DalbeBex.Resources.Lang;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.DataGov.General;
using BridaZa.DataGov.General.Sekcje.Study.KartaP;
using BridaZa.DataGov.General.Study;
using BridaZa.DataGov.KORP.ExtensionCard;
using BridaZa.DataGov.KORP.Sekcje;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.DataGov.TherapyProgram;
using KDocuments;
using KDocuments.BridaZa.Schema;
using KDocuments.BridaZa.Schema.DocumentElements;
using DalbeBex.Diagnostic;
using DalbeBex.Common.Xml;

namespace BridaZa.DataGov.KORP
{
    class KartaBadaniaKORPP : KartaBadaniaKartaP, IKartaExtensionData
    {
        #region DP
        /// <summary>
        /// Badanie for customParam
        /// </summary>
        private BadanieAC badanieAC;

        /// <summary>
        /// Dane dla rozszerzonej karty podsumowania
        /// </summary>
        private IExtensionCardData extensionCardData;
        #endregion

        public KartaBadaniaKORPP(BadanieViewModel badanie)
            : base(badanie)
        {
            // The view model is cast to BadanieAC, so a study of any other type makes the
            // constructor throw.
            BadanieAC = (BadanieAC)badanie;
        }

        private BadanieAC BadanieAC
        {
            set
            {
                // Equal values return early, so no change notification fires when nothing changed.
                if (object.Equals(badanieAC, value)) return;
                badanieAC = value;
                OnPropertyChanged(() => BadanieAC);
            }
            get
            {
                return badanieAC;
            }
        }

        public override void ExtensionCardDataPrepare()
        {
            var results = BadanieAC.Results.ToList();
            var exdata = (KORP_SummaryCardExtension)ExtensionCardData;
            int curWiek = -1;
            // All four fields are cleared first; with no current age range they stay empty and the
            // method returns before AcceptChanges.
            exdata.ASWR = string.Empty;
            exdata.ASPR = string.Empty;
            exdata.ASORLF = string.Empty;
            exdata.ASORSF = string.Empty;

            if (BadanieAC.CurrentPrzedzialWiekowy == null)
                return;
            // curWiek is the position of the result whose age code matches the current age range;
            // when none matches, FirstOrDefault yields null and IndexOf gives -1.
            curWiek = results.IndexOf(results.FirstOrDefault(x => x.Age == BadanieAC.CurrentPrzedzialWiekowy.AgeCodeName));
            if (curWiek < 0)
            {
                // With no matching result, the index becomes the current range's offset from the
                // first result's age in the reversed schema age list. Example: reversed ages [A0,
                // A1, A2, A3], first result at A1 and current range A3 give 3 - 1 = 2; a current
                // range of A0 gives -1.
                var atSchema = BadanieAC.DocumentSchemaManager.AgeCollection.Ages.ToList();
                atSchema.Reverse();
                int shema0 = atSchema.IndexOf(atSchema.First(x => x.AgeCodeName == results.First().Age));
                curWiek = atSchema.IndexOf(BadanieAC.CurrentPrzedzialWiekowy) - shema0;
            }
            // usedSphere is shared by every call below, so the order of the calls decides which
            // field a sphere ends up in.
            List<string> usedSphere = new List<string>();
            int nIdx = 0;
            nIdx = curWiek;
            if (nIdx >= 0)
            {
                // ASWR covers results 0 to curWiek inclusive, capped at the list length, with P
                // and W scores, except that its last result is limited to W. Example: five results
                // and curWiek 2 give results 0, 1 and 2.
                var fr = results.GetRange(0, Math.Min(results.Count, nIdx + 1));
                exdata.ASWR = GenerateSentenceForExtension(fr, ref usedSphere, firstResultOnlyW: true);
            }
            if (nIdx >= 0 && results.Count > nIdx)
            {
                // ASPR describes only the current result, with P and W, so it adds only spheres
                // that ASWR has not already taken.
                var fr = results.GetRange(nIdx, 1);
                exdata.ASPR = GenerateSentenceForExtension(fr, ref usedSphere, null, false);
            }
            // From here nIdx is curWiek + 1; ASORLF takes that next result with P and W only when
            // at least one more result follows it, e.g. index 3 of five results.
            nIdx++;
            if (nIdx >= 0 && results.Count > nIdx + 1)
            {
                var fr = results.GetRange(nIdx, 1);
                exdata.ASORLF = GenerateSentenceForExtension(fr, ref usedSphere, null, false);
            }
            nIdx++;
            if (nIdx < results.Count && results.Count > nIdx + results.Count - Math.Max(0, nIdx))
            {
                var fr = results.GetRange(Math.Max(0, nIdx), results.Count - Math.Max(0, nIdx));
                exdata.ASORSF = GenerateSentenceForExtension(fr, ref usedSphere, null, false);
            }
            // The low (N) passes run after every P/W pass, so a sphere reaches an N sentence only
            // if no field above used it. Here nIdx is curWiek + 2, and the results from there to
            // the end are reversed so the latest age claims a sphere first. Trim drops the joining
            // line break when either part is empty.
            if (nIdx < results.Count)
            {
                var fr = results.GetRange(Math.Max(0, nIdx), results.Count - Math.Max(0, nIdx));
                fr.Reverse();
                exdata.ASORSF = $"{exdata.ASORSF}\n{GenerateSentenceForExtension(fr, ref usedSphere, new[] { "N" }, false)}"
                    .Trim();
            }
            // nIdx steps back to curWiek + 1, so ASORLF gets the N sentences of the same single
            // result it described above, under the same condition.
            nIdx--;
            if (nIdx >= 0 && results.Count > nIdx + 1)
            {
                var fr = results.GetRange(nIdx, 1);
                fr.Reverse();
                exdata.ASORLF = $"{exdata.ASORLF}\n{GenerateSentenceForExtension(fr, ref usedSphere, new[] { "N" }, false)}"
                    .Trim();
            }
            nIdx++;
            // AcceptChanges is called only after all four fields are written.
            exdata.AcceptChanges();
        }

        #region Definitions about ExtensionCardSummary
        public IExtensionCardData ExtensionCardData
        {
            // The private setter means the data is replaced only through CreateExtensionData and
            // SetExtensionData.
            private set
            {
                if (object.Equals(extensionCardData, value)) return;
                extensionCardData = value;
                OnPropertyChanged(() => ExtensionCardData);
            }
            get
            {
                return extensionCardData;
            }
        }

        public void CreateExtensionData()
        {
            ExtensionCardData = new KORP_SummaryCardExtension();
        }

        public bool ExtensionDataIsChanged()
        {
            // A missing extension object counts as unchanged.
            return ExtensionCardData is not null && ExtensionCardData.IsChanged;
        }

        public string GetExtensionData()
        {
            if (ExtensionCardData is not null)
            {
                // Changes are accepted before serializing, so each call that reads the data also
                // accepts its pending changes.
                ExtensionCardData.AcceptChanges();
                return MultiDataContractSerializer.Serialize((KORP_SummaryCardExtension)ExtensionCardData);

            }
            return null;
        }

        public void SetExtensionData(string data)
        {
            // Null or blank input gives a fresh, empty extension object instead of a deserialized
            // one.
            if (string.IsNullOrWhiteSpace(data))
            {
                CreateExtensionData();
                return;
            }
            ExtensionCardData = MultiDataContractSerializer.Deserialize<KORP_SummaryCardExtension>(data);
        }

        public override List<KSekcja> KSekcjaPrepareSummary()
        {
            var summary_ext = new KSekcja_Podsumowanie_ext(false)
            {
                DataContext = RowViewKartaP
            };
            summary_ext.CreatePreBinding(RowViewKartaP, (KORP_SummaryCardExtension)ExtensionCardData);
            return summary_ext.GetListOfSekcje();
        }

        /// <summary>
        /// Returns one sentence per line, and spheres with identical level text are merged into one
        /// sentence. Each added sphere name is recorded in usedSphere and is skipped by later
        /// results and later calls, so the first result in list order that scores a sphere wins.
        /// </summary>
        private string GenerateSentenceForExtension(List<KartaP_ResultAge> results, ref List<string> usedSphere, string[] score = null, bool firstResultOnlyW = false)
        {
            if (score is null)
                score = new[] { "P", "W" };
            List<string> ret = new List<string>();
            var dic = new Dictionary<string, string>();
            foreach (var rez in results)
            {
                // The scores are narrowed to W only for the last result of the list, and only when
                // W is among the accepted scores.
                if (results.Last() == rez && firstResultOnlyW && score.Contains("W"))
                    score = new[] { "W" };
                var flds = FillTableForExtendedField(rez, score);
                foreach (var fld in flds)
                    if (usedSphere.IndexOf(fld.Key) < 0)
                    {
                        // Keys cannot repeat here: every added key also goes into usedSphere,
                        // which blocks it from being added again.
                        dic.Add(fld.Key, fld.Value);
                        usedSphere.Add(fld.Key);
                    }
            }
            // Spheres that share a level text become one sentence. Their names are joined with the
            // placeholder <##>, and the last placeholder, both in the names and in the shared
            // text, becomes the closing copula. Example: A, B and C with text T give "A <##> B" +
            // last copula + "C", and the final Replace turns the remaining placeholder into the
            // plain copula.
            foreach (var a in dic.GroupBy(p => p.Value)
                .Where(g => g.Count() > 1))
            {
                var dsca = a.Select(p => p.Key).ToArray();
                string d2 = a.Key.ReplaceLast(" <##> ", LanguageDict.GetText("txtTextSentenceCopulaLast"));
                string d1 = string.Join(" <##> ", dsca).ReplaceLast(" <##> ", LanguageDict.GetText("txtTextSentenceCopulaLast"));
                ret.Add(LanguageDict.GetText("txtKORPPExtensionSentenceSphere", d1, d2).ToUpperFirstChar());
                // Merged spheres are removed, so the loop below writes sentences only for spheres
                // with a unique text, and merged sentences come first.
                foreach (var key in dsca)
                    dic.Remove(key);
            }
            foreach (var rs in dic)
            {
                ret.Add(LanguageDict.GetText("txtKORPPExtensionSentenceSphere", rs.Key, rs.Value).ToUpperFirstChar());
            }
            return string.Join("\n", ret).Replace(" <##> ", LanguageDict.GetText("txtTextSentenceCopula"));
        }

        /// <summary>
        /// Maps each counted sphere of one age result to a translated sphere name and a level
        /// sentence that carries the age's display name. A sphere counts only if it has a level
        /// whose score class is in the accepted list, so a null list gives an empty result. Classes
        /// other than W, P and N are skipped.
        /// </summary>
        private Dictionary<string, string> FillTableForExtendedField(KartaP_ResultAge age, string[] curWiekAcceptScore = null)
        {
            var ret = new Dictionary<string, string>();
            foreach (var r in age.Spheres)
                if (r.Level is not null &&
                    curWiekAcceptScore is not null &&
                    !string.IsNullOrWhiteSpace(r.Level.ScoreClassification) &&
                    curWiekAcceptScore.Contains(r.Level.ScoreClassification))
                {
                    string transLevelName = string.Empty;
                    switch (r.Level.ScoreClassification)
                    {
                        case "W":
                            transLevelName = "txtKORPPExtensionSentenceHight";
                            break;
                        case "P":
                            transLevelName = "txtKORPPExtensionSentenceMedium";
                            break;
                        case "N":
                            transLevelName = "txtKORPPExtensionSentenceLow";
                            break;
                    }
                    if (!string.IsNullOrWhiteSpace(transLevelName))
                    {
                        // The age name comes from the schema entry with the result's age code;
                        // with no match, null is passed to the text.
                        var transText = LanguageDict.GetText(transLevelName,
                            (BadanieAC.DocumentSchemaManager.AgeCollection.Ages.FirstOrDefault(x => x.AgeCodeName == age.Age))?.AgeName
                            );
                        var transSfMan = LanguageDict.GetText($"txtKORPPExtensionSphereName{r.Type}");
                        // Spheres whose types translate to the same name share one key, and the
                        // later sphere's text replaces the earlier one.
                        if (ret.ContainsKey(transSfMan))
                        {
                            ret[transSfMan] = transText;
                        }
                        else
                        {
                            ret.Add(transSfMan, transText);
                        }
                    }
                }
            return ret;
        }
        #endregion
    }
}
