/*
 * Manages a study made of three cards: required data, the MEN-I/74 form and approval. It can open
 * a saved study, or start a new one from a parent KOGS study. When started from a parent, the
 * constructor locks the parent and creates the row and card data. It then copies the parent's
 * spring-card descriptions into the form's text fields, appending each new entry to what is
 * already there. Closing releases the parent lock. Saving writes the study first and then the
 * form's karta_extension rows.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

using BridaZa.Database;
using BridaZa.Documents.Studies.General.Cards;
using BridaZa.Documents.Studies.StudyKOJR.Cards;

using BridaZa.Documents.Studies;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.StudyKOZE;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using Newtonsoft.Json;
using BridaZa.Documents.Features.Trees;
using KDocuments;

using Solveno.Webservice;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication;
using BridaZa.Stuff.General.Documents;

using Kdt = BridaZa.DataGov.Documents.KartaDoc_MEN_I_74;

namespace BridaZa.DataGov
{
    internal class BadanieKartaGS_2 : BadanieViewModel, BridaZa.MainContentGov.Badania.ITherapyProgram, DalbeBex.Content.DockWindows.IDockWindowContent
    {
        /// <summary>
        /// Explicit interface member that hands the base class's CurrentBadanieRow to
        /// ITherapyProgram callers.
        /// </summary>
        System.Data.DataRow BridaZa.MainContentGov.Badania.ITherapyProgram.CurrentBadanieRow => CurrentBadanieRow;

        // Karta do uzupełnienia wymaganych parametrów
        internal KartaBadaniaDaneWymagane _kartaDaneWym;

        // Druk MEN-I/74 wypełniony danymi z Badania.KOGS
        internal Kdt _kartaDoc_MEN_I_74;

        // Zatwierdzenie 
        internal KartaBadaniaZatwierdzanie _kartaZatwierdzanie;

        /// <summary>
        /// With idBadania set, the saved study is loaded. Otherwise a new study is made, and it is
        /// only filled when parentViewModel is given. Without a parent, the study waits for a
        /// patient to be chosen through SelectPatient.
        /// </summary>
        public BadanieKartaGS_2(MainWindow mainWindow, DocumentOpenMode OpenInReadOnly = DocumentOpenMode.Full, int? idBadania = null, BadanieViewModel parentViewModel = null)
            : base(mainWindow, idBadania, OpenInReadOnly)
        {
            // Builds the card list before either branch, because both loading and the parent path
            // use the card fields.
            CreateCard();

            if (idBadania != null)
            {
                // The go-to-parent card is only added when the loaded row already holds a parent
                // id.
                LoadKartyFromBase();
                // Jeżeli badanie było w trybie GO TO_PARENT_STUDY wyświetlmy tę kartę
                if (CurrentBadanieRow["id_BadanieParent"] is not DBNull)
                    AddOpenKOGSStudy();
            }
            else
            {
                if (parentViewModel is not null)
                {
                    // The patient and parent id both come from the parent study, so the new study
                    // belongs to the same patient.
                    var idPacjenta = parentViewModel.PatientID;
                    var IdParent = parentViewModel.IdBadania;
                    // Zablokujmy badanie plan terapii
                    MainWindowRef.Session.CheckDocumentAndBlockIt(IdParent, "planTerapi", false);

                    // Row creation, patient update and card data creation follow the same order as
                    // SelectPatient. The parent id is written into CurrentBadanieRow only after
                    // the row has been created.
                    CreateNewBadanieRow(idPacjenta);
                    _kartaDaneWym.UpdatePatientSelected();
                    CreateKartyDBData(_kartaDaneWym, _kartaDoc_MEN_I_74);

                    // If parentViewModel is not an IBadanieKOGS, the cast yields null and
                    // FillPreDataOfStudy returns without writing anything.
                    FillPreDataOfStudy(parentViewModel as BridaZa.DataGov.KOGS.Interface.IBadanieKOGS);
                    CurrentBadanieRow["id_BadanieParent"] = IdParent;
                    // Dokument MEN_I_74
                    if (_kartaDaneWym.BaseObject is BridaZa.Documents.Views.BadanieContents.BCC_Patient bcc)
                    {
                        // Index 1 opens the form-filling tab straight away.
                        bcc.tabControl.SelectedIndex = 1; // Wskażmy wypełnianie arkusza od razu
                        bcc.Metryka.Badanie = this;
                    };
                    AddOpenKOGSStudy();
                }
                // Runs on both new-study paths, so cards other than the required-data card stay
                // disabled until PatientID is set.
                UpdateViewControls();
            }
        }

        /// <summary>
        /// Inserting at the approval card's index places the go-to-parent card just before
        /// approval, so approval stays last.
        /// </summary>
        private void AddOpenKOGSStudy()
        {
            // Dodajmy kartę której zadaniem jest otworzyć badanie rodzica
            int iPos = _listKartyBadania.IndexOf(_kartaZatwierdzanie);
            _listKartyBadania.Insert(iPos, new BridaZa.DataGov.General.KartaBadaniaGotoParentStudy(this));
        }

        /// <summary>
        /// The order of the Add calls sets the card order: required data, MEN-I/74 form, approval.
        /// The required-data card is shown first.
        /// </summary>
        private void CreateCard()
        {
            //Założenia pierwotne
            _kartaDaneWym = new KartaBadaniaDaneWymagane(this, "Karta‑GS");
            _listKartyBadania.Add(_kartaDaneWym);

            // Druk MEN-I/74
            _kartaDoc_MEN_I_74 = new Kdt(this, "Druk MEN-I/74");
            _listKartyBadania.Add(_kartaDoc_MEN_I_74);

            _kartaZatwierdzanie = new KartaBadaniaZatwierdzanie(this);
            _listKartyBadania.Add(_kartaZatwierdzanie);

            ShowKartaBadania(_kartaDaneWym);
        }

        public override DocumentType TypBadania => DocumentType.KTGS;

        public override void UpdateViewControls()
        {
            // Only the required-data card stays usable without a patient, because that is where
            // the patient is chosen.
            var enabled = PatientID != null;

            foreach (KartaBadania karta in _listKartyBadania)
            {
                if (karta is not KartaBadaniaDaneWymagane)
                    karta.Enabled = enabled;
            }

            base.UpdateViewControls();
        }
        /// <summary>
        /// Wypełnij wartościami badanie KOGS-P200 lub KOGS-J200
        /// </summary>
        private void FillPreDataOfStudy(KOGS.Interface.IBadanieKOGS badanie)
        {
            // kartaP and kartaJ are the parent's spring and autumn KS-AB cards, matched by the
            // title PrepareTitle builds for each season.
            var vm = badanie as BridaZa.Documents.General.BadanieViewModel;

            if (vm is null || _kartaDoc_MEN_I_74 is null) return;

            var kartaP = vm.KartyBadania.FirstOrDefault(x => x is KOGS.Parts.PrimitiveKartaBadaniaKOGS pb && pb.PrepareTitle("KS-AB", KOGS.KOGSStudyType.Spring) == x.Title) as KOGS.KartaBadaniaKOGSAB;
            var kartaJ = vm.KartyBadania.FirstOrDefault(x => x is KOGS.Parts.PrimitiveKartaBadaniaKOGS pb && pb.PrepareTitle("KS-AB", KOGS.KOGSStudyType.Autumn ) == x.Title) as KOGS.KartaBadaniaKOGSAB;

            // Without a spring card and its main row nothing is copied. The autumn card is only
            // used as a fallback for sphere M.
            if (kartaP is null || kartaP.DbKartaMainRow is null) return;

            // The order of this array sets the order in which text is appended to shared fields.
            // For example, E, H and F all write to Part4, so their texts appear in that order.
            var listTagList = new string[] { "B", "C", "D", "E", "H", "F", "A", "L", "Ł", "M" };
            for (int j = 0; j < listTagList.Length; ++j)
            {
                string sphereType = listTagList[j];
                var sphere = badanie.DocumentSchemaManager.Spheres.FirstOrDefault(x => x.Type == sphereType);
                if (sphere is not null)
                    foreach (var level in sphere.Levels)
                    {
                        // Only levels whose Age is "MSC_2" are copied. Other levels of the same
                        // sphere are skipped.
                        if (level.Age == "MSC_2")
                        {
                            switch (sphere.Type)
                            {
                                case "B":
                                    FillDataToRecord(kartaP, level, "Part1_1", "Part1_2", "Part1_3");
                                    break;

                                case "C":
                                    FillDataToRecord(kartaP, level, "Part2_1", "Part2_2", "Part2_3");
                                    break;

                                case "D":
                                    FillDataToRecord(kartaP, level, "Part3_1", "Part3_2", "Part3_3");
                                    break;

                                case "E":
                                case "H":
                                case "F":
                                    FillDataToRecord(kartaP, level, "Part4_1", "Part4_2", "Part4_3");
                                    break;

                                case "A":
                                    FillDataToRecord(kartaP, level, "Part5_1", "Part5_2", "Part5_3");
                                    break;

                                case "L":
                                case "Ł":
                                    // L and Ł pass the same field three times, so the first,
                                    // middle and last descriptions all go to
                                    // AdditionInfoAboutChild.
                                    FillDataToRecord(kartaP, level, "AdditionInfoAboutChild", "AdditionInfoAboutChild", "AdditionInfoAboutChild");
                                    break;

                                case "M":
                                    {
                                        string value = KOGS.KartaBadaniaKOGSAB.CreateResetDescForSphereM(kartaP, sphere);

                                        // If the spring card gives only blank text for sphere M,
                                        // the autumn card is tried instead.
                                        if (string.IsNullOrWhiteSpace(value))
                                            value = KOGS.KartaBadaniaKOGSAB.CreateResetDescForSphereM(kartaJ, sphere);


                                        SetValueData("AdditionInfoAboutChild", value);
                                        break;
                                    }
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// parCor, parNeu and parBad name the form fields for the first, middle and last entries of
        /// the level's description list.
        /// </summary>
        private void FillDataToRecord(KOGS.KartaBadaniaKOGSAB kogsab, KDocuments.BridaZa.Schema.DocumentElements.Level level, string parCor, string parNeu, string parBad)
        {
            KOGS.Parts.ResetDescriptionData resDescToCorrect = new();
            kogsab.GetResetDescForLevel(level, ref resDescToCorrect, false);
            // Every copied value is prefixed with the sphere's Title_PD and a newline, so each
            // block in a field shows which sphere it came from.
            string titleSphere = level.FindParent<KDocuments.BridaZa.Schema.DocumentElements.Sphere>().Title_PD + Environment.NewLine;
            int index = -1;
            //Kolejność jest ważna - przy dodawaniu
            foreach (var p in resDescToCorrect.ResultDescription)
            {
                index++;
                // Empty entries are skipped but still count toward index, so positions stay tied
                // to the list. With one entry, index 0 equals Count-1, and the first check sends
                // it to parCor.
                if (!string.IsNullOrEmpty(p.Value))
                {
                    // Position mapping: the first entry goes to parCor, the last to parBad, and
                    // indices 1 through Count-2 go to parNeu. With five entries, indices 1, 2
                    // and 3 reach parNeu and index 4 goes to parBad.
                    if (index == 0)
                        SetValueData(parCor, titleSphere + p.Value);//Cor
                    else if (index == (resDescToCorrect.ResultDescription.Count - 1))
                        SetValueData(parBad, titleSphere + p.Value);//Bad
                    else if (index > 0 && index < (resDescToCorrect.ResultDescription.Count - 1))
                        SetValueData(parNeu, titleSphere + p.Value);//Neu
                    //Endif index
                }
                //Endif string.IsNullOrEmpty
            }//Next p

            // Additional information goes to AdditionInfoAboutChild whatever the level or sphere.
            if (!string.IsNullOrWhiteSpace(resDescToCorrect.AdditionalInformation))
                SetValueData("AdditionInfoAboutChild", resDescToCorrect.AdditionalInformation);
            //Endif
        }

        /// <summary>
        /// Appends rather than overwrites. For example, existing "X" plus value " Y " becomes "X",
        /// two newlines, then "Y". If the field is blank, only the trimmed value is stored.
        /// </summary>
        private void SetValueData(string propertyName, string value)
        {
            var valText = _kartaDoc_MEN_I_74.GetValue(propertyName);

            if (!string.IsNullOrWhiteSpace(valText))
                valText += Environment.NewLine + Environment.NewLine + value.Trim();
            else
                valText = value.Trim();

            _kartaDoc_MEN_I_74.SetValue(valText, propertyName);
        }

        public override bool SelectPatient(long idPatient)
        {
            // The row is created before the patient check, so it already exists even when false is
            // returned.
            CreateNewBadanieRow(idPatient);
            if (!_kartaDaneWym.UpdatePatientSelected())
                return false;
            // Card data is created only after UpdatePatientSelected succeeds.
            CreateKartyDBData(_kartaDaneWym, _kartaDoc_MEN_I_74);
            return true;
        }

        /// <summary>
        /// The window closes: the lock taken on the KOGS study this one was made from is released,
        /// as a therapy programme releases its parent's.
        /// </summary>
        public override void CloseBadanie()
        {
            // Unlocking happens only when the parent id in the row reads as an int. The lock name
            // matches the one used in the constructor.
            if (MainWindowRef != null && CurrentBadanieRow != null && CurrentBadanieRow["id_BadanieParent"] is int idParent)
                MainWindowRef.Session.UnBlockStudy(idParent, "planTerapi");
            base.CloseBadanie();
        }

        /// <summary>
        /// After the study and its cards are written, writes the form's fields (karta_extension
        /// rows, which took the ids the database gave their cards).
        /// </summary>
        protected override bool SaveBadanieToBaseOverride(bool showMessage = true)
        {
            // If the base save fails, the karta_extension rows are not written at all.
            if (!base.SaveBadanieToBaseOverride(showMessage))
                return false;
            // The table adapter uses the connection from the database use scope, which is disposed
            // after the update.
            using (var use = DatabaseProvider.DatabaseUseFactory.Use())
                new BridaZa.Documents.badanieDataSetTableAdapters.karta_extensionTableAdapter { Connection = use.Connection }.Update(datasetBadanie.karta_extension);
            return true;
        }

        public override IKartaBadania PreparePrintCard(TreeDocumentTypeViewModel document)
        {
            // The document argument is not used, so the MEN-I/74 form is returned as the print
            // card every time.
            return _kartaDoc_MEN_I_74;
        }
    }
}
