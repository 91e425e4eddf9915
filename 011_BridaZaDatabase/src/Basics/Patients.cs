/*
 * Builds an in-memory, typed view of one patient's record. The constructor creates the three
 * tables and then links the patient id and the contact ids to the reference columns of the
 * extension table. Each table type hands its column list and a row factory to a shared base table,
 * and each row type reads and writes its cells by column name. Because the links are foreign keys,
 * an extension row can only be added once the patient and contacts it points at are in the set,
 * unless those references are null.
 */
using BridaZa.Documents;
using System;
using System.Data;

namespace BridaZa.Database
{
    /// <summary>
    /// Typed data set of one patient's record: the patient row (pacjenci), its extension
    /// (patients_extension) and the contacts the extension points at. New rows number their ids
    /// from -1 downwards; the relations carry the id the database gives a new row on to the rows
    /// that refer to it, so the tables can be saved one after another.
    /// </summary>
    public partial class Patients : DataSet
    {
        public Patients()
        {
            DataSetName = "Patients";
            // All three tables have to be in Tables before Relate runs, because Relate and the
            // typed accessors look them up by name.
            Tables.Add(new pacjenciDataTable());
            Tables.Add(new contactsDataTable());
            Tables.Add(new patients_extensionDataTable());
            // Links pacjenci.id to ref_patient. The id column must already exist and share the int
            // type of ref_patient, or adding the relation throws.
            Relate(pacjenci.Columns["id"], "ref_patient");
            // Each contact reference gets its own relation to contacts.id, so there are six of
            // them. A column listed twice would repeat a relation name and make Relations.Add
            // throw.
            foreach (string column in new[] { "ref_establishment", "ref_contact_mother", "ref_contact_father", "ref_contact_tutor", "ref_other_address", "ref_pernament_address" })
                Relate(contacts.Columns["id"], column);
        }

        private void Relate(DataColumn parent, string childColumn)
        {
            // The name joins the parent table and the child column, for example
            // pacjenci_ref_patient or contacts_ref_contact_mother.
            var relation = new DataRelation($"{parent.Table.TableName}_{childColumn}", parent, patients_extension.Columns[childColumn]);
            Relations.Add(relation);
            // The rules are set only after Add, because the DataSet creates the foreign key
            // constraint when the relation is added. Before that, ChildKeyConstraint is null.
            relation.ChildKeyConstraint.UpdateRule = Rule.Cascade;
            // Deleting a patient or contact row sets the matching reference in the extension row
            // to DBNull and keeps the extension row.
            relation.ChildKeyConstraint.DeleteRule = Rule.SetNull;
        }

        public pacjenciDataTable pacjenci => (pacjenciDataTable)Tables["pacjenci"];
        public contactsDataTable contacts => (contactsDataTable)Tables["contacts"];
        public patients_extensionDataTable patients_extension => (patients_extensionDataTable)Tables["patients_extension"];

        public class pacjenciDataTable : badanieDataSet.BadanieTable<pacjenciRow>
        {
            /// <summary>
            /// The id column is not in this list, yet the constructor's relations look it up on
            /// pacjenci and contacts.
            /// </summary>
            public pacjenciDataTable() : base("pacjenci", b => new pacjenciRow(b),
                ("imie", typeof(string)), ("nazwisko", typeof(string)), ("Sex", typeof(byte)), ("pesel", typeof(string)),
                ("data_urodzenia", typeof(DateTime)), ("hidden", typeof(bool)), ("przyczynaUsuniecia", typeof(string)),
                ("last_study_nr", typeof(long)), ("bird_place", typeof(string)), ("created_date", typeof(DateTime)),
                ("number_file", typeof(string)), ("number_folder", typeof(string)), ("status", typeof(int)),
                ("updated_date", typeof(DateTime)), ("nationality", typeof(string)), ("ref_age_group_id", typeof(int)))
            { }

            public pacjenciRow NewpacjenciRow() => NewTypedRow();
            public void AddpacjenciRow(pacjenciRow row) => AddRow(row);
        }

        public class pacjenciRow : badanieDataSet.BadanieRow
        {
            internal pacjenciRow(DataRowBuilder builder) : base(builder) { }

            public string imie { get => GetString("imie"); set => this["imie"] = value; }
            public string nazwisko { get => GetString("nazwisko"); set => this["nazwisko"] = value; }
            public string pesel { get => GetString("pesel"); set => this["pesel"] = value; }
            public DateTime data_urodzenia { get => Get<DateTime>("data_urodzenia"); set => this["data_urodzenia"] = value; }
            public DateTime created_date { get => Get<DateTime>("created_date"); set => this["created_date"] = value; }
            public DateTime updated_date { get => Get<DateTime>("updated_date"); set => this["updated_date"] = value; }

            /// <summary>
            /// A DateTime cannot hold null, so callers use this to find a missing birth date.
            /// </summary>
            public bool Isdata_urodzeniaNull() => IsNull("data_urodzenia");
        }

        public class contactsDataTable : badanieDataSet.BadanieTable<contactsRow>
        {
            public contactsDataTable() : base("contacts", b => new contactsRow(b),
                ("name_one", typeof(string)), ("name_two", typeof(string)), ("country", typeof(string)), ("province", typeof(string)),
                ("county", typeof(string)), ("parish", typeof(string)), ("post_code", typeof(string)), ("city", typeof(string)),
                ("adress", typeof(string)), ("homenumber", typeof(string)), ("phone", typeof(string)), ("email", typeof(string)),
                ("pesel", typeof(string)))
            { }

            public contactsRow NewcontactsRow() => NewTypedRow();
            public void AddcontactsRow(contactsRow row) => AddRow(row);
        }

        public class contactsRow : badanieDataSet.BadanieRow
        {
            internal contactsRow(DataRowBuilder builder) : base(builder) { }
        }

        public class patients_extensionDataTable : badanieDataSet.BadanieTable<patients_extensionRow>
        {
            /// <summary>
            /// The seven ref_ columns are int, matching the id columns they are related to.
            /// </summary>
            public patients_extensionDataTable() : base("patients_extension", b => new patients_extensionRow(b),
                ("care_type", typeof(long)), ("care_apart_home", typeof(long)), ("care_taking", typeof(long)),
                ("care_comment", typeof(string)), ("tutor_comment", typeof(string)), ("address_attention", typeof(string)),
                ("assigned_to_address", typeof(long)), ("has_pernament_address", typeof(bool)), ("ref_patient", typeof(int)),
                ("ref_establishment", typeof(int)), ("ref_contact_mother", typeof(int)), ("ref_contact_father", typeof(int)),
                ("ref_contact_tutor", typeof(int)), ("ref_other_address", typeof(int)), ("ref_pernament_address", typeof(int)))
            { }

            public patients_extensionRow Newpatients_extensionRow() => NewTypedRow();
            public void Addpatients_extensionRow(patients_extensionRow row) => AddRow(row);
        }

        public class patients_extensionRow : badanieDataSet.BadanieRow
        {
            internal patients_extensionRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// While constraints are enforced, this must name a pacjenci id that is already in the
            /// set. That id is negative for an unsaved patient and is rewritten here by the cascade
            /// rule when the id changes.
            /// </summary>
            public int ref_patient { get => Get<int>("ref_patient"); set => this["ref_patient"] = value; }
        }
    }
}
