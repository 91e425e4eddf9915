/*
 * Represents the MEiN-I/82 card on top of KartaBadania. Its free-text fields are not stored in
 * their own columns but as name/value rows in the karta_extension table of the shared badanie
 * dataset. Every string property reads and writes through GetValue and SetValue, which find the
 * row from the card's id and the calling property's name. LoadCardFromBase pulls those rows from
 * the database into the dataset, and CreateDBData seeds the school-year field of a new card.
 * PrepareDocument builds a paged document from view_MEN_I_82, whose sections bind back to this
 * object's properties.
 */
using BridaZa.Documents;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.DataGov.Documents.View;
using BridaZa.Stuff.Database;
using BridaZa.Stuff.Providers;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Linq;
using System.Windows;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace BridaZa.DataGov.Documents
{
    internal class KartaDoc_MEN_I_82 : KartaBadania
    {
        #region section - property

        /// <summary>
        /// All properties in this region follow one pattern. The setter returns early when the new
        /// value equals the stored one under ordinal comparison; otherwise it stores the value and
        /// raises PropertyChanged. The property name is the storage key, so renaming a property
        /// cuts it off from rows saved under the old name. Because the comparison is against
        /// GetValue, assigning null to a field with no row does nothing. Assigning an empty string
        /// does pass the check, but it adds no row and still raises the event.
        /// </summary>
        public string Name
        {
            set
            {
                if (string.Equals(Name, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
            }
            get => GetValue();
        }
        public string TermTime
        {
            set
            {
                if (string.Equals(TermTime, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(TermTime)));
            }
            get => GetValue();
        }
        public string FormOfEducation
        {
            set
            {
                if (string.Equals(FormOfEducation, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(FormOfEducation)));
            }
            get => GetValue();
        }
        public string Part1_1
        {
            set
            {
                if (string.Equals(Part1_1, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part1_1)));
            }
            get => GetValue();
        }
        public string Part1_2
        {
            set
            {
                if (string.Equals(Part1_2, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part1_2)));
            }
            get => GetValue();
        }
        public string Part1_3
        {
            set
            {
                if (string.Equals(Part1_3, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part1_3)));
            }
            get => GetValue();
        }
        public string Part1_4
        {
            set
            {
                if (string.Equals(Part1_4, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part1_4)));
            }
            get => GetValue();
        }
        public string Part2_1
        {
            set
            {
                if (string.Equals(Part2_1, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part2_1)));
            }
            get => GetValue();
        }
        public string Part2_2
        {
            set
            {
                if (string.Equals(Part2_2, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part2_2)));
            }
            get => GetValue();
        }
        public string Part2_3
        {
            set
            {
                if (string.Equals(Part2_3, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part2_3)));
            }
            get => GetValue();
        }
        public string Part2_4
        {
            set
            {
                if (string.Equals(Part2_4, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part2_4)));
            }
            get => GetValue();
        }
        public string Part3_1
        {
            set
            {
                if (string.Equals(Part3_1, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part3_1)));
            }
            get => GetValue();
        }
        public string Part3_2
        {
            set
            {
                if (string.Equals(Part3_2, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part3_2)));
            }
            get => GetValue();
        }
        public string Part3_3
        {
            set
            {
                if (string.Equals(Part3_3, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part3_3)));
            }
            get => GetValue();
        }
        public string Part3_4
        {
            set
            {
                if (string.Equals(Part3_4, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part3_4)));
            }
            get => GetValue();
        }
        public string Part4_1
        {
            set
            {
                if (string.Equals(Part4_1, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part4_1)));
            }
            get => GetValue();
        }
        public string Part4_2
        {
            set
            {
                if (string.Equals(Part4_2, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part4_2)));
            }
            get => GetValue();
        }
        public string Part4_3
        {
            set
            {
                if (string.Equals(Part4_3, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part4_3)));
            }
            get => GetValue();
        }
        public string Part4_4
        {
            set
            {
                if (string.Equals(Part4_4, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part4_4)));
            }
            get => GetValue();
        }
        public string Part5_1
        {
            set
            {
                if (string.Equals(Part5_1, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part5_1)));
            }
            get => GetValue();
        }
        public string Part5_2
        {
            set
            {
                if (string.Equals(Part5_2, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part5_2)));
            }
            get => GetValue();
        }
        public string Part5_3
        {
            set
            {
                if (string.Equals(Part5_3, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part5_3)));
            }
            get => GetValue();
        }
        public string Part5_4
        {
            set
            {
                if (string.Equals(Part5_4, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part5_4)));
            }
            get => GetValue();
        }
        public string Part6_1
        {
            set
            {
                if (string.Equals(Part6_1, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part6_1)));
            }
            get => GetValue();
        }
        public string Part6_2
        {
            set
            {
                if (string.Equals(Part6_2, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part6_2)));
            }
            get => GetValue();
        }
        public string Part6_3
        {
            set
            {
                if (string.Equals(Part6_3, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Part6_3)));
            }
            get => GetValue();
        }
        public string AdditionInfoAboutChild
        {
            set
            {
                if (string.Equals(AdditionInfoAboutChild, value, StringComparison.Ordinal))
                    return;
                SetValue(value);
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(AdditionInfoAboutChild)));
            }
            get => GetValue();
        }
        #endregion

        /// <summary>
        /// Always passes the fixed code "MEiN-I/82" to the base; callers can change only the
        /// display name.
        /// </summary>
        public KartaDoc_MEN_I_82(BadanieViewModel badanie, string kartaName = "Druk MEiN-I/82")
            : base(badanie, "MEiN-I/82", kartaName, 0)
        {

        }

        #region create data

        /// <summary>
        /// The school year is set only when the base reports that it created the card, because
        /// SetValue needs the id from DbKartaMainRow. A study date in month 9 or later of year Y
        /// gives "Y/Y+1", and an earlier month gives "Y-1/Y". For example, month 9 of Y and month 8
        /// of Y+1 both give "Y/Y+1".
        /// </summary>
        public override bool CreateDBData()
        {
            bool isCreate = base.CreateDBData();
            if (isCreate)
            {
                if (this.Badanie.WiekMetryka.StudyDateMonth >= 9)
                    TermTime = $"{this.Badanie.WiekMetryka.StudyDateYear}/{this.Badanie.WiekMetryka.StudyDateYear + 1}";
                else
                    TermTime = $"{this.Badanie.WiekMetryka.StudyDateYear - 1}/{this.Badanie.WiekMetryka.StudyDateYear}";
            }
            return isCreate;
        }
        /// <summary>
        /// The base load has to run first, because DbKartaMainRow supplies the id whose extension
        /// rows are fetched here.
        /// </summary>
        public override void LoadCardFromBase()
        {
            base.LoadCardFromBase();

            var table = new badanieDataSet.karta_extensionDataTable();
            // Rows go into a separate typed table first. The connection is needed only for this
            // fill and is released when the using block ends.
            using (IDatabaseUse ut = this.Badanie.DatabaseProvider.DatabaseUseFactory.Use())
            {
                karta_extensionTableAdapter adapter = new karta_extensionTableAdapter()
                {
                    Connection = ut.Connection
                };
                // The unboxing cast requires the main row's id column to hold an int.
                adapter.FillByIdKarty(table, (int)DbKartaMainRow["id"]);
            }
            // Merging into the dataset's karta_extension table is what lets GetValue and SetValue
            // see the loaded values.
            Badanie.datasetBadanie.Tables["karta_extension"].Merge(table); //added new row to datatable
        }
        #endregion

        #region own getter and setter

        /// <summary>
        /// Finds the row by this card's id plus the caller's member name, which CallerMemberName
        /// supplies. With no existing row, a null or empty value adds nothing, so clearing a field
        /// that was never set leaves the table unchanged; a non-empty value adds a row. An existing
        /// row is overwritten even with an empty value and stays in the table. This method calls
        /// RaisePropertyChanged itself, in addition to the OnPropertyChanged call made by each
        /// property setter.
        /// </summary>
        internal void SetValue(string value, [CallerMemberName] string? propertyName = null)
        {
            if (propertyName == null) return;
            
            var table = (badanieDataSet.karta_extensionDataTable)Badanie.datasetBadanie.Tables["karta_extension"];
            // Every get and set does a linear search over all rows of the table.
            var elem = table.FirstOrDefault(x => x.Id_karty == (int)DbKartaMainRow["id"] && x.Field_1 == propertyName);
            if (elem == null)
            {
                if (string.IsNullOrEmpty(value))
                    return;
                else
                {
                    // The new row gets the property name, the value and the card id before it is
                    // added, so it matches the same lookup later.
                    elem = table.Newkarta_extensionRow();
                    elem.Field_1 = propertyName;
                    elem.Field_2 = value;
                    elem.Id_karty = (int)DbKartaMainRow["id"];

                    table.Addkarta_extensionRow(elem);
                    RaisePropertyChanged(propertyName);
                    return;
                }
            }
            elem.Field_2 = value;

            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Returns null when the card has no row for the property, and an empty string when the row
        /// exists but its value is null. A caller can therefore tell a field that was never stored
        /// from one whose row holds no value.
        /// </summary>
        internal string GetValue([CallerMemberName] string? propertyName = null)
        {
            var elem = Badanie.datasetBadanie.Tables["karta_extension"];
            var row = ((badanieDataSet.karta_extensionDataTable)elem)
                .FirstOrDefault(x => x.Id_karty == (int)DbKartaMainRow["id"] && x.Field_1 == propertyName);

            if (row == null)
                return null;

            return !row.IsField_2Null() ? row.Field_2 : string.Empty;
        }
        #endregion


        #region IBadanieContent
        /// <summary>
        /// Builds the document only on the first call and returns the same instance afterwards,
        /// also storing it as BadanieContent.
        /// </summary>
        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (Dokument == null) PrepareDocument();
            BadanieContent = Dokument;
            return BadanieContent;
        }


        /// <summary>
        /// The view's GetKSekcje is a lazy iterator, so each section's DataContext is set to this
        /// card while AddSekcje enumerates it; that is how the XAML bindings reach the properties
        /// above. Pages are created last, after every section has been added.
        /// </summary>
        public override void PrepareDocument()
        {
            Dokument = new KDokumentWithAutoDataContext(this);

            view_MEN_I_82 userControl = new view_MEN_I_82();
            Dokument.AddSekcje(userControl.GetKSekcje(this));

            Dokument.CreatePages();
        }

        #endregion IBadanieContent
    }
}
