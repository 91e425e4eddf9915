/*
 * Drives one KOGS study document. It builds a fixed list of study cards and loads the XML schema
 * (ages, categories and one sphere per key) for the study's version and path. It also keeps an
 * autumn and a spring part model that summarise results. The StudyType on the path-select card
 * steers the rest: changing it reloads the schema, and Individual adds a therapy-program card and
 * an extension card after each KS-AB card, while Group removes the extension cards. Saving writes
 * card dates into rows, runs the base save, then pushes the karta_ac and karta_extension rows, and
 * AnalysisCards fills the part models from those rows and the schema.
 */
using DalbeBex.Common.Xml;
using DalbeBex.Content.DockWindows;
using DalbeBex.Resources.Lang.TextDict;
using KDocuments.BridaZa.Schema;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.DocumentElements;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using BridaZa.DataGov.General;
using BridaZa.DataGov.KOGS.Parts;
using BridaZa.DataGov.TherapyProgram.Models;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Database;
using Prism.Mvvm;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.ComponentModel;
using BridaZa.Stuff.Database;
using BridaZa.Documents.Studies.General;
using BridaZa.Documents.Studies.General.Cards;

namespace BridaZa.DataGov.KOGS.Versions;

public class BadanieKOGS_1 : BadanieViewModel, Interface.IBadanieKOGS, BridaZa.DataGov.General.Interface.IStudyWithTherapy
{
    /// <summary>
    /// Backing fields for the autumn and spring part models, set once in the constructor and read
    /// by UpdatePartResult and PrefixForAllXMLResourceDocument.
    /// </summary>
    private Parts.KartaBadaniaKOGSPpart KartaBadaniaKOGSPpartAutum1;
    private Parts.KartaBadaniaKOGSPpart KartaBadaniaKOGSPpartSpring1;
    /// <summary>
    /// Backing fields for the card properties below, whose setters raise a change only when the new
    /// value differs by Equals.
    /// </summary>
    private BridaZa.Documents.Studies.General.Cards.KartaBadaniaDaneWymagane _kartaDaneWym1;
    private BridaZa.Documents.Studies.General.Cards.KartaBadaniaKartaW _kogsW1;
    private BridaZa.Documents.Studies.General.Cards.KartaBadaniaZatwierdzanie _kartaZatwierdzanie1;
    private KartaBadaniaSelectPath _kartaPathSelect1;
    private BridaZa.DataGov.General.KartaBadaniaGenerujTherapyProgram _kartaGenerujMEM1;
    private BridaZa.DataGov.General.KartaBadaniaGenerujTherapyProgram _kartaPT1;
    private DocumentSchemaManager DocumentSchemaManager1;

    /// <summary>
    /// The required-data card is kept in this field and is not added to _listKartyBadania in
    /// CreateCard; this class only hides it and asks it to update when a patient is selected.
    /// </summary>
    internal BridaZa.Documents.Studies.General.Cards.KartaBadaniaDaneWymagane _kartaDaneWym
    {
        get => _kartaDaneWym1;
        private set
        {
            if (Equals(_kartaDaneWym1, value))
                return;
            _kartaDaneWym1 = value;
            RaisePropertyChanged(nameof(_kartaDaneWym));
        }
    }

    internal BridaZa.Documents.Studies.General.Cards.KartaBadaniaKartaW _kogsW
    {
        get => _kogsW1;
        private set
        {
            if (Equals(_kogsW1, value))
                return;
            _kogsW1 = value;
            RaisePropertyChanged(nameof(_kogsW));
        }
    }

    internal BridaZa.Documents.Studies.General.Cards.KartaBadaniaZatwierdzanie _kartaZatwierdzanie
    {
        get => _kartaZatwierdzanie1;
        private set
        {
            if (Equals(_kartaZatwierdzanie1, value))
                return;
            _kartaZatwierdzanie1 = value;
            RaisePropertyChanged(nameof(_kartaZatwierdzanie));
        }
    }
    /// <summary>
    /// Holds the StudyType that chooses the sphere resource prefix and decides which extension
    /// cards are in the list.
    /// </summary>
    internal KartaBadaniaSelectPath _kartaPathSelect
    {
        get => _kartaPathSelect1;
        private set
        {
            if (Equals(_kartaPathSelect1, value))
                return;
            _kartaPathSelect1 = value;
            RaisePropertyChanged(nameof(_kartaPathSelect));
        }
    }
    internal BridaZa.DataGov.General.KartaBadaniaGenerujTherapyProgram _kartaGenerujMEM
    {
        get => _kartaGenerujMEM1;
        private set
        {
            if (Equals(_kartaGenerujMEM1, value))
                return;
            _kartaGenerujMEM1 = value;
            RaisePropertyChanged(nameof(_kartaGenerujMEM));
        }
    }
    /// <summary>
    /// Stays null until the first switch to Individual creates it in UpdateExtensionCardData.
    /// </summary>
    internal BridaZa.DataGov.General.KartaBadaniaGenerujTherapyProgram _kartaPT
    {
        get => _kartaPT1;
        private set
        {
            if (Equals(_kartaPT1, value))
                return;
            _kartaPT1 = value;
            RaisePropertyChanged(nameof(_kartaPT));
        }
    }
    /// <summary>
    /// Holds the ages, categories and spheres that LoadXmlDocumentData clears and refills.
    /// </summary>
    public DocumentSchemaManager DocumentSchemaManager
    {
        get => DocumentSchemaManager1;
        private set
        {
            if (Equals(DocumentSchemaManager1, value))
                return;
            DocumentSchemaManager1 = value;
            RaisePropertyChanged(nameof(DocumentSchemaManager));
        }
    }
    
    /// <summary>
    /// The part properties use Prism's SetProperty, which also skips the change event when the
    /// value is equal.
    /// </summary>
    public Parts.KartaBadaniaKOGSPpart KartaBadaniaKOGSPpartAutum
    {
        get => KartaBadaniaKOGSPpartAutum1;
        private set => SetProperty(ref KartaBadaniaKOGSPpartAutum1, value);
    }

    public Parts.KartaBadaniaKOGSPpart KartaBadaniaKOGSPpartSpring
    {
        get => KartaBadaniaKOGSPpartSpring1;
        private set => SetProperty(ref KartaBadaniaKOGSPpartSpring1, value);
    }
    public BadanieKOGS_1(MainWindow mainWindow, DocumentOpenMode OpenInReadOnly = DocumentOpenMode.NotReadOnly, int? idBadania = null) : base(mainWindow, idBadania, OpenInReadOnly)
    {
        // The schema manager is created before any card. CreateCard must run before the parts
        // below, because each part is built around the KS-AB card of its type, and First throws if
        // that card is missing.
        DocumentSchemaManager = new DocumentSchemaManager(this);
        CreateCard();

        KartaBadaniaKOGSPpartAutum = new Parts.KartaBadaniaKOGSPpart(KOGSStudyType.Autumn, this._listKartyBadania.First(x => x is KartaBadaniaKOGSAB y && y.StudyType == KOGSStudyType.Autumn)) { HasHightLevel = false };
        KartaBadaniaKOGSPpartSpring = new Parts.KartaBadaniaKOGSPpart(KOGSStudyType.Spring, this._listKartyBadania.First(x => x is KartaBadaniaKOGSAB y && y.StudyType == KOGSStudyType.Spring)) { HasHightLevel = true };

        // A new study shows only the path-select card; every other card in the list is collapsed.
        if (idBadania == null)
        {
            foreach (var item in _listKartyBadania)
            {
                if (item is KartaBadaniaSelectPath)
                {
                    ShowKartaBadania(item);
                }
                else
                {
                    item.VisibleOnTab = System.Windows.Visibility.Collapsed;
                }
            }
        }
        else
        {
            // For a stored study, card rows load first, then the schema for the stored
            // badanie_wersja. UpdateExtensionCardData then reloads the schema and, for an
            // Individual path, adds extension cards using the karta_ac rows just filled.
            LoadKartyFromBase();

            LoadXmlDocumentData((int)CurrentBadanieRow["badanie_wersja"]);

            UpdateExtensionCardData();


            _kartaDaneWym.VisibleOnTab = System.Windows.Visibility.Collapsed;
            ShowKartaBadania(_kartaPathSelect);
        }

        // Runs on both paths so that each card's Enabled state follows whether a patient ID is
        // set.
        UpdateViewControls();
    }

    /// <summary>
    /// Builds the card list in a fixed order. UpdateExtensionCardData later inserts cards relative
    /// to positions set here: after each KS-AB card, and before the separator that precedes
    /// _kartaZatwierdzanie.
    /// </summary>
    private void CreateCard()
    {
        _kartaPathSelect = new KartaBadaniaSelectPath(this);
        _listKartyBadania.Add(_kartaPathSelect);
        _kartaPathSelect.PropertyChanged += _kartaPathSelect_PropertyChanged;

        _kartaDaneWym = new BridaZa.Documents.Studies.General.Cards.KartaBadaniaDaneWymagane(this, "KOGS‑W");
        _kogsW = new BridaZa.Documents.Studies.General.Cards.KartaBadaniaKartaW(this);
        this._listKartyBadania.Add(_kogsW);
        this._listKartyBadania.Add(new KartaBadaniaKOGSP(this, "KS-P", "Profil"));

        this._listKartyBadania.Add(new KartaBadania(this, "Separator", ""));

        // Autumn and spring each get a KS-AB and a KS-ABP card; the constructor, loading, saving
        // and extension code look up the KS-AB ones by StudyType.
        this._listKartyBadania.Add(new KartaBadaniaKOGSAB(this, "KS-AB", KOGSStudyType.Autumn));
        this._listKartyBadania.Add(new KartaBadaniaKOGSABP(this, "KS-ABP", KOGSStudyType.Autumn));

        this._listKartyBadania.Add(new KartaBadania(this, "Separator", null));

        this._listKartyBadania.Add(new KartaBadaniaKOGSAB(this, "KS-AB", KOGSStudyType.Spring));

        this._listKartyBadania.Add(new KartaBadaniaKOGSABP(this, "KS-ABP", KOGSStudyType.Spring));

        this._listKartyBadania.Add(new KartaBadania(this, "Separator", null));

        // UpdateTitle is called right after construction, before the card enters the list.
        this._kartaGenerujMEM = new KartaBadaniaGenerujTherapyProgram(this, DocumentType.KTGS, "txtKOGSDocumentMENTitle");
        _kartaGenerujMEM.UpdateTitle();
        this._listKartyBadania.Add(_kartaGenerujMEM);
        this._listKartyBadania.Add(new KartaBadania(this, "Separator", null));


        this._kartaZatwierdzanie = new BridaZa.Documents.Studies.General.Cards.KartaBadaniaZatwierdzanie(this);
        this._listKartyBadania.Add(_kartaZatwierdzanie);


    }

    /// <summary>
    /// Only StudyType changes rebuild the extension cards; other property changes of the path card
    /// are ignored.
    /// </summary>
    private void _kartaPathSelect_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if(e.PropertyName == nameof(KartaBadaniaSelectPath.StudyType))
        {
            UpdateExtensionCardData();
        }
    }

    /// <summary>
    /// Each field holds the card inserted after its KS-AB card for an Individual study: either a
    /// loaded KS-AB extension card or a StudyCardAddExtension placeholder. Null means nothing is
    /// inserted.
    /// </summary>
    KartaBadania? kartaBadaniaKOGSpartAutumExt = null;
    KartaBadania? kartaBadaniaKOGSpartSpringExt = null;
    private void UpdateExtensionCardData()
    {
        // The schema is reloaded first because its sphere files depend on the current StudyType; a
        // study with no row yet loads version -1.
        if (this.CurrentBadanieRow != null)
            LoadXmlDocumentData((int)this.CurrentBadanieRow["badanie_wersja"]);
        else
            LoadXmlDocumentData(-1);

        // Group removes both extension cards and clears the fields, so a later switch to
        // Individual inserts them again.
        if (_kartaPathSelect.StudyType == EnumKOGSStudyType.Group)
        {
            if (kartaBadaniaKOGSpartAutumExt != null)
            {
                this._listKartyBadania.Remove(kartaBadaniaKOGSpartAutumExt);
                kartaBadaniaKOGSpartAutumExt = null;
            }
            if (kartaBadaniaKOGSpartSpringExt != null)
            {
                this._listKartyBadania.Remove(kartaBadaniaKOGSpartSpringExt);
                kartaBadaniaKOGSpartSpringExt = null;
            }
        }

        if (_kartaPathSelect.StudyType == EnumKOGSStudyType.Individual)
        {
            // _kartaPT goes in at IndexOf(_kartaZatwierdzanie) - 1, the separator's index, so it
            // lands after _kartaGenerujMEM. Example: with MEM at 10, the separator at 11 and
            // approval at 12, _kartaPT takes 11 and the separator moves to 12.
            if (_kartaPT == null)
            {
                _kartaPT = new KartaBadaniaGenerujTherapyProgram(this, DocumentType.PTGS, "txtKOGSDocumentTherapyProgramTitle");
                _kartaPT.UpdateTitle();
                this._listKartyBadania.Insert(_listKartyBadania.IndexOf(_kartaZatwierdzanie) - 1, _kartaPT);
            }
            if (kartaBadaniaKOGSpartAutumExt == null)
            {
                // If karta_ac already has a row whose Age is the extension's age name, a real
                // extension card is created and loaded from the database; otherwise a
                // StudyCardAddExtension placeholder stands in. Either way it copies the base
                // card's Enabled and goes right after that base card, ahead of its KS-ABP card.
                KartaBadaniaKOGSAB kartaBadaniaKOGSABAutumn = (KartaBadaniaKOGSAB)this._listKartyBadania.First(x => x is KartaBadaniaKOGSAB y && y.StudyType == KOGSStudyType.Autumn);
                if (datasetBadanie.karta_ac.Select().Any(x => ((string)x["Age"]) == PrimitiveKartaBadaniaKOGS.CreateAgeName(KOGSStudyType.AutumnExp)))
                {
                    kartaBadaniaKOGSpartAutumExt = new KartaBadaniaKOGSAB(this, "KS-AB", KOGSStudyType.AutumnExp) { Enabled = kartaBadaniaKOGSABAutumn.Enabled };
                    ((KartaBadaniaKOGSAB)kartaBadaniaKOGSpartAutumExt).LoadCardFromBase();
                }
                else
                {
                    kartaBadaniaKOGSpartAutumExt = new StudyCardAddExtension(this, kartaBadaniaKOGSABAutumn.StudyType) { Enabled = kartaBadaniaKOGSABAutumn.Enabled };
                }
                this._listKartyBadania.Insert(this._listKartyBadania.IndexOf(kartaBadaniaKOGSABAutumn) + 1, kartaBadaniaKOGSpartAutumExt);
            }
            if (kartaBadaniaKOGSpartSpringExt == null)
            {
                // Same steps for the spring card and its extension.
                KartaBadaniaKOGSAB kartaBadaniaKOGSAB = (KartaBadaniaKOGSAB)this._listKartyBadania.First(x => x is KartaBadaniaKOGSAB y && y.StudyType == KOGSStudyType.Spring);
                if (datasetBadanie.karta_ac.Select().Any(x => ((string)x["Age"]) == PrimitiveKartaBadaniaKOGS.CreateAgeName(KOGSStudyType.SpringExp)))
                {
                    kartaBadaniaKOGSpartSpringExt = new KartaBadaniaKOGSAB(this, "KS-AB", KOGSStudyType.SpringExp) { Enabled = kartaBadaniaKOGSAB.Enabled };
                    ((KartaBadaniaKOGSAB)kartaBadaniaKOGSpartSpringExt).LoadCardFromBase();
                }
                else
                {
                    kartaBadaniaKOGSpartSpringExt = new StudyCardAddExtension(this, kartaBadaniaKOGSAB.StudyType) { Enabled = kartaBadaniaKOGSAB.Enabled };
                }
                this._listKartyBadania.Insert(this._listKartyBadania.IndexOf(kartaBadaniaKOGSAB) + 1, kartaBadaniaKOGSpartSpringExt);
            }
            
        }
    }

    /// <summary>
    /// Fixed document type that selects the age, category and sphere resource paths in
    /// LoadXmlDocumentData.
    /// </summary>
    public override DocumentType TypBadania
    {
        get
        {
            return DocumentType.KOGS;
        }
    }


    public override void UpdateViewControls()
    {
        // Cards other than the required-data and path-select cards are enabled only when a patient
        // ID is set; those two keep their current Enabled. The base update runs afterwards.
        bool HasIDAndWhyIsNotSelect = PatientID != null;
        foreach (var item in _listKartyBadania)
        {
            if (item is not KartaBadaniaDaneWymagane && item is not KartaBadaniaSelectPath)
                item.Enabled = HasIDAndWhyIsNotSelect;
        }

        base.UpdateViewControls();
    }

    /// <summary>
    /// Reloads the schema for a version, starting from empty collections so that a reload replaces
    /// the old data rather than appending to it. Age and category files depend on type and version.
    /// Each sphere file also depends on PrefixForAllXMLResourceDocument, called once per sphere
    /// key, which may switch an Empty StudyType to Group and uses both part models, so the parts
    /// must exist before any load.
    /// </summary>
    private void LoadXmlDocumentData(int version)
    {
        DocumentSchemaManager.AgeCollection.Ages.Clear();
        DocumentSchemaManager.CategoryCollection.Categories.Clear();
        DocumentSchemaManager.Spheres.Clear();

        AgeCollection ageCollection = AgeCollection.Load(DocumentVersions.StreamFromResource(DocumentVersions.GetPathForAgeFile(this.TypBadania, version), this.GetType()));
        DocumentSchemaManager.AgeCollection.AddAges(ageCollection);
        CategoryCollection categoryCollection = CategoryCollection.Load(DocumentVersions.StreamFromResource(DocumentVersions.GetPathForCategoryFile(this.TypBadania, version), this.GetType()));
        DocumentSchemaManager.CategoryCollection.AddCategories(categoryCollection);

        foreach (string sphereName in DocumentVersions.GetSphereKeys(this.TypBadania))
        {
            Sphere sphere = XmlSerialize.Load<Sphere>(DocumentVersions.StreamFromResource(DocumentVersions.GetPathForSphereFile(TypBadania, sphereName, version, PrefixForAllXMLResourceDocument()), GetType()));
            DocumentSchemaManager.Spheres.Add(sphere);
        }
    }

    /// <summary>
    /// The base load runs first. Then karta_ac and karta_extension are filled for this IdBadania
    /// over one connection; UpdateExtensionCardData and UpdatePartResult read these tables later.
    /// </summary>
    public override void LoadKartyFromBase()
    {
        base.LoadKartyFromBase();

        using (IDatabaseUse pr = DatabaseProvider.DatabaseUseFactory.Use())
        {
            karta_acTableAdapter karta_AcTableAdapter = new karta_acTableAdapter { Connection = pr.Connection };
            karta_AcTableAdapter.FillByIdBadania(datasetBadanie.karta_ac, IdBadania);

            karta_extensionTableAdapter karta_ExtensionTableAdapter = new karta_extensionTableAdapter { Connection = pr.Connection };
            karta_ExtensionTableAdapter.FillByIdBadania(datasetBadanie.karta_extension, IdBadania);
        }

        KartaBadaniaKOGSAB? kartaKOGSAB = this._listKartyBadania.First(x => x is KartaBadaniaKOGSAB y && y.StudyType == KOGSStudyType.Autumn) as KartaBadaniaKOGSAB;
        if (kartaKOGSAB != null)
        {
            // A part with no stored row gets its row now (the study has its row).
            kartaKOGSAB.CreateDBData();
            // The birth date comes from the study and the study date from the card's stored
            // date_create.
            kartaKOGSAB.WiekMetrykalny.BirdDate = this.WiekMetryka.BirdDate;
            kartaKOGSAB.WiekMetrykalny.StudyDate = kartaKOGSAB.DbKartaMainRow.date_create;
        }

        KartaBadaniaKOGSAB? kartaKOGSABSpring = this._listKartyBadania.First(x => x is KartaBadaniaKOGSAB y && y.StudyType == KOGSStudyType.Spring) as KartaBadaniaKOGSAB;
        if (kartaKOGSABSpring != null)
        {
            // A part with no stored row gets its row now (the study has its row).
            kartaKOGSABSpring.CreateDBData();
            kartaKOGSABSpring.WiekMetrykalny.BirdDate = this.WiekMetryka.BirdDate;
            kartaKOGSABSpring.WiekMetrykalny.StudyDate = kartaKOGSABSpring.DbKartaMainRow.date_create;
        }

    }

    /// <summary>
    /// Each KS-AB card's edited StudyDate is written into its row's date_create before the base
    /// save; a null StudyDate keeps the stored value.
    /// </summary>
    protected override bool SaveBadanieToBaseOverride(bool showMessage = true)
    {
        KartaBadaniaKOGSAB? kartaKOGSAB = this._listKartyBadania.First(x => x is KartaBadaniaKOGSAB y && y.StudyType == KOGSStudyType.Autumn) as KartaBadaniaKOGSAB;
        if (kartaKOGSAB != null)
        {
            kartaKOGSAB.DbKartaMainRow.date_create = kartaKOGSAB.WiekMetrykalny.StudyDate ?? kartaKOGSAB.DbKartaMainRow.date_create;
        }

        KartaBadaniaKOGSAB? kartaKOGSABSpring = this._listKartyBadania.First(x => x is KartaBadaniaKOGSAB y && y.StudyType == KOGSStudyType.Spring) as KartaBadaniaKOGSAB;
        if (kartaKOGSABSpring != null)
        {
            kartaKOGSABSpring.DbKartaMainRow.date_create = kartaKOGSABSpring.WiekMetrykalny.StudyDate ?? kartaKOGSABSpring.DbKartaMainRow.date_create;
        }


        // If the base save fails, false is returned and no karta_ac or karta_extension changes are
        // sent.
        if (!base.SaveBadanieToBaseOverride(showMessage))
            return false;

        using (IDatabaseUse pr = DatabaseProvider.DatabaseUseFactory.Use())
        {
            karta_acTableAdapter karta_AcTableAdapter = new karta_acTableAdapter { Connection = pr.Connection };
            karta_extensionTableAdapter karta_ExtensionTableAdapter = new karta_extensionTableAdapter { Connection = pr.Connection };
            // Only added and modified rows are sent. AcceptChanges then marks the table unchanged,
            // so the next save doesn't send the same rows again.
            DataRow[] dataRows1 = datasetBadanie.karta_ac.Select("", "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
            karta_AcTableAdapter.Update(dataRows1);
            datasetBadanie.karta_ac.AcceptChanges();

            DataRow[] dataRows2 = datasetBadanie.karta_extension.Select("", "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
            karta_ExtensionTableAdapter.Update(dataRows2);
            datasetBadanie.karta_extension.AcceptChanges();
        }



        return true;
    }

    public override void AutomaticHelpTextToCard()
    {
        base.AutomaticHelpTextToCard();
    }

    /// <summary>
    /// Extension types run after their base types and share the same part model. When an extension
    /// card is found and has an M-sphere row, its side values and ModelLat replace those of the
    /// base type.
    /// </summary>
    public override void AnalysisCards()
    {
        base.AnalysisCards();

        UpdatePartResult(KOGSStudyType.Autumn);
        UpdatePartResult(KOGSStudyType.Spring);

        UpdatePartResult(KOGSStudyType.AutumnExp);
        UpdatePartResult(KOGSStudyType.SpringExp);
    }

    /// <summary>
    /// Fills one part model from the KS-AB card of the given type: four side values from its
    /// M-sphere karta_ac row, a ModelLat code derived from them and, for types up to Spring, the
    /// per-sphere classification list.
    /// </summary>
    private void UpdatePartResult(KOGSStudyType studyType)
    {
        var part = studyType == KOGSStudyType.Autumn || studyType == KOGSStudyType.AutumnExp ? KartaBadaniaKOGSPpartAutum : KartaBadaniaKOGSPpartSpring;

        // Autumn and its extension use the autumn part, and every other type uses the spring
        // part.
        if (part == null)
            throw new Exception("Wystąpił błąd przy tworzeniu wyników dla części karty KOGS.");

        // Returns early, changing nothing, when FindKarta yields no KartaBadaniaKOGSAB for this
        // name and type value; a result of another class, such as StudyCardAddExtension, counts as
        // not found.
        KartaBadania? kartaKOGSAB_ = FindKarta("KS-AB", (int)studyType);
        KartaBadaniaKOGSAB? kartaKOGSAB = kartaKOGSAB_ as KartaBadaniaKOGSAB;
        if (kartaKOGSAB == null)
        {
            return;
        }
        // When CreateDBData returns true, the card's dates are reset: the birth date from the
        // study and the study date from the earliest DatyBadan entry, or the default when there is
        // none.
        if (kartaKOGSAB.CreateDBData())
        {
            var dates = kartaKOGSAB.DatyBadan.AsEnumerable().Select(x => x.data).OrderBy(x => x).FirstOrDefault();

            kartaKOGSAB.WiekMetrykalny.BirdDate = this.WiekMetryka.BirdDate;
            kartaKOGSAB.WiekMetrykalny.StudyDate = dates;
        }


        // The row is matched by card id and Sphere "M". If none matches, the part keeps its
        // earlier Hand, Eye, Ear and Leg values, and ModelLat is recomputed from them.
        var resultRow = datasetBadanie.Tables["karta_ac"].Select().FirstOrDefault(x => (int)x["Id_karty"] == (int)kartaKOGSAB.DbKartaMainRow["id"] && (string)x["Sphere"] == "M");
        if (resultRow != null)
        {
            part.Hand = CreateResultLat(resultRow["A1_result"]?.ToString());
            part.Eye = CreateResultLat(resultRow["A2_result"]?.ToString());
            part.Ear = CreateResultLat(resultRow["A3_result"]?.ToString());
            part.Leg = CreateResultLat(resultRow["A4_result"]?.ToString());
        }

        // All 0 gives 0, all 1 gives 1, a mix of only 0 and 1 gives 2, any 2 with nothing below 0
        // gives 3, and any -1 gives -1. Example: Hand 0, Eye 1, Ear 2 and Leg 0 give min 0 and max
        // 2, so ModelLat is 3.
        int[] resultTab = new int[] { part.Hand, part.Eye, part.Ear, part.Leg };
        if (resultTab.Min() == 0 && resultTab.Max() == 0)
            part.ModelLat = 0;
        else if (resultTab.Min() == 1 && resultTab.Max() == 1)
            part.ModelLat = 1;
        else if (resultTab.Min() >= 0 && resultTab.Max() <= 1)
            part.ModelLat = 2;
        else if (resultTab.Min() >= 0)
            part.ModelLat = 3;
        else
            part.ModelLat = -1;



        // Only types ordered no higher than Spring build Results. Each sphere must have exactly
        // one level for the type's age name, or Single throws.
        if (studyType <= KOGSStudyType.Spring)
        {
            List<string> resultsList = new List<string>();
            foreach (Sphere item in this.DocumentSchemaManager.Spheres)
            {
                var result = item.Levels.Single(x => x.Age == PrimitiveKartaBadaniaKOGS.CreateAgeName(studyType));
                resultsList.Add(result.ScoreClassification);
            }

            // Individual studies append a second entry per sphere for the part's extension (the
            // type two above), with "X" where the sphere has no level for that age.
            if(_kartaPathSelect.StudyType == EnumKOGSStudyType.Individual)
            {
                foreach (Sphere item in this.DocumentSchemaManager.Spheres)
                {
                    var result = item.Levels.SingleOrDefault(x => x.Age == PrimitiveKartaBadaniaKOGS.CreateAgeName(studyType + 2));
                    if(result == null)
                    {
                        resultsList.Add("X");
                    }
                    else
                    {
                        resultsList.Add(result.ScoreClassification);
                    }
                }
            }

            // Results is replaced with a new collection, not edited in place.
            part.Results = new System.Collections.ObjectModel.ObservableCollection<string>(resultsList);
        }
    }

    /// <summary>
    /// Maps one raw result code to a side value: "5" to 0, "J" to 1, any of "E", "I", "F", "9", "6"
    /// or ":" to 2, and anything else, null included, to -1.
    /// </summary>
    private int CreateResultLat(string data)
    {
        return data switch
        {
            "5" => 0,
            "J" => 1,
            "E" or "I" or "F" or "9" or "6" or ":" => 2,
            _ => -1,
        };
    }

    /// <summary>
    /// Builds a text key from the prefix plus Right, Left, Cross or Unknown for values 0, 1, 2 and
    /// anything else. Example: value 2 with prefix "txtLat" looks up "txtLatCross".
    /// </summary>
    public string GetLateralizationName(string prefix, int value)
    {
        return value switch
        {
            0 => LanguageDict.GetText(prefix + "Right"),
            1 => LanguageDict.GetText(prefix + "Left"),
            2 => LanguageDict.GetText(prefix + "Cross"),
            _ => LanguageDict.GetText(prefix + "Unknown"),
        };
    }

    /// <summary>
    /// Collects therapy tests across all spheres in sphere and level order. A level counts only
    /// when its Age is "MSC_1" or "MSC_4" and its ScoreClassification is "N", and from those levels
    /// only tests with Result "0" or "1" are added.
    /// </summary>
    public TherapyCardsList GetResultsForTherapyProgram()
    {
        TherapyCardsList therapyCardsList = new TherapyCardsList();

        foreach (var sphere in this.DocumentSchemaManager.Spheres)
        {
            foreach (var level in sphere.Levels)
            {
                if (level.Age == "MSC_1" || level.Age == "MSC_4")
                {
                    if (level.ScoreClassification == "N")
                    {
                        var tests = level.Tests.Where(x => x.Result == "0" || x.Result == "1").ToArray();
                        foreach (var test in tests)
                        {
                            therapyCardsList.AddTest(test);
                        }
                    }
                }
            }
        }

        return therapyCardsList;
    }

    /// <summary>
    /// Creates the study row for the patient, then hides the required-data card and shows the
    /// path-select card. The return value is the required-data card's UpdatePatientSelected result.
    /// </summary>
    public override bool SelectPatient(long idPatient)
    {
        CreateNewBadanieRow(idPatient);
        _kartaDaneWym.VisibleOnTab = System.Windows.Visibility.Collapsed;
        ShowKartaBadania(_kartaPathSelect);
        return _kartaDaneWym.UpdatePatientSelected();
    }

    /// <summary>
    /// Returns the StudyType name as the sphere resource prefix. As side effects, an Empty type is
    /// first set to Group, and both parts show extended results only for Individual.
    /// </summary>
    public override string PrefixForAllXMLResourceDocument()
    {
        if (_kartaPathSelect.StudyType == EnumKOGSStudyType.Empty)
            _kartaPathSelect.SetStudyType(EnumKOGSStudyType.Group);

        KartaBadaniaKOGSPpartAutum.ShowExtendedResult = _kartaPathSelect.StudyType == EnumKOGSStudyType.Individual;
        KartaBadaniaKOGSPpartSpring.ShowExtendedResult = _kartaPathSelect.StudyType == EnumKOGSStudyType.Individual;

        return _kartaPathSelect.StudyType.ToString();
    }

    /// <summary>
    /// Parameters are created on first use, and stored text is read as label, colon, number.
    /// Example: "PhoneType: 2" splits into "PhoneType" and " 2", int.TryParse accepts the leading
    /// space, and StudyType becomes 2. Text without a colon or a number leaves StudyType unchanged.
    /// </summary>
    protected override void ReadParameters(DataRowView row)
    {
        if (Parameters == null)
            Parameters = new DocumentParameterKOGS_1();

        if (row["parameters"] == null)
            return;

        // A DBNull column passes the null check above, but the as-cast turns it into null and this
        // check skips it.
        string rowString = (row["parameters"] as string);
        if (rowString != null && !string.IsNullOrEmpty(rowString))
        {
            string[] colonSplit = rowString.Split(':');
            if (colonSplit.Length > 1)
            {
                if (int.TryParse(colonSplit[1], out int _parseValue))
                    ((DocumentParameterKOGS_1)Parameters).StudyType = (EnumKOGSStudyType)_parseValue;
            }
        }
    }
    /// <summary>
    /// Writes the label, colon, number form that ReadParameters parses, with StudyType as its
    /// integer value.
    /// </summary>
    protected override void SaveParameters()
    {
        base.BadanieRowView["parameters"] = $"PhoneType: {(int)((DocumentParameterKOGS_1)Parameters).StudyType}";
    }
}
