/*
 * Keeps the MEN-I/74 card's own fields as name/value rows in the shared "karta_extension" table of
 * the badanie dataset, keyed by the card's id and the property name. LoadCardFromBase runs the
 * base load, then fetches this card's rows from the database and merges them into that table,
 * where every string property reads and writes through GetValue and SetValue. CreateDBData fills
 * TermTime from the study date once the base card data exists. Any property access reads the "id"
 * column of DbKartaMainRow, so that row must be in place first. The on-screen document is built
 * lazily from view_MEN_I_74 the first time the card is shown.
 */
using DalbeBex.Content.Documents;
using DalbeBex.Content.DockWindows;
using BridaZa.Documents.badanieDataSetTableAdapters;
using BridaZa.Documents.General;
using BridaZa.DataGov.Documents.View;
using BridaZa.Documents;
using BridaZa.Stuff.Services.Documents;
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using static BridaZa.Documents.badanieDataSet;
using Prism.Mvvm;

namespace BridaZa.DataGov.Documents
{
    /// <summary>
    /// Card for the MEN-I/74 form whose extra fields live in karta_extension rows rather than in
    /// columns of the main card row.
    /// </summary>
    internal class KartaDoc_MEN_I_74 : KartaBadania
    {
        /// <summary>
        /// The form code "MEN-I/74" is fixed here; only the display name can be changed by the
        /// caller.
        /// </summary>
        public KartaDoc_MEN_I_74(BadanieViewModel badanie, string kartaName = "Druk MEN-I/74") : base(badanie, "MEN-I/74", kartaName)
        {
        }

        /// <summary>
        /// Fills TermTime only when the base step reports success, and returns the same result as
        /// the base.
        /// </summary>
        public override bool CreateDBData()
        {
            if (base.CreateDBData())
            {
                // Months from 9 on start a new pair. For example, month 9 of 2023 gives
                // "2023/2024", while months 1 to 8 of 2023 give "2022/2023".
                if (Badanie.WiekMetryka.StudyDateMonth >= 9)
                    TermTime = Badanie.WiekMetryka.StudyDateYear + "/" + (Badanie.WiekMetryka.StudyDateYear + 1);
                else
                    TermTime = (Badanie.WiekMetryka.StudyDateYear - 1) + "/" + Badanie.WiekMetryka.StudyDateYear;
                return true;
            }
            return false;
        }

        public override void LoadCardFromBase()
        {
            // The base load runs before the extension rows are fetched, and the fetch below keys
            // on the "id" of DbKartaMainRow.
            base.LoadCardFromBase();

            // Rows are filled into a separate table while the connection is open, and only merged
            // into the shared dataset afterwards.
            badanieDataSet.karta_extensionDataTable _karta_ext_data = new();
            // The using block releases the database handle right after the fill, before the merge
            // touches the dataset.
            using (var d = this.Badanie.DatabaseProvider.DatabaseUseFactory.Use())
            {
                karta_extensionTableAdapter _karta_ext_ada = new karta_extensionTableAdapter()
                {
                    Connection = d.Connection
                };
                // Only rows whose card id matches this card are loaded; the returned row count is
                // not needed.
                _ = _karta_ext_ada.FillByIdKarty(_karta_ext_data, (int)this.DbKartaMainRow["id"]);
            }
            // Merging puts the fetched rows into the same table that GetValue and SetValue search,
            // so the properties see them from now on.
            Badanie.datasetBadanie.Tables["karta_extension"].Merge(_karta_ext_data);
        }

        /// <summary>
        /// Updates this card's row for the calling property, or adds one if none exists;
        /// CallerMemberName makes propertyName the name of the property setter that called it.
        /// </summary>
        internal void SetValue(string value, [CallerMemberName] string? propertyName = null)
        {
            // A null name would match no key, so nothing is written.
            if (propertyName == null)
                return;

            var _table = (karta_extensionDataTable)Badanie.datasetBadanie.Tables["karta_extension"];
            // Rows are matched on card id and Field_1; if several rows match, only the first is
            // read or changed.
            var _row = _table.Where(x => x.Id_karty == (int)this.DbKartaMainRow["id"] && x.Field_1 == propertyName).FirstOrDefault();

            // With no row and a null or empty value nothing is added and no change is raised, so
            // clearing a field that was never set leaves the table untouched.
            if (_row == null)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // The new row stores the property name in Field_1, the value in Field_2, and
                    // this card's id in Id_karty.
                    _row = _table.Newkarta_extensionRow();
                    _row.Field_1 = propertyName;
                    _row.Field_2 = value;
                    _row.Id_karty = (int)this.DbKartaMainRow["id"];
                    _table.Addkarta_extensionRow(_row);
                    // Notification is raised only after the row is in the table, so a listener
                    // that reads the property back gets the new value.
                    RaisePropertyChanged(propertyName);
                    return;
                }
            }
            else
            {
                // An existing row is overwritten with any value, empty strings included.
                _row.Field_2 = value;
                RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Returns null when no row exists, Field_2 when it holds a value, and an empty string when
        /// the row exists but Field_2 is null; for example, a field that has no row reads null, and
        /// the same field after its row got a null Field_2 reads "".
        /// </summary>
        internal string GetValue([CallerMemberName] string? propertyName = null)
        {
            var _row = ((karta_extensionDataTable)Badanie.datasetBadanie.Tables["karta_extension"]).Where(x => x.Id_karty == (int)this.DbKartaMainRow["id"] && x.Field_1 == propertyName).FirstOrDefault();
            if (_row == null)
            {
                return null;
            }
            else if (!_row.IsField_2Null())
            {
                return _row.Field_2;
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Every property uses its own name as the Field_1 key, so renaming a property means rows
        /// saved under the old name are no longer found.
        /// </summary>
        public string Name
        {
            set
            {
                // The current value is read through GetValue for an ordinal comparison; for a
                // field with no row, setting null returns here, while setting "" gets past this
                // check (null differs from "") but SetValue then adds no row.
                if (string.Equals(Name, value, StringComparison.Ordinal))
                    return;

                // SetValue raises RaisePropertyChanged itself, and then the base OnPropertyChanged
                // is called for the same name.
                SetValue(value);
                base.OnPropertyChanged(nameof(Name));
            }
            get
            {
                return GetValue();
            }
        }

        /// <summary>
        /// Academic-year text such as "2023/2024", normally set by CreateDBData; the user can still
        /// change it.
        /// </summary>
        public string TermTime
        {
            set
            {
                if (string.Equals(TermTime, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(TermTime));
            }
            get
            {
                return GetValue();
            }
        }

        /// <summary>
        /// Same stored-by-name pattern as Name; the value is kept as free text with no check on its
        /// content.
        /// </summary>
        public string FormOfEducation
        {
            set
            {
                if (string.Equals(FormOfEducation, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(FormOfEducation));
            }
            get
            {
                return GetValue();
            }
        }
        /// <summary>
        /// The PartN_M properties all follow the same pattern, each saved as its own
        /// karta_extension row whose key is the property name.
        /// </summary>
        public string Part1_1
        {
            set
            {
                if (string.Equals(Part1_1, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part1_1));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part1_2
        {
            set
            {
                if (string.Equals(Part1_2, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part1_2));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part1_3
        {
            set
            {
                if (string.Equals(Part1_3, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part1_3));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part1_4
        {
            set
            {
                if (string.Equals(Part1_4, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part1_4));
            }
            get
            {
                return GetValue();
            }
        }
        /// <summary>
        /// Part2 fields are stored under keys like "Part2_1" and are independent of the Part1 rows
        /// with the same suffix.
        /// </summary>
        public string Part2_1
        {
            set
            {
                if (string.Equals(Part2_1, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part2_1));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part2_2
        {
            set
            {
                if (string.Equals(Part2_2, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part2_2));
            }
            get
            {
                return GetValue();
            }
        }

        public string Part2_3
        {
            set
            {
                if (string.Equals(Part2_3, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part2_3));
            }
            get
            {
                return GetValue();
            }
        }

        public string Part2_4
        {
            set
            {
                if (string.Equals(Part2_4, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part2_4));
            }
            get
            {
                return GetValue();
            }
        }

        /// <summary>
        /// As with the other parts, reading a field that has never been set gives null, not an
        /// empty string.
        /// </summary>
        public string Part3_1
        {
            set
            {
                if (string.Equals(Part3_1, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part3_1));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part3_2
        {
            set
            {
                if (string.Equals(Part3_2, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part3_2));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part3_3
        {
            set
            {
                if (string.Equals(Part3_3, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part3_3));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part3_4
        {
            set
            {
                if (string.Equals(Part3_4, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part3_4));
            }
            get
            {
                return GetValue();
            }
        }

        /// <summary>
        /// Setting an unset Part4 field to null or empty leaves the table unchanged, because
        /// SetValue adds no row for such values.
        /// </summary>
        public string Part4_1
        {
            set
            {
                if (string.Equals(Part4_1, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part4_1));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part4_2
        {
            set
            {
                if (string.Equals(Part4_2, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part4_2));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part4_3
        {
            set
            {
                if (string.Equals(Part4_3, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part4_3));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part4_4
        {
            set
            {
                if (string.Equals(Part4_4, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part4_4));
            }
            get
            {
                return GetValue();
            }
        }

        /// <summary>
        /// Each write compares the value with the stored one first, so assigning the same text
        /// again changes nothing and raises no notification.
        /// </summary>
        public string Part5_1
        {
            set
            {
                if (string.Equals(Part5_1, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part5_1));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part5_2
        {
            set
            {
                if (string.Equals(Part5_2, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part5_2));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part5_3
        {
            set
            {
                if (string.Equals(Part5_3, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part5_3));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part5_4
        {
            set
            {
                if (string.Equals(Part5_4, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part5_4));
            }
            get
            {
                return GetValue();
            }
        }

        /// <summary>
        /// Part6 has three fields, not four like the parts before it.
        /// </summary>
        public string Part6_1
        {
            set
            {
                if (string.Equals(Part6_1, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part6_1));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part6_2
        {
            set
            {
                if (string.Equals(Part6_2, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part6_2));
            }
            get
            {
                return GetValue();
            }
        }
        public string Part6_3
        {
            set
            {
                if (string.Equals(Part6_3, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(Part6_3));
            }
            get
            {
                return GetValue();
            }
        }
        /// <summary>
        /// Stored under the key "AdditionInfoAboutChild", in the same way as the Part fields.
        /// </summary>
        public string AdditionInfoAboutChild
        {
            set
            {
                if (string.Equals(AdditionInfoAboutChild, value, StringComparison.Ordinal))
                    return;

                SetValue(value);
                base.OnPropertyChanged(nameof(AdditionInfoAboutChild));
            }
            get
            {
                return GetValue();
            }
        }

        #region DockWindow
        /// <summary>
        /// The document is built only on the first call; later calls reuse the same Dokument, so
        /// sections are not added twice.
        /// </summary>
        public override IBadanieContentModelView BeforeShowEvent()
        {
            if (Dokument == null)
                PrepareDocument();
            // BadanieContent and the returned value are the same object as Dokument.
            BadanieContent = Dokument;
            return BadanieContent;
        }

        /// <summary>
        /// Makes a document bound to this card, adds the sections that view_MEN_I_74 produces for
        /// it, then lays out the pages.
        /// </summary>
        public override void PrepareDocument()
        {
            // Passing this card to the document ties the sections' bindings to the properties
            // above, which read and write karta_extension rows.
            Dokument = new KDokumentWithAutoDataContext(this);
            var _view = new view_MEN_I_74();
            Dokument.AddSekcje(_view.GetKSekcje(this));

            // Pages are created only after all sections are added, so every section is included in
            // the layout.
            Dokument.CreatePages();
            return;
        }
        #endregion
    }
}
