/*
 * Holds a therapy plan as a tree of general goals, detailed goals, trials, skills and exercise
 * forms, and moves it between XML, per-user settings and two database tables. A new plan comes
 * from CreatePlanTerapii, which merges a stored per-user preset with an XML template resource. A
 * saved plan comes from LoadDataFromBase, which deserializes the compressed schema row and then
 * attaches result rows by each form's sequential index. PrepareDataToSaveInBase numbers the forms
 * in the same tree order, so the two methods line up. The Age collection decides which detailed
 * goals are disabled, change flags rise from goals to the plan until AcceptChanged clears them,
 * and the session methods lock the settings entry the plan came from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaZa.MainContentGov.Badania;
using BridaZa.DataGov.PlanTerapii.Structure.XmlStructDict;
using System.Xml.Serialization;
using CSharpClasses;
using System.Collections.ObjectModel;
using CSharpClasses.Common;
using CSharpClasses.Common.Xml;
using BridaZa.MainContentGov.Ustawienia.Settings;
using System.IO;
using System.Windows;
using System.Threading;
using System.Data;
using BridaZa.ElementySystemu.XMLDictionary;
using BridaZa.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Authentication;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Users;
using System.Collections.Specialized;
using BridaZa.MainContentGov.Badania.Konwertery;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.ElementySystemu.KlasaPomocnicze;

namespace BridaZa.DataGov.PlanTerapii.Structure
{
    /// <summary>
    /// Plan Terapii
    /// </summary>
    [Serializable]
    [XmlRoot("PlanTerapii")]
    public class PlanTerapii : PlanTerapiiPrimitive
    {
        /// <summary>
        /// Konstruktor
        /// Inicjalizuje klasę PlanTerapii
        /// </summary>
        public PlanTerapii()
        {
            // Because of this subscription, every goal added to this collection gets the plan as
            // its Parent. A collection assigned later through the CeleOgolne setter gets no such
            // handler.
            CeleOgolne = new ObservableCollection<PlanTerapiiCelOgolny>();
            CeleOgolne.CollectionChanged += CeleOgolne_CollectionChanged;


            // Any change to Age recomputes IsDisabled on all detailed goals, so adding or removing
            // an age group enables or disables its goals at once.
            Age = new ObservableCollection<string>();
            Age.CollectionChanged += Age_CollectionChanged;
        }

        /// <summary>
        /// Identifiers of the age groups that are switched on. They are not written to XML;
        /// LoadDataFromBase rebuilds them from the detailed goals that have stored results.
        /// </summary>
        ObservableCollection<String> age;
        /// <summary>
        /// Lista indexów grup wiekowych
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<String> Age
        {
            get { return age; }
            private set
            {
                if (Equals(age, value)) return;
                age = value;
                IsChanged = true;
                OnPropertyChanged("Age");
            }
        }

        /// <summary>
        /// Database row holding the compressed XML of this plan. It is null until
        /// PrepareDataToSaveInBase creates one or LoadDataFromBase assigns the loaded row.
        /// </summary>
        badanieDataSet.karta_plan_terapii_schematRow planTerapiiSchemaRow;
        /// <summary>
        /// Tabela bazy danych
        /// </summary>
        [XmlIgnore]
        public badanieDataSet.karta_plan_terapii_schematRow PlanTerapiiSchemaRow
        {
            get { return planTerapiiSchemaRow; }
            protected internal set
            {
                if (Equals(planTerapiiSchemaRow, value)) return;
                planTerapiiSchemaRow = value;
                IsChanged = true;
                OnPropertyChanged("PlanTerapiiSchemaRow");
            }
        }

        /// <summary>
        /// Set only through TypBadaniaTekst, which is the form written to XML; this value itself is
        /// excluded from serialization.
        /// </summary>
        DocumentType typBadania;
        /// <summary>
        /// Typ planu terapii
        /// </summary>
        [XmlIgnore]
        public DocumentType TypBadania
        {
            get { return typBadania; }
            private set
            {
                if (typBadania == value) return;
                typBadania = value;
                IsChanged = true;
                OnPropertyChanged("TypBadania");
            }
        }

        String typBadaniaTekst;
        /// <summary>
        /// Typ planu terapii. Bezpieczna konwersja do XML.
        /// </summary>
        [XmlAttribute("typBadania")]
        public String TypBadaniaTekst
        {
            get { return typBadaniaTekst; }
            set
            {
                // The ordinal comparison skips the work when the same text is assigned again, so
                // TypBadania is recomputed only on a real change.
                if (String.Equals(typBadaniaTekst, value, StringComparison.Ordinal))
                    return;
                typBadaniaTekst = value;
                IsChanged = true;
                OnTypBadaniaTekstChanged();
                OnPropertyChanged("TypBadaniaTekst");
            }
        }
        private void OnTypBadaniaTekstChanged()
        {
            TypBadaniaConverter convert = new TypBadaniaConverter();
            // Resolves the text code read from the XML attribute into TypBadania, whose setter
            // raises its own change notification.
            TypBadania = DocumentType.GetDocumentType(TypBadaniaTekst);
        }




        XmlStructDictionary dictionary;
        /// <summary>
        /// Akger danych do aplikacji (puste nazwy na wyniki)
        /// </summary>
        [XmlElement("Dictionary")]
        public XmlStructDictionary Dictionary
        {
            get { return dictionary; }
            set
            {
                if (Equals(dictionary, value)) return;
                dictionary = value;
                IsChanged = true;
                OnDictionaryChanged();
                OnPropertyChanged("Dictionary");
            }
        }
        /// <summary>
        /// Wywoływana jako slot wtedy, gdy dictionary jest przypisana
        /// </summary>
        public void OnDictionaryChanged()
        {
            // Gives the dictionary a back-reference to the plan that owns it. Goals copy
            // Dictionary from their plan when they are attached to it.
            Dictionary.PlanTerapii = this;
        }

        /// <summary>
        /// Id of the user settings row the preset came from, used as the key for session locks.
        /// </summary>
        Nullable<Int32> settingID;
        /// <summary>
        /// Identyfikator ustawienia użytkownika, z którego pochodzi plan terapii
        /// </summary>
        [XmlIgnore]
        public Nullable<Int32> SettingID
        {
            get { return settingID; }
            private set
            {
                // Unlike the other setters, this one leaves IsChanged alone.
                if (Nullable.Equals(settingID, value)) return;
                settingID = value;
                OnPropertyChanged("SettingID");
            }
        }




        /// <summary>
        /// Zapisuje Plan Terapii do konfiguracji użytkownika 
        /// </summary>
        public void SaveDataInformationToConfig()
        {
            // The wait cursor is shown for the whole serialization and settings write.
            using (new WaitCursor())
            {
                // The cast expects the current principal's identity to be a KomIdentity. If it has
                // no settings, nothing is saved.
                KomIdentity userIdentitiy = (KomIdentity)Thread.CurrentPrincipal.Identity;
                if (userIdentitiy.Settings == null)
                    return;
                // The key embeds TypBadania, so each document type keeps its own default plan.
                userIdentitiy.Settings.SetValue("PlanTerapii" + TypBadania + "DefaultSchema", PrepareDataSchamaString(this), false);
            }
        }

        /// <summary>
        /// Pobiera Plan Terapii z konfiguracji użytkownika
        /// </summary>
        public IUserSettingData GetDataInformationFromConfig()
        {
            using (new WaitCursor())
            {
                KomIdentity userIdentitiy = (KomIdentity)Thread.CurrentPrincipal.Identity;
                if (userIdentitiy.Settings == null)
                    return null;
                // Returns the whole settings entry rather than just its value, so callers also get
                // its Id, which SessionBlock and SessionUnblock use.
                return userIdentitiy.Settings.GetValueRow("PlanTerapii" + TypBadania + "DefaultSchema");
            }
        }




        #region Plan Terapii 2.0

        /// <summary>
        /// Zamienia obiekt Plan terapii w String który można zapisać w bazie danych
        /// </summary>
        /// <param name="planTerapii"></param>
        /// <returns></returns>
        public static string PrepareDataSchamaString(PlanTerapii planTerapii)
        {
            // Serializes the full plan to XML text and compresses it. CreatePlanTerapii(String)
            // and LoadDataFromBase undo this with Decompress followed by deserialization.
            return XmlSerialize.SerializeToString(planTerapii).Compress();
        }

        /// <summary>
        /// Zamienia obiekt planTerapii do schematu i do danych w bazie danych
        /// </summary>
        public static bool PrepareDataToSaveInBase(PlanTerapii planTerapii,
            badanieDataSet.karta_plan_terapii_schematDataTable tableSchema,
            badanieDataSet.karta_plan_terapiiDataTable tableResults,
            Int32 idKartyMain)
        {
            // Returns false without touching anything when either table is missing; every other
            // path returns true.
            if (tableSchema == null || tableResults == null)
                return false;
            if (planTerapii.PlanTerapiiSchemaRow == null)
            {
                // On the first save for this card, a new schema row is created with Version 2.
                // Merge later compares this Version to decide whether template data may overwrite
                // stored values.
                planTerapii.PlanTerapiiSchemaRow = tableSchema.Newkarta_plan_terapii_schematRow();
                planTerapii.PlanTerapiiSchemaRow.Id_kartyMain = idKartyMain;
                planTerapii.PlanTerapiiSchemaRow.Version = 2;
                tableSchema.Addkarta_plan_terapii_schematRow(planTerapii.PlanTerapiiSchemaRow);
            }

            // Counter that numbers every exercise form in tree order, used or not, starting at 0.
            // For example, two skills with 3 and 2 forms get 0, 1, 2 and 3, 4. LoadDataFromBase
            // matches result rows back by this number, so the walk order must stay the same in
            // both methods.
            Int32 idIncText = 0;

            foreach (PlanTerapiiCelOgolny celOgolny in planTerapii.CeleOgolne)
            {
                foreach (PlanTerapiiCelSzczegolowy caleSzczegolowy in celOgolny.CeleSzczegolowe)
                {
                    foreach (PlanTerapiiProba proba in caleSzczegolowy.Proba)
                    {
                        foreach (PlanTerapiiUmiejetnosc umiejetnosc in proba.Umiejetnosci)
                        {
                            foreach (PlanTerapiiFormaCwiczenia forma in umiejetnosc.FormyCwiczen)
                            {
                                forma.IdIncResult = idIncText;
                                idIncText++;
                                // Forms that are unused, or whose detailed goal is disabled
                                // through Age, lose any stored result row. Delete marks the row
                                // for removal in the DataTable.
                                if (!forma.IsUsed)
                                {
                                    // Jeżeli nie jest używany
                                    if (forma.DataResultRow != null)
                                        forma.DataResultRow.Delete();
                                }
                                else if (caleSzczegolowy.IsDisabled)
                                {
                                    // Jeżeli element jest wyłączony z użytku
                                    if (forma.DataResultRow != null)
                                        forma.DataResultRow.Delete();
                                }
                                else
                                {
                                    // A missing or already deleted row is first looked up among
                                    // live rows of this card with the same index, and only created
                                    // if none exists. This way an existing result row is reused
                                    // instead of duplicated.
                                    if (forma.DataResultRow == null || forma.DataResultRow.RowState == DataRowState.Deleted)
                                    {
                                        var retRow = from x in tableResults
                                                     where (x.RowState != DataRowState.Deleted)
                                                             && (x.Id_kartyMain == idKartyMain)
                                                             && (x.Id_incResult == forma.IdIncResult)
                                                     select x;
                                        if (retRow.FirstOrDefault() != null)
                                            forma.DataResultRow = retRow.FirstOrDefault();
                                        else
                                        {
                                            forma.DataResultRow = tableResults.Newkarta_plan_terapiiRow();
                                            forma.DataResultRow.Id_kartyMain = idKartyMain;
                                            forma.DataResultRow.Id_incResult = forma.IdIncResult;
                                            tableResults.Addkarta_plan_terapiiRow(forma.DataResultRow);
                                        }
                                    }
                                    else
                                        forma.DataResultRow.Id_incResult = forma.IdIncResult;
                                    // Wynik is stored as the text of its char value, and
                                    // LoadDataFromBase reads it back with Char.Parse, which
                                    // accepts exactly one character. A missing date is written as
                                    // DBNull.
                                    forma.DataResultRow.Wynik = forma.Wynik.ToString();
                                    if (!forma.Data.HasValue)
                                        forma.DataResultRow["Data"] = DBNull.Value;
                                    else
                                        forma.DataResultRow["Data"] = forma.Data;
                                }
                            }
                        }
                    }
                }
            }

            // The schema XML is written after the walk, once every form carries its new
            // IdIncResult.
            planTerapii.PlanTerapiiSchemaRow.Xml = PrepareDataSchamaString(planTerapii);
            return true;
        }

        /// <summary>
        /// Ładuje Plan Terapi z bazy danych
        /// </summary>
        public static PlanTerapii LoadDataFromBase(badanieDataSet.karta_plan_terapii_schematDataTable tableSchema,
            badanieDataSet.karta_plan_terapiiDataTable tableResults, int idKartaMain)
        {
            // Fills the schema table for this card from the database. With no row, the card has no
            // plan and null is returned.
            var scheme = new karta_plan_terapii_schematTableAdapter();
            scheme.FillByIdKartaMain(tableSchema, idKartaMain);
            if (tableSchema.Rows.Count == 0)
                return null;
            // Wczytuje dane na podstawie schematu
            PlanTerapii planRet;
            // Only the first schema row of the card is used.
            badanieDataSet.karta_plan_terapii_schematRow schemaRow = (badanieDataSet.karta_plan_terapii_schematRow)tableSchema.Rows[0];
            try
            {
                // An unreadable schema doesn't abort loading: the user is warned and an empty plan
                // takes its place. The result rows below then find no forms to attach to.
                using (Stream memoryStream = schemaRow.Xml.Decompress().ToMemoryStream())
                {
                    planRet = XmlSerialize.Deserialize<PlanTerapii>(memoryStream);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wystąpił błąd przy wczytaniu. Niektóre dane mogą zostać porzucone.");
                Console.WriteLine(ex);
                planRet = new PlanTerapii();
            }

            // The loaded row is reattached so that a later PrepareDataToSaveInBase updates it
            // instead of adding a second one.
            planRet.PlanTerapiiSchemaRow = schemaRow;

            var table = new karta_plan_terapiiTableAdapter();
            table.FillByIdKartaMain(tableResults, idKartaMain);

            // Załaduj dane do PT z bazy danych na podstawie wcześniej wczytanego schematu
            foreach (PlanTerapiiCelOgolny caleOgolnySchema in planRet.CeleOgolne)
            {
                foreach (PlanTerapiiCelSzczegolowy caleSzczegolowySchema in caleOgolnySchema.CeleSzczegolowe)
                {
                    // Records whether any form of this detailed goal has a stored result.
                    bool isOk = false;
                    foreach (PlanTerapiiProba probaSchema in caleSzczegolowySchema.Proba)
                    {
                        foreach (PlanTerapiiUmiejetnosc umiejetnoscSchema in probaSchema.Umiejetnosci)
                        {
                            foreach (PlanTerapiiFormaCwiczenia formaSchema in umiejetnoscSchema.FormyCwiczen)
                            {
                                // DataTable.Select with a string filter looks only at current
                                // rows, so deleted results are skipped. The first match gives the
                                // form its row, its result and its date.
                                DataRow[] row = tableResults.Select("Id_incResult = " + formaSchema.IdIncResult);
                                if (row.Count() != 0)
                                {
                                    formaSchema.DataResultRow = (badanieDataSet.karta_plan_terapiiRow)row[0];
                                    formaSchema.Wynik = Char.Parse(formaSchema.DataResultRow.Wynik);
                                    formaSchema.Data = (formaSchema.DataResultRow.IsDataNull() ? new Nullable<DateTime>() : formaSchema.DataResultRow.Data);
                                    isOk = true;
                                }
                            }
                        }
                    }
                    // Each detailed goal with at least one result adds its age group once. Every
                    // Add raises Age_CollectionChanged, which enables goals of listed ages and
                    // disables the rest.
                    if (isOk && (planRet.Age.IndexOf(caleSzczegolowySchema.IdAge) < 0))
                        planRet.Age.Add(caleSzczegolowySchema.IdAge);
                }
            }
            // Clears the flags raised by deserialization and by the Age updates, so a plan fresh
            // from the database counts as unchanged.
            planRet.AcceptChanged();
            return planRet;
        }

        /// <summary>
        /// Tworzy nowy plan terapii
        /// </summary>
        public static PlanTerapii CreatePlanTerapii(DocumentType typBadania, Int32 version = 2, bool onlyFromXml = false)
        {
            // The cast expects a KomIdentity. The ?. chain leaves data null when the identity has
            // no settings.
            KomIdentity userIdentitiy = (KomIdentity)Thread.CurrentPrincipal.Identity;
            PlanTerapii planTerapii = null;
            IUserSettingData data = userIdentitiy.Settings?.GetValueRow("PlanTerapii" + DocumentType.GetCode(typBadania) + "DefaultSchema");

            // A missing or empty stored preset (no settings, no row or no value) is skipped and the
            // plan comes only from the template; onlyFromXml forces the same.
            if (!string.IsNullOrEmpty(data?.Value as String) && (!onlyFromXml))
            {
                planTerapii = CreatePlanTerapii((String)data.Value);
                // Storing the settings row Id lets SessionBlock lock this preset without another
                // lookup.
                planTerapii.SettingID = data.Id;
            }

            // pobierz nazwy pliku
            XMLDictionary xmlDictionary = new XMLDictionary();
            // Builds a pack URI into the application's embedded resources; the file name depends
            // on the document type and version.
            String xmlPath = Path.Combine("pack://application:,,,/BridaZa;component/", "Resources/DefinicjeKart/", xmlDictionary.GetPlanTerapiiXmlFilename(typBadania, version));

            // With a preset, the preset stays the base and the template is merged into it. Without
            // one, the template plan is returned as it is.
            if (planTerapii != null)
                planTerapii.Merge(CreatePlanTerapiiFromFile(xmlPath));
            else
                planTerapii = CreatePlanTerapiiFromFile(xmlPath);

            return planTerapii;
        }

        /// <summary>
        /// Tworzy plan terapii na podstawie skompresowanego pliku
        /// </summary>
        public static PlanTerapii CreatePlanTerapii(String compressData)
        {
            // Expects the compressed string produced by PrepareDataSchamaString.
            using (var stream = compressData.Decompress().ToMemoryStream())
                return CreatePlanTerapii(stream);
        }

        /// <summary>
        /// Tworzy plan terapii na podstawie strumienia
        /// </summary>
        public static PlanTerapii CreatePlanTerapii(Stream stream)
        {
            PlanTerapii plan = XmlSerialize.Deserialize<PlanTerapii>(stream);
            // Deserialization runs the property setters, which set IsChanged. AcceptChanged resets
            // the flags so a newly created plan starts unchanged.
            plan.AcceptChanged();
            return plan;
        }

        /// <summary>
        /// Tworzy Plan terapii na podstawie pliku
        /// </summary>
        public static PlanTerapii CreatePlanTerapiiFromFile(String filename)
        {
            // The name must be an absolute URI of an application resource, like the one built in
            // CreatePlanTerapii.
            return CreatePlanTerapii(Application.GetResourceStream(new Uri(filename, UriKind.Absolute)).Stream);
        }

        /// <summary>
        /// Łączy dwa plany terapii - ten robi plan bazowy. 
        /// </summary>
        /// <param name="merPlan"></param>
        /// <returns></returns>
        public bool Merge(PlanTerapii merPlan)
        {
            // Incoming data may overwrite existing values only when both plans have schema rows
            // and the incoming row has the higher Version. For example, stored 1 against incoming
            // 2 gives true, and plans without rows never allow it.
            Boolean canUpdate = false;
            if ((PlanTerapiiSchemaRow != null) && (merPlan.PlanTerapiiSchemaRow != null))
                if (PlanTerapiiSchemaRow.Version < merPlan.PlanTerapiiSchemaRow.Version)
                    canUpdate = true;

            Boolean updated = false;

            // Walks the incoming goals from the end because unmatched ones are removed from that
            // list during the loop; going backwards keeps the lower indexes valid.
            for (int i = merPlan.CeleOgolne.Count - 1; i >= 0; i--)
            {
                PlanTerapiiCelOgolny merCele = merPlan.CeleOgolne[i];
                bool jest = false;
                for (int j = 0; j < CeleOgolne.Count; j++)
                {
                    PlanTerapiiCelOgolny celOgolny = CeleOgolne[j];
                    // Goals match only when Id, Title and SubTitle are all equal.
                    if ((celOgolny.Id == merCele.Id)
                        && (celOgolny.Title == merCele.Title)
                        && (celOgolny.SubTitle == merCele.SubTitle))
                    {
                        // The nested Merge runs for every matched goal, even once updated is true.
                        updated = celOgolny.Merge(merCele, canUpdate) || updated;
                        jest = true;
                        break;
                    }
                }
                if (!jest)
                {
                    // The goal must leave its old plan first. Removing it clears Parent through
                    // that plan's handler, and the Parent setter throws when a goal still attached
                    // elsewhere is given a new plan.
                    if (merCele.Parent != null)
                        merCele.Parent.CeleOgolne.Remove(merCele);
                    CeleOgolne.Add(merCele);
                }
            }

            // Only nested merges set the result; goals moved over whole don't count as an update.
            return updated;
        }

        /// <summary>
        /// Aktualizuje Plan Terapii o zmienioną historię zapisywanych prób
        /// </summary>
        public bool UpdateProba(PlanTerapiiProba proba, PlanTerapiiProba oldProba)
        {
            // Without both trials and the old trial's detailed and general goals, there is nothing
            // to locate, so false is returned.
            if (    (proba == null) 
                ||  (oldProba == null) 
                ||  (oldProba.Parent == null) 
                ||  (oldProba.Parent.Parent == null) )
                return false;

            // Finds the target by walking the old trial's ancestry: the general goal by Id, Title
            // and SubTitle, the detailed goal by category plus either Id or age, and the trial by
            // Id and Comment. Only the first matching general goal and the first matching detailed
            // goal are searched. If the trial isn't there, false is returned.
            foreach (PlanTerapiiCelOgolny celOgolny in CeleOgolne)
            {
                if (    (celOgolny.Id != oldProba.Parent.Parent.Id)
                    ||  (celOgolny.Title != oldProba.Parent.Parent.Title)
                    ||  (celOgolny.SubTitle != oldProba.Parent.Parent.SubTitle))
                    continue;

                foreach (PlanTerapiiCelSzczegolowy celSzczegolowy in celOgolny.CeleSzczegolowe)
                {
                    if (    ((celSzczegolowy.Id != oldProba.Parent.Id)
                            && (celSzczegolowy.IdAge != oldProba.Parent.IdAge))
                        ||  (celSzczegolowy.IdCat != oldProba.Parent.IdCat))
                        continue;

                    foreach (PlanTerapiiProba innaProba in celSzczegolowy.Proba)
                    {
                        if (    (innaProba.Id != oldProba.Id) 
                            ||  (innaProba.Comment != oldProba.Comment))
                            continue;

                        // The target's skills are replaced by those of proba. Iterating backwards
                        // while inserting at index 0 keeps their order, and each skill is removed
                        // from its current owner's list before it is inserted.
                        innaProba.Umiejetnosci.Clear();
                        for (int i = proba.Umiejetnosci.Count -1; i >= 0; i--)
                        {
                            PlanTerapiiUmiejetnosc umiejetnosc = proba.Umiejetnosci[i];
                            umiejetnosc.Parent.Umiejetnosci.Remove(umiejetnosc);
                            innaProba.Umiejetnosci.Insert(0, umiejetnosc);
                            innaProba.IsChanged = true;
                        }

                        this.IsChanged = true;
                        return true;                        
                    }

                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Ustawia informację, że Plan terapii został widziany
        /// </summary>
        internal void AcceptChanged()
        {
            // Flags are cleared from the leaves upward. A goal's IsChanged only ever pushes true
            // to its parent, so clearing the parent last leaves the whole tree false.
            foreach (PlanTerapiiCelOgolny celOgolny in CeleOgolne)
            {
                foreach (PlanTerapiiCelSzczegolowy celSzczegolny in celOgolny.CeleSzczegolowe)
                {
                    foreach (PlanTerapiiProba proba in celSzczegolny.Proba)
                    {
                        foreach (PlanTerapiiUmiejetnosc umiejetnosc in proba.Umiejetnosci)
                        {
                            foreach (PlanTerapiiFormaCwiczenia forma in umiejetnosc.FormyCwiczen)
                                forma.IsChanged = false;
                            umiejetnosc.IsChanged = false;
                        }
                        proba.IsChanged = false;
                    }
                    celSzczegolny.IsChanged = false;
                }
                celOgolny.IsChanged = false;
            }
            IsChanged = false;
        }

        /// <summary>
        /// Zdarzenie - zmiana wartości względu wieku tworzy odpowiednie zmiany w kolekcjach podrzędnych
        /// </summary>
        void Age_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Recomputes every detailed goal on any change, whether items were added, removed or
            // cleared. For example, with Age {"1"} a goal of age "2" is disabled, and its form
            // results are deleted on the next save.
            foreach (PlanTerapiiCelOgolny celOgolny in CeleOgolne)
            {
                foreach (PlanTerapiiCelSzczegolowy celSzczegolowy in celOgolny.CeleSzczegolowe)
                {
                    if ( Age.IndexOf(celSzczegolowy.IdAge) < 0)
                        celSzczegolowy.IsDisabled = true;
                    else
                        celSzczegolowy.IsDisabled = false;
                                        
                }
            }
        }
        #endregion



        #region Zachowania operacji w aplikacji dla dwóch okien wykańczających

        /// <summary>
        /// Backing list of general goals; XML serialization reads and writes it as repeated
        /// CelOgolny elements.
        /// </summary>
        private ObservableCollection<PlanTerapiiCelOgolny> celeOgolne;
        /// <summary>
        /// Przechowywuje zestaw celów pogólnych
        /// </summary>
        [XmlElement("CelOgolny")]
        public ObservableCollection<PlanTerapiiCelOgolny> CeleOgolne
        {
            get { return celeOgolne; }
            set
            {
                if (Equals(celeOgolne, value))
                    return;
                celeOgolne = value;
                IsChanged = true;
                OnPropertyChanged("CeleOgolne");
            }
        }

        /// <summary>
        /// Zdarzenie - przechowuje w obiektach pod-cele informację o ich rodztiu
        /// </summary>
        void CeleOgolne_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps each goal's Parent in step with membership: added goals point at this plan,
            // and removed ones lose the link.
            if (e.NewItems != null)
                foreach (var newItem in e.NewItems)
                    ((PlanTerapiiCelOgolny)newItem).Parent = this;
            if (e.OldItems != null)
                foreach (var oldItem in e.OldItems)
                    ((PlanTerapiiCelOgolny)oldItem).Parent = null;
            IsChanged = true;
        }

        /// <summary>
        /// Pole logiczne jest ustawiane na 'true', jeżeli nastąpiła przynajmniej jedna zmiana
        /// </summary>
        [XmlIgnore]
        public Boolean IsChanged { get; set; }

        public void OnIsChangedChanged()
        {
            Console.WriteLine("# PLAN TERAPII: WARTOŚC ZOSTALA ZMIENIONA");
        }
        #endregion





        #region Sesje -- Ustawia blokadę modyfikacji takich samych danych

        /// <summary>
        /// Ustawia blokadę planu teraii dla danej sesji
        /// </summary>
        /// <param name="session"></param>
        internal bool SessionBlock(BridaZa.ElementySystemu.KlasaPomocnicze.Session session)
        {
            // Without a known settings Id, the method looks it up from the user's stored preset.
            // If there is none, no lock is taken and editing is allowed.
            if (SettingID == null)
            {
                IUserSettingData userSettingData = GetDataInformationFromConfig();
                if (userSettingData != null)
                    SettingID = userSettingData.Id;
            }
            if (SettingID != null)
            {
                // Busy means another user holds the lock, and Open means another tab on this
                // computer does. Both refuse editing; any other status allows it.
                var status = session.CheckDocumentAndBlockIt((int)SettingID, SessionDocumentType.Settings);
                switch (status.Status)
                {
                    case SessionDataStatusEnum.Busy:
                        MessageBox.Show("Plan terapii jest aktualnie modyfikowany przez użytkownika " + status.UserName, "Plan terapii", MessageBoxButton.OK, MessageBoxImage.Information);
                        return false;
                    case SessionDataStatusEnum.Open:
                        MessageBox.Show("Plan terapii jest już edytowany na tym komputerze w innej zakładce.", "Plan terapii", MessageBoxButton.OK, MessageBoxImage.Information);
                        return false;
                    default:
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Odblokowuje plan terapii w danej sesji
        /// </summary>
        internal bool SessionUnblock(BridaZa.ElementySystemu.KlasaPomocnicze.Session session)
        {
            // Uses the same settings Id lookup as SessionBlock, so unlocking targets the entry
            // that was locked.
            if (SettingID == null)
            {
                IUserSettingData userSettingData = GetDataInformationFromConfig();
                if (userSettingData != null)
                    SettingID = userSettingData.Id;
            }

            if (SettingID != null)
            {
                // Reports success only when the session released at least one lock. With no
                // settings Id, nothing is unlocked and false is returned.
                return (session.UnBlockStudy((int)SettingID, SessionDocumentType.Settings) > 0);
            }
            return false;
        }
        #endregion
    }
}
