/*
 * Stores the fields of one form card as rows of the shared "karta_extension" table in the study's
 * dataset, one row per field, instead of as table columns. Each string property goes through
 * GetValue and SetValue, which take the calling property's name and use it with the card id from
 * DbKartaMainRow to find the row whose Field_1 matches, then read or write its Field_2.
 * LoadCardFromBase runs the base load first and then reads the card id from DbKartaMainRow to pull
 * the card's extension rows from the database into the dataset. CreateDBData fills in the
 * programme year once the base has created the card. BeforeShowEvent builds the display document
 * on first show and reuses it afterwards.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using DalbeBex.Content.Documents;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.DataGov.Documents.View;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.DataGov.Documents
{
    /// <summary>
    /// Form card whose extra fields live in key/value rows linked to the card id rather than in the
    /// base card's own data.
    /// </summary>
    class KartaDoc_MEN_I_54_2 : KartaBadania
    {
        /// <summary>
        /// Setting an equal value returns at once, so no row is created and no change is raised.
        /// Otherwise SetValue stores the value and raises the change itself, and the setter then
        /// also calls OnPropertyChanged.
        /// </summary>
        public string Name
        {
            set
            {
                if (String.Equals(this.Name, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }

        public string TermTime
        {
            set
            {
                if (String.Equals(this.TermTime, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }

        public string FormOfEducation
        {
            set
            {
                if (String.Equals(this.FormOfEducation, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }

        #region wywiad od rodzica
        /// <summary>
        /// Every property below follows the same pattern, and its own name is the Field_1 key under
        /// which its value is stored, so renaming a property leaves values saved under the old name
        /// unread.
        /// </summary>
        public string Part1_1
        {
            set
            {
                if (String.Equals(this.Part1_1, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        public string Part1_2
        {
            set
            {
                if (String.Equals(this.Part1_2, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        public string Part1_3
        {
            set
            {
                if (String.Equals(this.Part1_3, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        public string Part1_4
        {
            set
            {
                if (String.Equals(this.Part1_4, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        #endregion
        
        #region przebieg ciąży
        public string Part2_1
        {
            set
            {
                if (String.Equals(this.Part2_1, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        public string Part2_2
        {
            set
            {
                if (String.Equals(this.Part2_2, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        public string Part2_3
        {
            set
            {
                if (String.Equals(this.Part2_3, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }

        public string Part2_4
        {
            set
            {
                if (String.Equals(this.Part2_4, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        #endregion

        #region poród, okres okołoporodowy
        public string Part3_1
        {
            set
            {
                if (String.Equals(this.Part3_1, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        public string Part3_2
        {
            set
            {
                if (String.Equals(this.Part3_2, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        public string Part3_3
        {
            set
            {
                if (String.Equals(this.Part3_3, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }

        public string Part3_4
        {
            set
            {
                if (String.Equals(this.Part3_4, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        #endregion

        #region uwagi wstępne oraz informacje wstępne
        public string Part4_1
        {
            set
            {
                if (String.Equals(this.Part4_1, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        public string Part4_2
        {
            set
            {
                if (String.Equals(this.Part4_2, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        public string Part4_3
        {
            set
            {
                if (String.Equals(this.Part4_3, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }

        public string Part4_4
        {
            set
            {
                if (String.Equals(this.Part4_4, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        #endregion

        #region Inne/dodatkowe informacje dotyczące prawidłowości oceny przebiegu rozwoju dziecka
        public string Part5_1
        {
            set
            {
                if (String.Equals(this.Part5_1, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        public string Part5_2
        {
            set
            {
                if (String.Equals(this.Part5_2, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        public string Part5_3
        {
            set
            {
                if (String.Equals(this.Part5_3, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }
        #endregion

        /// <summary>
        /// Stored under the key "AdditionInfoAboutChild", exactly as spelled here.
        /// </summary>
        public string AdditionInfoAboutChild
        {
            set
            {
                if (String.Equals(this.AdditionInfoAboutChild, value)) return;
                SetValue(value);
                OnPropertyChanged();
            }
            get { return GetValue(); }
        }

        /// <summary>
        /// The base receives the fixed code "MEN-I/54/2" and 0, while only the display name can be
        /// overridden by the caller.
        /// </summary>
        public KartaDoc_MEN_I_54_2(BadanieViewModel badanie, string kartaName = "Druk MEN-I/54/2")
            : base(badanie, "MEN-I/54/2", kartaName, 0)
        {
        }        

        /// <summary>
        /// Returns false without touching any field when the base creation fails; on success it
        /// also sets TermTime and returns true.
        /// </summary>
        public override bool CreateDBData()
        {
            if (base.CreateDBData())
            {                
                //uzupełnij również datę rozpoczęcia i zakończenia roku programowego wg badania 
                if (Badanie.WiekMetryka.StudyDateMonth >= 9)
                {
                    // A study month from September on opens a new programme year. Month 9 of year Y
                    // gives "Y/Y+1", while month 8 of year Y gives "Y-1/Y".
                    this.TermTime = Badanie.WiekMetryka.StudyDateYear.ToString() + @"/" + (Badanie.WiekMetryka.StudyDateYear + 1).ToString();
                }
                else
                {
                    this.TermTime = (Badanie.WiekMetryka.StudyDateYear - 1).ToString() + @"/" + Badanie.WiekMetryka.StudyDateYear.ToString();
                }

                // TermTime is set through SetValue, which needs the card id in DbKartaMainRow, so
                // it is assigned only after the base creation has succeeded.
                return true;
            }
            return false;
        }

        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();
            
            // Rows are loaded into a separate table first, so the database connection is held only
            // for the fill and not for the merge.
            BridaZa.Documents.badanieDataSet.karta_extensionDataTable karta_extensionDataTable = new BridaZa.Documents.badanieDataSet.karta_extensionDataTable();
            // The using block disposes the database handle right after the fill, even if the fill
            // throws.
            using (IDatabaseUse databaseUse = Badanie.DatabaseProvider.DatabaseUseFactory.Use())
            {
                BridaZa.Documents.badanieDataSetTableAdapters.karta_extensionTableAdapter karta_extensionTableAdapter =
                    new BridaZa.Documents.badanieDataSetTableAdapters.karta_extensionTableAdapter()
                    {
                        Connection = databaseUse.Connection
                    };

                // Loads only the extension rows whose card id matches this card's "id" value.
                karta_extensionTableAdapter.FillByIdKarty(karta_extensionDataTable, (int)DbKartaMainRow["id"]);
            }
            // Merging puts the loaded rows into the shared table that GetValue and SetValue
            // search, so property reads see the stored values from here on.
            Badanie.datasetBadanie.Tables["karta_extension"].Merge(karta_extensionDataTable);
        }

        /// <summary>
        /// propertyName is filled in by the compiler with the name of the calling property, and a
        /// null name makes the call do nothing.
        /// </summary>
        internal void SetValue(string value, [CallerMemberName] string propertyName = null)
        {
            if (propertyName is null) return;

            // Scans every row of the shared table and takes the first one that matches both the
            // card id and the property name, so it returns null when no such row exists.
            DataRow dataRow = Badanie.datasetBadanie.Tables["karta_extension"].Select().Where(x => (int)x["Id_karty"] == (int)DbKartaMainRow["id"] && x["Field_1"].ToString() == propertyName).FirstOrDefault();
            //jeśli takiegołowno jeszcze nie ma...
            if (dataRow is null)
            {
                // A null, empty or whitespace value for a field that has no row yet creates
                // nothing, so blank fields add no rows.
                if (!String.IsNullOrWhiteSpace(value))
                {
                    dataRow = Badanie.datasetBadanie.Tables["karta_extension"].NewRow();
                    dataRow["Field_1"] = propertyName;
                    dataRow["Field_2"] = value;
                    dataRow["Id_karty"] = (int)DbKartaMainRow["id"];
                    Badanie.datasetBadanie.Tables["karta_extension"].Rows.Add(dataRow);

                    RaisePropertyChanged(propertyName); // To musi byc bo jak wczytuje pierwszy raz to info o pacjencie jest puste
                }
            }
            //... a jak dataRow jednak istnieje
            else
            {
                // An existing row is kept and overwritten with whatever value is given, including
                // an empty one.
                dataRow["Field_2"] = value;
                RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Reads with the same card-id and name lookup as SetValue.
        /// </summary>
        internal string GetValue([CallerMemberName] string propertyName = null)
        {
            DataRow dataRow = Badanie.datasetBadanie.Tables["karta_extension"].Select().Where(x => (int)x["Id_karty"] == (int)DbKartaMainRow["id"] && x["Field_1"].ToString() == propertyName).FirstOrDefault();
            if (dataRow is null)
            {
                // A field that was never stored reads as null, not as an empty string.
                return null;
            }
            else
            {
                // The "as string" cast yields null when Field_2 holds DBNull or any value that is
                // not a string.
                return dataRow["Field_2"] as string;
            }
        }

        /// <summary>
        /// The document is built only on the first show; later calls reuse the one already stored
        /// in Dokument.
        /// </summary>
        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (Dokument is null)
            {
                PrepareDocument();
            }

            base.BadanieContent = Dokument;
            return base.BadanieContent;
        }

        /// <summary>
        /// Each call replaces Dokument with a new document bound to this card. CreatePages is
        /// called last, once the sections from view_MEN_I_54_2 have been added.
        /// </summary>
        public override void PrepareDocument()
        {
            Dokument = new KDokumentWithAutoDataContext(this);
            view_MEN_I_54_2 view = new view_MEN_I_54_2();
            Dokument.AddSekcje(view.GetKSekcje(), this);
            Dokument.CreatePages();
        }
    }
}
