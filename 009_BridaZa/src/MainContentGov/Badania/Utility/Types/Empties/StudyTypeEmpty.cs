/*
 * Builds lists of DocumentEmptyData descriptors, one per blank study card, for each supported
 * study DocumentType. Each descriptor carries a title, an optional subtitle, a CardType code and a
 * preparation delegate. The delegate takes the study view model and the descriptor and returns the
 * card, either by looking up an existing card or by creating one. For the age-based study types
 * (KORP and KOLD), the age descriptors come from an age definition file. PrepareAC decodes the
 * CardType string back into an age and a card kind, and moves the metric birth date relative to
 * the study's creation date before the card is produced, so the age-dependent card matches the
 * chosen age.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalbeBex.Common;
using DalbeBex.Resources.Lang;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.DocumentElements;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.General.Cards;
using BridaZa.Documents.Studies.StudyKOZE;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;
using BridaZa.DataGov;
using BridaZa.DataGov.General;
using BridaZa.DataGov.General.Primitive;
using BridaZa.DataGov.General.Study;
using BridaZa.DataGov.General.Study.Cards;
using BridaZa.DataGov.KOLD;
using BridaZa.DataGov.KORP;
using BridaZa.DataGov.KOJD_AFA;
using BridaZa.Documents;
using BridaZa.Stuff.General.Documents.Interface;

namespace BridaZa.MainContentGov.Badania.Utility.Types.Empties
{
    internal static class StudyTypeEmpty
    {
        /// <summary>
        /// Picks the list builder by studyType.DocumentType; KOZE is built by EmptyBadanieKOZE
        /// instead of a method in this class.
        /// </summary>
        public static IList<DocumentEmptyData> GetDocumentEmptyData(StudyType studyType)
        {
            IList<DocumentEmptyData> documents= null;

            // A study tied to a patient gets no blank cards, and the result is null rather than an
            // empty list, so callers must handle null.
            if (studyType.IdPatient != null)
                return null;

            // Any DocumentType without a case here leaves documents null, so the method returns
            // null for it as well.
            switch (studyType.DocumentType)
            {
                case DocumentType.KORP:
                    documents = GetDocumentEmptyDataKORP(studyType);
                    break;
                case DocumentType.KOLD:
                    documents = GetDocumentEmptyDataKOLD(studyType);
                    break;
                case DocumentType.KOZE:
                    documents = new EmptyBadanieKOZE().GetDocumentEmpties(studyType);
                    break;
                case DocumentType.KOSF:
                    documents = GetDocumentEmptyDataKOSF(studyType);
                    break;
                case DocumentType.KOJDAFA:
                    documents = GetDocumentEmptyDataKOJDAFA(studyType);
                    break;
                case DocumentType.DiagnozaInterwencja:
                    documents = GetDocumentEmptyDataDJ(studyType);
                    break;
            }

            return documents;
        }

        /// <summary>
        /// Produces the KORP list in a fixed order, all prepared by PrepareAC: W, one A card per
        /// age in the age file, six B1 cards, six B2 cards, P, O, PRE-P, PRE-A to PRE-F, and the
        /// extension card. With N ages the list holds 23 + N entries.
        /// </summary>
        private static List<DocumentEmptyData> GetDocumentEmptyDataKORP(StudyType studyType)
        {
            List<DocumentEmptyData> items = new List<DocumentEmptyData>()
            {
                new DocumentEmptyData(PrepareAC)
                {
                    Type = studyType,
                    Title = $"Karta Wywiadu - {studyType.DocumentType}",
                    CardType = "W"
                }
            };

            // The age definition file is read from the application's pack resources on every call;
            // the -2 argument is passed to GetPathForAgeFile unchanged.
            AgeCollection collection =
                    AgeCollection.Load(
                        DocumentVersions.StreamFromResource(DocumentVersions.CreateUriToDefinition(
                            DocumentVersions.GetPathForAgeFile(studyType.DocumentType, -2), "pack://application:,,,/BridaZa;component/Resources/DefinicjeKart/")));

            foreach (Age age in collection.Ages)
            {
                // CardType is "A" followed by the age code. PrepareAC drops the first character
                // with SubstringWE(1) and passes the rest to Age.CreateByCode; for an age code 5,
                // CardType is "A5" and the lookup receives "5".
                items.Add(new DocumentEmptyData(PrepareAC)
                {
                    Type = studyType,
                    Title = $"{studyType.DocumentType}-A",
                    SubTitle = age.AgeName.ToLower() ?? "",
                    CardType = $"A{age.AgeCodeName}"
                });
            }

            // i runs from 0 to 5, so (char)('A' + i) gives the letters A to F; for i = 2 the
            // CardType is "B1/C". PrepareAC keeps the last three characters, "1/C", as
            // CurrentSfera.
            for (int i = 0; i < 6; i++)
            {
                items.Add(new DocumentEmptyData(PrepareAC)
                {
                    Type = studyType,
                    Title = $"{studyType.DocumentType}-B1/{(char)((int)'A' + i)}",
                    SubTitle = TextDict.LanguageDict.GetText("txtkorpB1-35msc").ToLower() ?? "",
                    CardType = $"B1/{(char)((int)'A' + i)}"
                });
            }

            // Same six letters as the B1 loop but with the B2 prefix and a different subtitle text
            // key, so PrepareAC sets CurrentSfera to values such as "2/A".
            for (int i = 0; i < 6; i++)
            {
                items.Add(new DocumentEmptyData(PrepareAC)
                {
                    Type = studyType,
                    Title = $"{studyType.DocumentType}-B2/{(char)((int)'A' + i)}",
                    SubTitle = TextDict.LanguageDict.GetText("txtkorpB3-9rz").ToLower() ?? "",
                    CardType = $"B2/{(char)((int)'A' + i)}"
                });
            }

            // "P" has length 1, so PrepareAC takes the plain P branch, which sets the age to seven
            // years before creating the card.
            items.Add(new DocumentEmptyData(PrepareAC)
            {
                Type = studyType,
                Title = $"{studyType.DocumentType}-P",
                CardType = "P"
            });

            // The 'O' branch in PrepareAC casts the study to BadanieKORP, so this code is only
            // valid in KORP lists.
            items.Add(new DocumentEmptyData(PrepareAC)
            {
                Type = studyType,
                Title = $"{studyType.DocumentType}-O",
                CardType = "O"
            });

            // "PRE-P" is longer than four characters and equals "PRE-P" exactly, so PrepareAC
            // sends it down the PRE path with a ten-year age.
            items.Add(new DocumentEmptyData(PrepareAC)
            {
               Type = studyType,
                Title = $"{studyType.DocumentType}-PRE-P",
                CardType = "PRE-P"
            });

            // Produces PRE-A to PRE-F. PrepareAC reads the sphere letter with SubstringWE(4), so
            // "PRE-D" yields "D".
            for (char c = 'A'; c <= 'F'; c++) 
            {
                items.Add(new DocumentEmptyData(PrepareAC)
                {
                    Type = studyType,
                    Title = $"{studyType.DocumentType}-PRE-{c}",
                    CardType = $"PRE-{c}"
                });
            }

            // "extension" starts with 'e', which PrepareAC maps to KartaBadaniaKORPExtPages when
            // the study is a BadanieKORP.
            items.Add(new DocumentEmptyData(PrepareAC)
            {
                Type = studyType,
                Title = $"{studyType.DocumentType} - graficzne pomoce diagnostyczne",
                CardType = "extension"
            });

            return items;
        }

        /// <summary>
        /// Produces the KOLD list, all prepared by PrepareAC: W, one A card per age, P, PRE-P,
        /// PRE-A, PRE-B, PRE-C and PRE-F, then supplementary e cards for some ages. Unlike KORP, it
        /// has no B, O or PRE-D/PRE-E cards, and the titles are fixed text.
        /// </summary>
        private static List<DocumentEmptyData> GetDocumentEmptyDataKOLD(StudyType studyType)
        {
            List<DocumentEmptyData> items = new List<DocumentEmptyData>()
                                         {
                                             new DocumentEmptyData(PrepareAC)
                                                 {
                                                     Type = studyType,
                                                     Title = "Karta Wywiadu - KOLD",
                                                     CardType = "W"
                                                 }
                                         };

            // Loads the age file with the same path and -2 argument as the KORP builder, but for
            // this study's DocumentType.
            AgeCollection collection =
                    AgeCollection.Load(
                        DocumentVersions.StreamFromResource(DocumentVersions.CreateUriToDefinition(
                            DocumentVersions.GetPathForAgeFile(studyType.DocumentType, -2), "pack://application:,,,/BridaZa;component/Resources/DefinicjeKart/")));

            foreach (Age age in collection.Ages)
            {
                items.Add(new DocumentEmptyData(PrepareAC)
                              {
                                  Type = studyType,
                                  Title = $"{studyType.DocumentType}-A",
                                  SubTitle = age.AgeName.ToLower() ?? "",
                                  CardType = $"A{age.AgeCodeName}"
                              });
            }

            items.Add(new DocumentEmptyData(PrepareAC)
                          {
                              Type = studyType,
                              Title = "KOLD-P",
                              CardType = "P"
                          });

            items.Add(new DocumentEmptyData(PrepareAC)
            {
                Type = studyType,
                Title = "KOLD-PRE-P",
                CardType = "PRE-P"
            });

            items.Add(new DocumentEmptyData(PrepareAC)
                          {
                              Type = studyType,
                              Title = "KOLD-PRE-A",
                              CardType = "PRE-A"
                          });

            items.Add(new DocumentEmptyData(PrepareAC)
                          {
                              Type = studyType,
                              Title = "KOLD-PRE-B",
                              CardType = "PRE-B"
                          });

            items.Add(new DocumentEmptyData(PrepareAC)
                          {
                              Type = studyType,
                              Title = "KOLD-PRE-C",
                              CardType = "PRE-C"
                          });

            items.Add(new DocumentEmptyData(PrepareAC)
                          {
                              Type = studyType,
                              Title = "KOLD-PRE-F",
                              CardType = "PRE-F"
                          });

            // Only ages with ShowInYear set and a From other than 2 get a supplementary card. Its
            // CardType is "e" plus the age code, so PrepareAC both sets that age and takes the 'e'
            // branch.
            foreach (Age age in collection.Ages)
            {
                if (age.ShowInYear)
                {
                    if (age.ShowInYear)
                    {
                        if (age.From != 2)
                        {
                            items.Add(new DocumentEmptyData(PrepareAC)
                                          {
                                              Type = studyType,
                                              Title = "KOLD - karty uzupełniające",
                                              SubTitle = age.AgeName.ToLower() ?? "",
                                              CardType = $"e{age.AgeCodeName}"
                                          });
                        }
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// KOSF has just two descriptors, W and A, and both use PrepareKOSF, which matches the
        /// whole CardType string.
        /// </summary>
        private static List<DocumentEmptyData> GetDocumentEmptyDataKOSF(StudyType studyType)
        {
            return new List<DocumentEmptyData>()
                       {
                           new DocumentEmptyData(PrepareKOSF)
                               {
                                   Type = studyType,
                                   Title = $"Karta Wywiadu - {studyType.DocumentType}",
                                   CardType = "W"
                               },
                           new DocumentEmptyData(PrepareKOSF)
                               {
                                   Type = studyType,
                                   Title = "KOSF-A",
                                   CardType = "A"
                               }
                       };
        }

        /// <summary>
        /// Four KOJD-AFA descriptors; PrepareKOJDAFA builds a new card object for each CardType
        /// instead of looking one up.
        /// </summary>
        private static List<DocumentEmptyData> GetDocumentEmptyDataKOJDAFA(StudyType studyType)
        {
            return new List<DocumentEmptyData>()
                       {
                           new DocumentEmptyData(PrepareKOJDAFA)
                               {
                                   Type = studyType,
                                   Title = "Karta Wywiadu - KOJD",
                                   CardType = "W"
                               },
                           new DocumentEmptyData(PrepareKOJDAFA)
                               {
                                   Type = studyType,
                                   Title = "KOJD-AFA-I",
                                   CardType = "I"
                               },
                           new DocumentEmptyData(PrepareKOJDAFA)
                               {
                                   Type = studyType,
                                   Title = "KOJD-AFA-II",
                                   CardType = "II"
                               },
                           new DocumentEmptyData(PrepareKOJDAFA)
                               {
                                    Type = studyType,
                                   Title = "KOJD-AFA-PBM",
                                   CardType = "PBM"
                               }
                       };
        }

        /// <summary>
        /// Nine DJ descriptors. PrepareDJ maps each CardType to a card code equal to the
        /// descriptor's Title, including "8", which maps to "DJ-8.1;8.2".
        /// </summary>
        private static List<DocumentEmptyData> GetDocumentEmptyDataDJ(StudyType studyType)
        {
            return new List<DocumentEmptyData>()
                       {
                           new DocumentEmptyData(PrepareDJ)
                               {
                                  Type = studyType,
                                   Title = "DJ-1",
                                   CardType = "1"
                               },
                           new DocumentEmptyData(PrepareDJ)
                               {
                                   Type = studyType,
                                   Title = "DJ-2.1",
                                   CardType = "2.1"
                               },
                           new DocumentEmptyData(PrepareDJ)
                               {
                                   Type = studyType,
                                   Title = "DJ-2.2",
                                   CardType = "2.2"
                               },
                           new DocumentEmptyData(PrepareDJ)
                               {
                                   Type = studyType,
                                   Title = "DJ-3",
                                   CardType = "3"
                               },
                           new DocumentEmptyData(PrepareDJ)
                               {
                                   Type = studyType,
                                   Title = "DJ-4",
                                   CardType = "4"
                               },
                           new DocumentEmptyData(PrepareDJ)
                               {
                                    Type = studyType,
                                   Title = "DJ-5",
                                   CardType = "5"
                               },
                           new DocumentEmptyData(PrepareDJ)
                               {
                                   Type = studyType,
                                   Title = "DJ-6",
                                   CardType = "6"
                               },
                           new DocumentEmptyData(PrepareDJ)
                               {
                                   Type = studyType,
                                   Title = "DJ-7",
                                   CardType = "7"
                               },
                           new DocumentEmptyData(PrepareDJ)
                               {
                                   Type = studyType,
                                   Title = "DJ-8.1;8.2",
                                   CardType = "8"
                               }
                       };
        }


        /// <summary>
        /// The cast throws InvalidCastException if the view model is not a BadanieViewModel. A
        /// CardType other than "W" or "A" returns null.
        /// </summary>
        private static IKartaBadania PrepareKOSF(IBadanieViewModel badanieViewModel, DocumentEmptyData document)
        {
            BadanieViewModel model = (BadanieViewModel) badanieViewModel;
            KartaBadania card = null;

            switch (document.CardType)
            {
                case "W":
                    // W is not created here; the first existing card of type KartaBadaniaKartaW is
                    // returned, or null if the study has none.
                    card = model.KartyBadania.FirstOrDefault(x => x is KartaBadaniaKartaW);
                    break;
                case "A":
                    // The A card is looked up before the age change below, so the lookup itself
                    // does not depend on the new birth date.
                    card = model.FindKarta("KOSF-A");

                    // The birth date becomes the study's creation date minus seven years: for a
                    // study created on day D, the birth date is D seven years earlier.
                    // WiekMetrykalnyAccept then applies it.
                    model.WiekMetryka.BirdDate = ((BridaZa.Documents.badanieDataSet.badaniaRow)model.CurrentBadanieRow).date_create.AddYears(-7);
                    model.WiekMetrykalnyAccept();
                    break;
            }
            return card;
        }

        /// <summary>
        /// Works in two stages. First it tries to read an age from the CardType and, if one
        /// resolves, moves the birth date. Then it dispatches on the first character of CardType to
        /// create or find the card. The view model must be a BadanieAC or the cast throws.
        /// </summary>
        private static IKartaBadania PrepareAC(IBadanieViewModel badanieViewModel, DocumentEmptyData document)
        {
            BadanieAC badanie = (BadanieAC) badanieViewModel;
            KartaBadania card = null;

            // Every CardType goes through this lookup, including "W", "P" and "PRE-..." codes. The
            // age is only changed when Age.CreateByCode returns an age.
            Age age = Age.CreateByCode(document.CardType.SubstringWE(1));
            if (age != null)
            {
                // From counts years when ShowInYear is set and months otherwise: with From = 3,
                // the birth date moves back three years in one case and three months in the other.
                if (age.ShowInYear)
                {
                    badanie.WiekMetryka.BirdDate = ((BridaZa.Documents.badanieDataSet.badaniaRow)badanie.CurrentBadanieRow).date_create.AddYears(-age.From);
                }
                else
                {
                    badanie.WiekMetryka.BirdDate = ((BridaZa.Documents.badanieDataSet.badaniaRow)badanie.CurrentBadanieRow).date_create.AddMonths(-age.From);
                }

                // The age is accepted and the age bracket refreshed before the switch below, so
                // cards created there see the new age.
                badanie.WiekMetrykalnyAccept();
                badanie.UpdateCurrentPrzedzialWiekowy();
            }

            // Indexing the first character throws on an empty CardType; every descriptor built in
            // this class has a non-empty one.
            switch (document.CardType[0])
            {
                case 'W':
                    card = badanie.CreateNewCard(StudyCardTypes.TypeW);
                    break;
                case 'A':
                    card = badanie.CreateNewCard(StudyCardTypes.TypeA);
                    break;
                // Handles both B1/x and B2/x codes. The last three characters give the sphere,
                // e.g. "B2/F" gives "2/F". The study is converted with as, so the card receives
                // null when the study is not a BadanieKORP.
                case 'B':
                    card = new KartaBadaniaKORPB(badanie as BadanieKORP)
                               {
                                   CurrentSfera = document.CardType.Substring(document.CardType.Length - 3)
                               };
                    break;
                // The direct cast throws InvalidCastException for any study that is not a
                // BadanieKORP.
                case 'O':
                    card = ((BadanieKORP)badanie).CreateNewCard("KP-O");
                    break;
                // Length separates the cases sharing 'P': "P" has length 1, while "PRE-P" and
                // "PRE-A" have length 5.
                case 'P':
                    if (document.CardType.Length > 4)
                    {
                        if (document.CardType == "PRE-P")
                        {
                            // The PRE-P card is found rather than created. The steps run in order:
                            // set the age to ten years, accept it, refresh the age bracket and
                            // view controls, switch the path to PathPRE, then create the secondary
                            // card. Only after that is the card looked up by the code
                            // KartaBadaniaKartaPreP.GetCardCode returns.
                            badanie.WiekMetryka.BirdDate = ((BridaZa.Documents.badanieDataSet.badaniaRow)badanie.CurrentBadanieRow).date_create.AddYears(-10);
                            badanie.WiekMetrykalnyAccept();
                            badanie.UpdateCurrentPrzedzialWiekowy();
                            badanie.UpdateViewControls();
                            badanie.KartaBadaniaChoicePath.SetPath(KartaPathType.PathPRE);
                            badanie.CreateSecondaryCard();

                            card = badanie.FindKarta(KartaBadaniaKartaPreP.GetCardCode(badanie));
                        }
                        else
                        {
                            // The sphere letter is added to SphereForGenerateCardPRE before
                            // CreateNewCard runs with TypePreXX. A blank sphere skips both steps
                            // and leaves the card null.
                            string sphere = document.CardType.SubstringWE(4);
                            if (!string.IsNullOrWhiteSpace(sphere))
                            {
                                badanie.SphereForGenerateCardPRE.Add(sphere);
                                card = badanie.CreateNewCard(StudyCardTypes.TypePreXX);
                            }
                        }
                    }
                    else
                    {
                        // Plain P uses a seven-year age, set and applied before the P card is
                        // created.
                        badanie.WiekMetryka.BirdDate = ((BridaZa.Documents.badanieDataSet.badaniaRow)badanie.CurrentBadanieRow).date_create.AddYears(-7);
                        badanie.WiekMetrykalnyAccept();
                        badanie.UpdateCurrentPrzedzialWiekowy();

                        card = badanie.CreateNewCard(StudyCardTypes.TypeP);
                    }
                    break;
                // Covers the KORP "extension" code and the KOLD "e"-prefixed supplementary codes.
                // This branch adds the card it builds to KartyBadania itself; a study of any other
                // type gets null and nothing is added.
                case 'e':
                    if (badanie is BadanieKORP)
                    {
                        card = new KartaBadaniaKORPExtPages((BadanieKORP)badanie);
                    }
                    else if (badanie is BadanieKOLD badanieKold)
                    {
                        badanieKold.WiekMetryka.BirdDate.Value.AddDays(-2);
                        badanieKold.WiekMetrykalnyAccept();
                        badanieKold.UpdateCurrentPrzedzialWiekowy();

                        card = new KartaBadaniaKOLDExtPages(badanieKold);
                    }
                    if (card != null)
                        badanie.KartyBadania.Add(card);
                    break;
            }

            return card;
        }
        /// <summary>
        /// Casts the view model to BadanieViewModel and lets the descriptor's own PrepareCard
        /// produce the card.
        /// </summary>
        private static IKartaBadania PrepareKOZE(IBadanieViewModel badanieViewModel, DocumentEmptyData document)
        {
            BadanieViewModel model = (BadanieViewModel)badanieViewModel;
            return document.PrepareCard(model);
        }

        /// <summary>
        /// Each call constructs a fresh card for the given model without searching existing cards;
        /// an unknown CardType returns null.
        /// </summary>
        private static IKartaBadania PrepareKOJDAFA(IBadanieViewModel badanieViewModel, DocumentEmptyData document)
        {
            BadanieViewModel model = (BadanieViewModel)badanieViewModel;
            KartaBadania kartaBadania = null;
            switch (document.CardType)
            {
                case "W":
                    kartaBadania = new KartaBadaniaKartaW(model);
                    break;
                case "I":
                    kartaBadania = new KartaBadaniaKOJDAFAI(model);
                    break;
                case "II":
                    kartaBadania = new KartaBadaniaKOJDAFAII(model);
                    break;
                case "PBM":
                    kartaBadania = new KartaBadaniaKOJDAFAPBM(model);
                    break;
            }
            return kartaBadania;
        }

        /// <summary>
        /// Only looks up cards that already exist in the model by code; it never creates one. An
        /// unknown CardType, or a code with no matching card, returns null.
        /// </summary>
        private static IKartaBadania PrepareDJ(IBadanieViewModel badanieViewModel, DocumentEmptyData document)
        {
            BadanieViewModel model = (BadanieViewModel)badanieViewModel;
            KartaBadania card = null;
            switch (document.CardType)
            {
                case "1":
                    card = model.FindKarta("DJ-1");
                    break;
                case "2.1":
                    card = model.FindKarta("DJ-2.1");
                    break;
                case "2.2":
                    card = model.FindKarta("DJ-2.2");
                    break;
                case "3":
                    card = model.FindKarta("DJ-3");
                    break;
                case "4":
                    card = model.FindKarta("DJ-4");
                    break;
                case "5":
                    card = model.FindKarta("DJ-5");
                    break;
                case "6":
                    card = model.FindKarta("DJ-6");
                    break;
                case "7":
                    card = model.FindKarta("DJ-7");
                    break;
                case "8":
                    card = model.FindKarta("DJ-8.1;8.2");
                    break;
            }
            return card;
        }
    }
}
