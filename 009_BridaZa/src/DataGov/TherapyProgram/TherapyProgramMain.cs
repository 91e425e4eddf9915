/*
 * Builds and runs the therapy-programme document: a view model that loads a therapy schema from
 * XML resources or from the database, places it in a shared DocumentSchemaManager, and saves it
 * back with the document. The constructor handles two paths. A new programme needs a parent study
 * view model: it blocks that study, creates a row linked to it and loads the resource schema. An
 * existing programme has its therapy cards matched to stored goals and probes. Cards are created
 * in a fixed order, and subclasses add theirs through CreateDedicatedCard. Permissions read from
 * the thread principal decide whether the therapy may be modified or the document opens read-only.
 */
using DalbeBex.Common;
using DalbeBex.Common.Xml;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.DocumentElements;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using KDocuments.BridaZa.Schema.DocumentTherapy;
using KDocuments.BridaZa.Schema.Primitives;
using BridaZa.Authentication.Principal;
using BridaZa.DataGov.General;
using BridaZa.DataGov.General.Sekcje.Study;
using BridaZa.DataGov.TherapyProgram.Structure;
using BridaZa.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Extensions;
using BridaZa.Documents.Helpers;
using BridaZa.Documents.Studies.General.Cards;
using BridaZa.MainContentGov.Badania;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

namespace BridaZa.DataGov.TherapyProgram
{
    public abstract class TherapyProgramMain : DocumentWithSchemaViewModel, ITherapyProgram, IStudyStepState
    {
        /// <summary>
        /// Explicit interface member exposing the base class's current row to ITherapyProgram
        /// consumers.
        /// </summary>
        System.Data.DataRow ITherapyProgram.CurrentBadanieRow => CurrentBadanieRow;

        #region Properties

        private KartaBadaniaZatwierdzanie kartaZakoncz;
        /// <summary>
        /// Like the other card and flag properties here, the setter raises PropertyChanged only
        /// when the value actually changes.
        /// </summary>
        internal KartaBadaniaZatwierdzanie _kartaZakoncz
        {
            get => kartaZakoncz;
            private set
            {
                if (Equals(kartaZakoncz, value)) return;
                kartaZakoncz = value;
                RaisePropertyChanged(nameof(_kartaZakoncz));
            }
        }

        private KartaBadania kartaBadanie;
        internal KartaBadania _kartaBadanie
        {
            get => kartaBadanie;
            private set
            {
                if (Equals(kartaBadanie, value)) return;
                kartaBadanie = value;
                RaisePropertyChanged(nameof(_kartaBadanie));
            }
        }

        private bool canModifyTherapy;
        internal bool CanModifyTherapy
        {
            get => canModifyTherapy;
            private set
            {
                if (canModifyTherapy == value)
                {
                    return;
                }
                canModifyTherapy = value;
                RaisePropertyChanged("CanModifyTherapy");
            }
        }

        #endregion

        #region Constructor
        public TherapyProgramMain(MainWindow mainWindow, DocumentOpenMode OpenInReadOnly = DocumentOpenMode.Normal, int? idBadania = null, BadanieViewModel parentViewModel = null)
            : base(mainWindow, idBadania, OpenInReadOnly)
        {
            // Permissions are resolved first, so OpenMode and CanModifyTherapy are set before any
            // card is built.
            RefreshPermission();

            if (idBadania == null)
            {
                // A new programme can only come from a study, because the patient id and the
                // parent study id are both taken from the parent view model.
                if (parentViewModel == null || parentViewModel == null)
                    throw new Exception("Program terapii: Brak ustawionego parentViewModel przy tworzeniu nowego programu terapii.");

                var id_p = parentViewModel.PatientID;

                var idBadaniaParent = parentViewModel.IdBadania;
                // Blocks the parent study under the "planTerapi" key; CloseBadanie releases the
                // same key using the id_BadanieParent stored on the row.
                MainWindowRef.Session.CheckDocumentAndBlockIt(idBadaniaParent, "planTerapi");

                CreateNewBadanieRow(id_p);
                CurrentBadanieRow["id_BadanieParent"] = idBadaniaParent;

                // New programmes take their schema from embedded resources for version -2;
                // existing ones read theirs from the database in LoadBadanieRowView.
                LoadXmlDocumentData(DocumentSchemaManager, -2);

                PrepareTherapyProgramFromStudy(parentViewModel);
            }

            CreateCardMethod();

            UpdateViewControls();

            if (idBadania != null)
            {
                // Probes can only be attached after the cards exist, so this runs after
                // CreateCardMethod.
                LoadKartyFromBase();

                PrepareDataToLoad();
            }

            DateChanged += Date_Changed;

            // If the list holds only what CreateCardMethod added, index 0 is the hidden
            // required-data card, so index 1 is the first dedicated card. Without dedicated cards
            // it is the approval card.
            ShowKartaBadania(_listKartyBadania[1]);
        }
        #endregion

        #region StudyViewModel

        /// <summary>
        /// Ages and categories are cleared before loading so a repeated call does not add
        /// duplicates. The therapy is then replaced with the resource version, and default exercise
        /// forms are marked.
        /// </summary>
        public void LoadXmlDocumentData(DocumentSchemaManager dsm, int version)
        {
            if (DocumentSchemaManager == null)
            {
                DocumentSchemaManager = new DocumentSchemaManager(this);
            }

            DocumentSchemaManager.AgeCollection.Ages.Clear();
            DocumentSchemaManager.CategoryCollection.Categories.Clear();
            LoadXmlPrimaryData(version);

            using (var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForTherapyFile(TypBadania, version), GetType()))
            {
                DocumentSchemaManager.Therapy = XmlSerialize.Load<BridaZa.DataGov.TherapyProgram.Structure.Therapy>(stream);
            }

            SetDefaultUsedFormExerciseInTherapy();
        }

        /// <summary>
        /// Prywatna metoda wczytująca wiek, kategorie i sfery.
        /// </summary>
        private void LoadXmlPrimaryData(int version)
        {
            // Age, category and sphere files are keyed by the study type converted from
            // TypBadania, not by the therapy type itself. Only the therapy file uses TypBadania
            // directly.
            var studyType = DocumentType.ConvertToStudy(TypBadania);

            using (var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForAgeFile(studyType, version), GetType()))
            {
                var ages = AgeCollection.Load(stream);
                DocumentSchemaManager.AgeCollection.AddAges(ages);
            }

            using (var stream = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForCategoryFile(studyType, version), GetType()))
            {
                var cats = CategoryCollection.Load(stream);
                DocumentSchemaManager.CategoryCollection.AddCategories(cats);
            }

            foreach (var sphereKey in DocumentVersions.GetSphereKeys(studyType))
            {
                using (var stream = DocumentVersions.StreamFromResource(
                        DocumentVersions.GetPathForSphereFile(studyType, sphereKey, version, PrefixForAllXMLResourceDocument()), GetType()))
                {
                    Sphere sphere = XmlSerialize.Load<Sphere>(stream);
                    // Spheres whose UseInTherapy is false are read but never added to the manager.
                    if (sphere.UseInTherapy)
                    {
                        DocumentSchemaManager.Spheres.Add(sphere);
                    }
                }
            }
        }

        public override void LoadBadanieRowView(int idBadania)
        {
            base.LoadBadanieRowView(idBadania);

            if (DocumentSchemaManager == null)
            {
                DocumentSchemaManager = new DocumentSchemaManager(this);
            }

            // The stored badanie_wersja is used, so the ages, categories and spheres match the
            // version the programme was saved with.
            var version = (int)BadanieRowView["badanie_wersja"];

            LoadXmlPrimaryData(version);
            DocumentSchemaManager.Therapy = BridaZa.DataGov.TherapyProgram.Structure.Therapy.LoadDataFromBase(DatabaseProvider.DatabaseUseFactory, datasetBadanie.karta_plan_terapii_schemat, idBadania);

            // Stored results are laid over the schema only when a schema was loaded for this id.
            if (DocumentSchemaManager.Therapy != null)
            {
                BridaZa.DataGov.TherapyProgram.Structure.Therapy.LoadResultToTherapyProgram((BridaZa.DataGov.TherapyProgram.Structure.Therapy)DocumentSchemaManager.Therapy, DatabaseProvider.DatabaseUseFactory, datasetBadanie.karta_plan_terapii, idBadania);
            }
        }

        /// <summary>
        /// The therapy tables are written only after the base save succeeds, since they are keyed
        /// by the row's id. A failed base save returns false and leaves them untouched.
        /// </summary>
        public override bool SaveBadanieToBaseWithoutCheck(bool checkSave = false, bool showMessage = true)
        {
            bool isSaved = base.SaveBadanieToBaseWithoutCheck(checkSave, showMessage);

            if (!isSaved)
            {
                return false;
            }

            BridaZa.DataGov.TherapyProgram.Structure.Therapy.PrepareDataToSaveInBase(DocumentSchemaManager.Therapy as BridaZa.DataGov.TherapyProgram.Structure.Therapy,
                datasetBadanie.karta_plan_terapii_schemat, datasetBadanie.karta_plan_terapii, (int)CurrentBadanieRow["id"]);

            // Results and schema tables are updated through one connection, results first. An
            // exception from either adapter skips AcceptChanged.
            using (var user = DatabaseProvider.DatabaseUseFactory.Use())
            {
                var adapter = new karta_plan_terapiiTableAdapter { Connection = user.Connection };
                adapter.Update(datasetBadanie.karta_plan_terapii);

                var adapterSchemat = new karta_plan_terapii_schematTableAdapter { Connection = user.Connection };
                adapterSchemat.Update(datasetBadanie.karta_plan_terapii_schemat);
            }

            DocumentSchemaManager.Therapy.AcceptChanged();

            return isSaved;
        }

        /// <summary>
        /// Links each therapy card to its stored probe. The card's sphere type selects the general
        /// goal, then its age code and category select the detailed goal. Cards with no match in
        /// either step keep their probe unchanged and get no listener.
        /// </summary>
        internal virtual void PrepareDataToLoad()
        {
            if (DocumentSchemaManager.Therapy == null)
            {
                return;
            }

            foreach (var cardTherapy in KartyBadania.Where(x => x is TherapyCardBase))
            {

                TherapyCardBase therapyCard = (TherapyCardBase)cardTherapy;

                var celOgolnySphere = DocumentSchemaManager.Therapy.CeleOgolne.
                                    FirstOrDefault(x => x.SphereType == therapyCard.CardSpecyfication.SphereType);

                if (celOgolnySphere == null)
                {
                    continue;
                }

                var celSzczegolowy = celOgolnySphere.CeleSzczegolowe.
                    FirstOrDefault(x => x.IdAge == therapyCard.CardSpecyfication.CodeAge &&
                        x.IdCat == therapyCard.CardSpecyfication.IdCategory);

                if (celSzczegolowy == null)
                {
                    continue;
                }

                // Only the first probe of the detailed goal is used; the listener is registered
                // for that probe, which may be null if the list is empty.
                therapyCard.CardSpecyfication.Proba = celSzczegolowy.Proba.FirstOrDefault();
                therapyCard.AddListenerForTherapyProbeResult(therapyCard.CardSpecyfication.Proba);

            }

        }

        /// <summary>
        /// Metoda nadpisywana w przypadku otwierania programu terapii bezpośrednio z badania
        /// </summary>
        /// <param name="parentViewModel">View model badania</param>
        internal virtual void PrepareTherapyProgramFromStudy(BadanieViewModel parentViewModel)
        {

        }

        #endregion

        #region Private methods

        //Dodanie głownej strony badania
        private void CreateCardMethod()
        {
            //Dane uzupełniane z okna karty pacjenta
            var dane = new KartaBadaniaDaneWymagane(this, null) { VisibleOnTab = Visibility.Collapsed };
            _listKartyBadania.Add(dane);
            // A new programme's row takes its patient's data, which this card checks and writes back on save.
            if (IdBadania < 0)
                dane.UpdatePatientSelected();

            CreateDedicatedCard();


            _kartaZakoncz = new KartaBadaniaZatwierdzanie(this);
            _listKartyBadania.Add(_kartaZakoncz);

            _listKartyBadania.Add(new KartaBadania(this, "Separator", "", 0));

            _kartaBadanie = new KartaBadaniaGotoParentStudy(this);
            _listKartyBadania.Add(_kartaBadanie);
        }

        /// <summary>
        /// Create card depending on program type.
        /// </summary>
        public virtual void CreateDedicatedCard()
        {
        }

        public void RefreshPermission()
        {
            // The cast assumes the thread principal is a UserPrincipal; any other principal makes
            // it throw.
            UserPrincipal secPrincipal = (UserPrincipal)Thread.CurrentPrincipal;

            PermissionType onlyThisTypePermission = secPrincipal.HasPermissionForBadanie(TypBadania, Functionalities.TherapyProgramModify);
            // Access allows modification. LackRole forbids modification and also forces read mode
            // unless the converted study type grants access. Any other result leaves both values
            // as they were.
            switch (onlyThisTypePermission)
            {
                case PermissionType.Access:
                    CanModifyTherapy = true;
                break;
                case PermissionType.LackRole:
                    if (secPrincipal.HasPermissionForBadanie(DocumentType.ConvertToStudy(TypBadania), Functionalities.TherapyProgramModify) != PermissionType.Access)
                    {
                        OpenMode = DocumentOpenMode.Read;
                    }

                    CanModifyTherapy = false;
                    break;
            }
        }

        private void Date_Changed(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Date changes are ignored while the required-data card is shown.
            if (CurrentKarta is KartaBadaniaDaneWymagane)
            {
                return;
            }
            ChangeDateBird();
        }

        private void ChangeDateBird()
        {
            WiekMetrykalnyAccept();
        }

        private bool CanUpdateDate(WiekMetrykalny wiek)
        {
            return true;
        }

        private void RemoveCards()
        {
        }

        /// <summary>
        /// The parent id is read from the row, so a row without id_BadanieParent cannot be
        /// unblocked here.
        /// </summary>
        public override void CloseBadanie()
        {
            // Odblokuj powiązane badanie
            if (MainWindowRef != null && CurrentBadanieRow != null)
            {
                MainWindowRef.Session.UnBlockStudy((int)CurrentBadanieRow["id_BadanieParent"], "planTerapi");
            }
            base.CloseBadanie();
        }
        #endregion

        /// <summary>
        /// Marks the first three exercise forms of each probe as used, counting across its skills
        /// in order; the counter restarts for every probe. For skills with 2 and 4 forms, both
        /// forms of the first skill and the first form of the second are marked. Forms are only
        /// ever set to used, never cleared.
        /// </summary>
        public virtual void SetDefaultUsedFormExerciseInTherapy()
        {
            const int maxDefaultUsedForms = 3;

            foreach (var celOgolny in DocumentSchemaManager.Therapy.CeleOgolne)
            {
                foreach (var celSzczegolowy in celOgolny.CeleSzczegolowe)
                {
                    foreach (var proba in celSzczegolowy.Proba)
                    {
                        int usedForms = 0;
                        foreach (var umiejetnosc in proba.Umiejetnosci)
                        {
                            foreach (var formaCwiczenia in umiejetnosc.FormyCwiczen)
                            {
                                if (usedForms >= maxDefaultUsedForms)
                                {
                                    break;
                                }
                                formaCwiczenia.IsUsed = true;
                                usedForms++;
                            }

                            // Stops the skill loop too once the limit is reached; the inner break
                            // alone would only end the current skill's forms.
                            if (usedForms >= maxDefaultUsedForms)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the Zlapanie type collects anything: the errors of every KartaTerapii card, in card
        /// order. Other types get an empty list.
        /// </summary>
        public List<string> GetStates(KartaElementPomocyTyp type)
        {
            List<string> ret_val = new List<string>();
            if (type == KartaElementPomocyTyp.Zlapanie)
            {
                foreach (var karta in KartyBadania)
                {
                    if (karta is KartaTerapii kartaTerapii)
                    {
                        ret_val.AddRange(kartaTerapii.GetErrors());
                    }
                }


            }

            return ret_val;
        }

        public override bool SelectPatient(long idPatient)
        {
            // Patients are never selected directly; a new programme receives its patient from the
            // parent study in the constructor.
            throw new NotImplementedException("Nie można utworzyć Programu Terapii bez wcześniejszego badania");
        }

        public override bool HasChanges()
        {
            // Unsaved therapy changes count as document changes even when the base document
            // reports none.
            if (DocumentSchemaManager?.Therapy != null && DocumentSchemaManager.Therapy.IsChanged)
            {
                return true;
            }

            return base.HasChanges();
        }
    }
}
