/*
 * Defines the typed data set of one study and the base types shared by all its tables and rows.
 * The constructor adds the fixed tables, relates the card tables to karta_main, and then adds the
 * therapy and interview tables; the study tables of badanieDataSet.Studies.cs are added on demand.
 * BadanieTable gives every table a negative auto-numbered id key and a typed row factory.
 * BadanieRow gives typed getters: Get throws on DBNull and GetString turns DBNull into an empty
 * string. The typed properties look tables up by name, so they rely on each table constructor
 * setting the matching TableName.
 */
using System;
using System.Data;

namespace BridaZa.Documents
{
    /// <summary>
    /// Typed data set of one study: the study row, its cards (karta_main), the dates and team of
    /// each card, and the tables of the card types. Only the tables and columns that the study
    /// classes read by name are declared; a fill from the database adds any further column.
    /// </summary>
    public partial class badanieDataSet : DataSet
    {
        /// <summary>
        /// The tables must be added before the relations that use them. Each Relations.Add reaches
        /// karta_main and the child table through the typed properties, which cast Tables[name] and
        /// would find no table that was not yet added.
        /// </summary>
        public badanieDataSet()
        {
            DataSetName = "badanieDataSet";
            Tables.Add(new badaniaDataTable());
            Tables.Add(new karta_mainDataTable());
            Tables.Add(new daty_badanDataTable());
            Tables.Add(new zespol_osobDataTable());
            Tables.Add(new karta_extensionDataTable());
            Tables.Add(new karta_koze_owDataTable());
            Tables.Add(new karta_koze_osDataTable());
            Tables.Add(new karta_koze_pDataTable());
            Tables.Add(new karta_korp_pDataTable());
            Tables.Add(new pacjenciDataTable());
            Tables.Add(new karta_orzeczenia_opinieDataTable());
            Tables.Add(new karta_kosf_aDataTable());
            Tables.Add(new karta_acDataTable());
            Tables.Add(new karta_korp_pre_a_gDataTable());
            Tables.Add(new karta_korp_pdDataTable());
            Tables.Add(new karta_korp_oDataTable());
            // The comments and the rows of the KORP cards follow their karta_main row: a new card's id given by the database
            // passes to them, and a removed card takes them along.
            Relations.Add("karta_main_karta_extension", karta_main.Columns["id"], karta_extension.Columns["Id_karty"]);
            // Each relation names the child's key column as it is spelled in that table: Id_karty
            // for karta_extension and karta_ac, id_kartyMain for the KOZE-OW and KOZE-OS tables,
            // id_karty for the rest.
            Relations.Add("karta_main_karta_ac", karta_main.Columns["id"], karta_ac.Columns["Id_karty"]);
            Relations.Add("karta_main_karta_korp_pre_a_g", karta_main.Columns["id"], karta_korp_pre_a_g.Columns["id_karty"]);
            Relations.Add("karta_main_karta_korp_pd", karta_main.Columns["id"], karta_korp_pd.Columns["id_karty"]);
            Relations.Add("karta_main_karta_korp_o", karta_main.Columns["id"], karta_korp_o.Columns["id_karty"]);
            // So do the rows of the summary cards (KOJR-P, KOZE-P) and of the KOZE cards.
            Relations.Add("karta_main_karta_korp_p", karta_main.Columns["id"], karta_korp_p.Columns["id_karty"]);
            Relations.Add("karta_main_karta_koze_p", karta_main.Columns["id"], karta_koze_p.Columns["id_karty"]);
            Relations.Add("karta_main_karta_koze_ow", karta_main.Columns["id"], karta_koze_ow.Columns["id_kartyMain"]);
            Relations.Add("karta_main_karta_koze_os", karta_main.Columns["id"], karta_koze_os.Columns["id_kartyMain"]);
            // These three tables are added after the relations and get none of their own. A new
            // card's id therefore does not pass to their rows through this data set.
            Tables.Add(new karta_korp_wDataTable());
            Tables.Add(new karta_plan_terapii_schematDataTable());
            Tables.Add(new karta_plan_terapiiDataTable());
        }

        /// <summary>
        /// Each property casts the table found by name. A name with no table yields null, and a
        /// table of another type under that name throws InvalidCastException.
        /// </summary>
        public badaniaDataTable badania => (badaniaDataTable)Tables["badania"];
        public karta_mainDataTable karta_main => (karta_mainDataTable)Tables["karta_main"];
        public daty_badanDataTable daty_badan => (daty_badanDataTable)Tables["daty_badan"];
        public zespol_osobDataTable zespol_osob => (zespol_osobDataTable)Tables["zespol_osob"];
        public karta_extensionDataTable karta_extension => (karta_extensionDataTable)Tables["karta_extension"];
        public karta_koze_owDataTable karta_koze_ow => (karta_koze_owDataTable)Tables["karta_koze_ow"];
        public karta_koze_osDataTable karta_koze_os => (karta_koze_osDataTable)Tables["karta_koze_os"];
        public karta_koze_pDataTable karta_koze_p => (karta_koze_pDataTable)Tables["karta_koze_p"];
        public karta_korp_pDataTable karta_korp_p => (karta_korp_pDataTable)Tables["karta_korp_p"];
        public pacjenciDataTable pacjenci => (pacjenciDataTable)Tables["pacjenci"];
        public karta_orzeczenia_opinieDataTable karta_orzeczenia_opinie => (karta_orzeczenia_opinieDataTable)Tables["karta_orzeczenia_opinie"];
        public karta_kosf_aDataTable karta_kosf_a => (karta_kosf_aDataTable)Tables["karta_kosf_a"];
        public karta_acDataTable karta_ac => (karta_acDataTable)Tables["karta_ac"];
        public karta_korp_pre_a_gDataTable karta_korp_pre_a_g => (karta_korp_pre_a_gDataTable)Tables["karta_korp_pre_a_g"];
        public karta_korp_pdDataTable karta_korp_pd => (karta_korp_pdDataTable)Tables["karta_korp_pd"];
        public karta_korp_oDataTable karta_korp_o => (karta_korp_oDataTable)Tables["karta_korp_o"];
        public karta_korp_wDataTable karta_korp_w => (karta_korp_wDataTable)Tables["karta_korp_w"];
        public karta_plan_terapii_schematDataTable karta_plan_terapii_schemat => (karta_plan_terapii_schematDataTable)Tables["karta_plan_terapii_schemat"];
        public karta_plan_terapiiDataTable karta_plan_terapii => (karta_plan_terapiiDataTable)Tables["karta_plan_terapii"];

        /// <summary>
        /// A table of this data set: an "id" key that new rows number from -1 downwards until the
        /// database gives them theirs, and the named columns.
        /// </summary>
        public abstract class BadanieTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
        {
            /// <summary>
            /// The concrete table's row factory. NewRowFromBuilder calls it, so DataTable creates
            /// rows of the typed class instead of plain DataRow.
            /// </summary>
            private readonly Func<DataRowBuilder, TRow> _createRow;

            /// <summary>
            /// Columns are added in order, id first and then the given list, so column 0 of every
            /// table here is id.
            /// </summary>
            protected BadanieTable(string name, Func<DataRowBuilder, TRow> createRow, params (string Name, Type Type)[] columns)
            {
                TableName = name;
                _createRow = createRow;
                var id = Columns.Add("id", typeof(int));
                // Seed and step -1 number new rows -1, -2, -3 …, while rows read by a fill keep
                // the id the database gave them.
                id.AutoIncrement = true;
                id.AutoIncrementSeed = -1;
                id.AutoIncrementStep = -1;
                // The primary key lets Rows.Find work by id for FindByid and rejects a second row
                // with an id already in the table.
                PrimaryKey = new[] { id };
                foreach (var column in columns)
                    Columns.Add(column.Name, column.Type);
            }

            public int Count => Rows.Count;
            /// <summary>
            /// Indexes by position in Rows, not by id; for a lookup by key use FindByid, which
            /// returns null when no row has that id.
            /// </summary>
            public TRow this[int index] => (TRow)Rows[index];
            /// <summary>
            /// NewRow goes through NewRowFromBuilder, so the cast to TRow holds. The row stays
            /// detached until AddRow puts it into the table.
            /// </summary>
            public TRow NewTypedRow() => (TRow)NewRow();
            public void AddRow(TRow row) => Rows.Add(row);
            public TRow FindByid(int id) => (TRow)Rows.Find(id);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => _createRow(builder);
            /// <summary>
            /// Reports the row class the factory creates, so DataTable and the typed base agree on
            /// the row type.
            /// </summary>
            protected override Type GetRowType() => typeof(TRow);
        }

        /// <summary>
        /// A row of this data set with typed access to its columns.
        /// </summary>
        public abstract class BadanieRow : DataRow
        {
            protected BadanieRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Read without a DBNull check: the primary key keeps id set on every row in the table,
            /// and new rows get it from the auto-increment.
            /// </summary>
            public int id { get => (int)this["id"]; set => this["id"] = value; }

            /// <summary>
            /// Throws StrongTypingException on DBNull instead of returning a default, so callers
            /// check the matching Is…Null method first. Otherwise it unboxes directly, so the
            /// stored value must be exactly of type T; for example, an int column read as long
            /// would throw InvalidCastException.
            /// </summary>
            protected T Get<T>(string column)
            {
                var value = this[column];
                if (value is DBNull)
                    throw new StrongTypingException($"Kolumna '{column}' w tabeli '{Table.TableName}' ma wartość DBNull.");
                return (T)value;
            }

            /// <summary>
            /// Unlike Get, this turns DBNull into string.Empty, so a missing text and an empty one
            /// read the same.
            /// </summary>
            protected string GetString(string column) => this[column] is DBNull ? string.Empty : (string)this[column];
        }

        public class badaniaDataTable : BadanieTable<badaniaRow>
        {
            public badaniaDataTable() : base("badania", b => new badaniaRow(b),
                ("id_pacjenta", typeof(int)), ("typ_badania", typeof(string)), ("status", typeof(string)),
                ("data_badania", typeof(DateTime)), ("przyczynaZakonczenia", typeof(string)), ("ordinal_study_number", typeof(string)),
                ("id_BadanieParent", typeof(int)), ("badanie_wersja", typeof(int)), ("date_create", typeof(DateTime)),
                ("parameters", typeof(string)), ("imie", typeof(string)), ("nazwisko", typeof(string)),
                ("pesel", typeof(string)), ("data_urodzenia", typeof(DateTime)), ("Sex", typeof(byte)),
                ("deleted", typeof(bool)), ("is_protected", typeof(bool)), ("hidden", typeof(bool)), ("przyczynaUsuniecia", typeof(string)),
                ("id_userProtected", typeof(int)), ("wiek_skoryg_brakujace_dni", typeof(int)))
            {
                // The lists show the studies with hidden = 0.
                Columns["hidden"].DefaultValue = false;
            }
        }

        public class badaniaRow : BadanieRow
        {
            internal badaniaRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// The value-typed properties go through Get and throw on DBNull, while the text ones
            /// use GetString and read empty. Several of the value-typed columns have Is…Null
            /// methods below to guard them.
            /// </summary>
            public int id_pacjenta { get => Get<int>("id_pacjenta"); set => this["id_pacjenta"] = value; }
            public string typ_badania { get => GetString("typ_badania"); set => this["typ_badania"] = value; }
            public string status { get => GetString("status"); set => this["status"] = value; }
            public DateTime data_badania { get => Get<DateTime>("data_badania"); set => this["data_badania"] = value; }
            public string przyczynaZakonczenia { get => GetString("przyczynaZakonczenia"); set => this["przyczynaZakonczenia"] = value; }
            public string ordinal_study_number { get => GetString("ordinal_study_number"); set => this["ordinal_study_number"] = value; }
            public int id_BadanieParent { get => Get<int>("id_BadanieParent"); set => this["id_BadanieParent"] = value; }
            public int badanie_wersja { get => Get<int>("badanie_wersja"); set => this["badanie_wersja"] = value; }
            public DateTime date_create { get => Get<DateTime>("date_create"); set => this["date_create"] = value; }
            public string parameters { get => GetString("parameters"); set => this["parameters"] = value; }
            public string imie { get => GetString("imie"); set => this["imie"] = value; }
            public string nazwisko { get => GetString("nazwisko"); set => this["nazwisko"] = value; }
            public string pesel { get => GetString("pesel"); set => this["pesel"] = value; }
            public DateTime data_urodzenia { get => Get<DateTime>("data_urodzenia"); set => this["data_urodzenia"] = value; }

            public bool Isid_pacjentaNull() => IsNull("id_pacjenta");
            public bool Isdata_badaniaNull() => IsNull("data_badania");
            public bool Isid_BadanieParentNull() => IsNull("id_BadanieParent");
            public bool Isbadanie_wersjaNull() => IsNull("badanie_wersja");
            public bool Isdata_urodzeniaNull() => IsNull("data_urodzenia");
            /// <summary>
            /// After this call data_urodzenia throws until a date is set again;
            /// Isdata_urodzeniaNull then reports true.
            /// </summary>
            public void Setdata_urodzeniaNull() => this["data_urodzenia"] = DBNull.Value;
        }

        public class karta_mainDataTable : BadanieTable<karta_mainRow>
        {
            public karta_mainDataTable() : base("karta_main", b => new karta_mainRow(b),
                ("id_badania", typeof(int)), ("typ_karty", typeof(string)), ("osoba_badajaca", typeof(string)),
                ("certyfikat_badajacego", typeof(string)), ("id_osoby_badajacej", typeof(int)), ("date_create", typeof(DateTime)),
                ("CardVersion", typeof(int)), ("numer", typeof(int)))
            { }
        }

        public class karta_mainRow : BadanieRow
        {
            internal karta_mainRow(DataRowBuilder builder) : base(builder) { }

            public int id_badania { get => Get<int>("id_badania"); set => this["id_badania"] = value; }
            public string typ_karty { get => GetString("typ_karty"); set => this["typ_karty"] = value; }
            /// <summary>
            /// Unlike typ_karty, the examiner's name and certificate use Get and so throw when
            /// empty; Isosoba_badajacaNull and Iscertyfikat_badajacegoNull guard them.
            /// </summary>
            public string osoba_badajaca { get => Get<string>("osoba_badajaca"); set => this["osoba_badajaca"] = value; }
            public string certyfikat_badajacego { get => Get<string>("certyfikat_badajacego"); set => this["certyfikat_badajacego"] = value; }
            public int id_osoby_badajacej { get => Get<int>("id_osoby_badajacej"); set => this["id_osoby_badajacej"] = value; }
            public DateTime date_create { get => Get<DateTime>("date_create"); set => this["date_create"] = value; }
            /// <summary>
            /// Version of the card's definition; a card stored with none reads the first.
            /// </summary>
            public int CardVersion { get => this["CardVersion"] is DBNull ? 0 : (int)this["CardVersion"]; set => this["CardVersion"] = value; }

            public bool Isosoba_badajacaNull() => IsNull("osoba_badajaca");
            public bool Iscertyfikat_badajacegoNull() => IsNull("certyfikat_badajacego");
            public void Setcertyfikat_badajacegoNull() => this["certyfikat_badajacego"] = DBNull.Value;
            public bool Isdate_createNull() => IsNull("date_create");
        }

        public class daty_badanDataTable : BadanieTable<daty_badanRow>
        {
            /// <summary>
            /// Dates refer to their card by id_kartyMain, and this data set declares no relation
            /// for them, so a new card's id does not cascade to these rows.
            /// </summary>
            public daty_badanDataTable() : base("daty_badan", b => new daty_badanRow(b),
                ("id_kartyMain", typeof(int)), ("data", typeof(DateTime)))
            { }
        }

        public class daty_badanRow : BadanieRow
        {
            internal daty_badanRow(DataRowBuilder builder) : base(builder) { }

            public int id_kartyMain { get => Get<int>("id_kartyMain"); set => this["id_kartyMain"] = value; }
            public DateTime data { get => Get<DateTime>("data"); set => this["data"] = value; }
        }

        public class zespol_osobDataTable : BadanieTable<zespol_osobRow>
        {
            public zespol_osobDataTable() : base("zespol_osob", b => new zespol_osobRow(b),
                ("id_badania", typeof(int)), ("id_uzytkownika", typeof(int)), ("imie_nazwisko", typeof(string)),
                ("id_karty", typeof(int)), ("funkcja", typeof(string)))
            { }
        }

        public class zespol_osobRow : BadanieRow
        {
            internal zespol_osobRow(DataRowBuilder builder) : base(builder) { }

            public int id_badania { get => Get<int>("id_badania"); set => this["id_badania"] = value; }
            public int id_uzytkownika { get => Get<int>("id_uzytkownika"); set => this["id_uzytkownika"] = value; }
            public string imie_nazwisko { get => GetString("imie_nazwisko"); set => this["imie_nazwisko"] = value; }
            public int id_karty { get => Get<int>("id_karty"); set => this["id_karty"] = value; }
            public string funkcja { get => GetString("funkcja"); set => this["funkcja"] = value; }
        }

        public class karta_extensionDataTable : BadanieTable<karta_extensionRow>
        {
            public karta_extensionDataTable() : base("karta_extension", b => new karta_extensionRow(b),
                ("Id_karty", typeof(int)), ("Field_1", typeof(string)), ("Field_2", typeof(string)))
            { }

            /// <summary>
            /// Named wrappers over NewTypedRow and AddRow. Once the row is added, its Id_karty must
            /// be DBNull or an id present in karta_main, because the karta_main_karta_extension
            /// relation's constraint checks it.
            /// </summary>
            public karta_extensionRow Newkarta_extensionRow() => NewTypedRow();
            public void Addkarta_extensionRow(karta_extensionRow row) => AddRow(row);
        }

        public class karta_extensionRow : BadanieRow
        {
            internal karta_extensionRow(DataRowBuilder builder) : base(builder) { }

            public int Id_karty { get => Get<int>("Id_karty"); set => this["Id_karty"] = value; }
            public string Field_1 { get => GetString("Field_1"); set => this["Field_1"] = value; }
            /// <summary>
            /// Unlike Field_1, Field_2 uses Get and throws when DBNull, so readers call
            /// IsField_2Null first.
            /// </summary>
            public string Field_2 { get => Get<string>("Field_2"); set => this["Field_2"] = value; }
            public bool IsField_2Null() => IsNull("Field_2");

            /// <summary>
            /// Scans DefaultView row by row, so one call costs time in proportion to the table's
            /// size. It returns null when the row is not in the view, for example when it is
            /// deleted or excluded by the view's filter.
            /// </summary>
            public DataRowView GetDataRowView()
            {
                foreach (DataRowView view in Table.DefaultView)
                    if (view.Row == this)
                        return view;
                return null;
            }
        }

        public class karta_koze_owDataTable : BadanieTable<karta_koze_owRow>
        {
            /// <summary>
            /// id_kartyMain is the child end of karta_main_karta_koze_ow. The area columns are
            /// added after the base constructor has run, so they follow comments in column order.
            /// </summary>
            public karta_koze_owDataTable() : base("karta_koze_ow", b => new karta_koze_owRow(b),
                ("id_kartyMain", typeof(int)), ("age", typeof(int)), ("comments", typeof(string)))
            {
                // One answer column per area of KOZE-OW (A to J, IH), named as in OcenaWstepna.xml.
                foreach (var area in new[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "IH" })
                    Columns.Add(area, typeof(string));
                // A new card's row has an age level (none yet), which the card compares as a number before it sets it.
                Columns["age"].DefaultValue = 0;
            }
        }

        public class karta_koze_owRow : BadanieRow
        {
            internal karta_koze_owRow(DataRowBuilder builder) : base(builder) { }

            public int id_kartyMain { get => Get<int>("id_kartyMain"); set => this["id_kartyMain"] = value; }
            public int age { get => Get<int>("age"); set => this["age"] = value; }
        }

        public class karta_koze_osDataTable : BadanieTable<karta_koze_osRow>
        {
            public karta_koze_osDataTable() : base("karta_koze_os", b => new karta_koze_osRow(b),
                ("id_kartyMain", typeof(int)), ("age", typeof(int)), ("sfera", typeof(string)),
                ("other", typeof(string)), ("comments", typeof(string)))
            {
                // One answer column per item of KOZE-OS and its remark ({id}_comments), the ids of
                // OcenaSzczegolowa.xml.
                for (int id = 1; id <= 11; id++)
                {
                    // Items 1 to 11 each add a pair in this order: 1, 1_comments, 2, 2_comments …,
                    // which gives 22 columns after the five declared ones. id + "_comments"
                    // concatenates because one operand is a string, so id 3 gives 3_comments.
                    Columns.Add(id.ToString(), typeof(string));
                    Columns.Add(id + "_comments", typeof(string));
                }
            }
        }

        public class karta_koze_osRow : BadanieRow
        {
            internal karta_koze_osRow(DataRowBuilder builder) : base(builder) { }

            public int id_kartyMain { get => Get<int>("id_kartyMain"); set => this["id_kartyMain"] = value; }
            public int age { get => Get<int>("age"); set => this["age"] = value; }
            public string sfera { get => GetString("sfera"); set => this["sfera"] = value; }
        }

        public class karta_koze_pDataTable : BadanieTable<karta_koze_pRow>
        {
            public karta_koze_pDataTable() : base("karta_koze_p", b => new karta_koze_pRow(b),
                ("id_karty", typeof(int)), ("wnioski", typeof(string)), ("postepowanie", typeof(string)))
            { }
        }

        public class karta_koze_pRow : BadanieRow
        {
            internal karta_koze_pRow(DataRowBuilder builder) : base(builder) { }

            public int id_karty { get => Get<int>("id_karty"); set => this["id_karty"] = value; }
        }

        /// <summary>
        /// The summary card (P) of a study: its descriptive fields.
        /// </summary>
        public class karta_korp_pDataTable : BadanieTable<karta_korp_pRow>
        {
            /// <summary>
            /// The seven text fields are the same as those of karta_korp_pd; both tables are the
            /// child ends of their karta_main relations through id_karty.
            /// </summary>
            public karta_korp_pDataTable() : base("karta_korp_p", b => new karta_korp_pRow(b),
                ("id_karty", typeof(int)), ("swr", typeof(string)), ("spr", typeof(string)), ("sorlf", typeof(string)),
                ("sorsf", typeof(string)), ("nr", typeof(string)), ("wn1", typeof(string)), ("wn2", typeof(string)))
            { }
        }

        public class karta_korp_pRow : BadanieRow
        {
            internal karta_korp_pRow(DataRowBuilder builder) : base(builder) { }

            public int id_karty { get => Get<int>("id_karty"); set => this["id_karty"] = value; }
        }
    
        /// <summary>
        /// The patient of a study as the opening checks read it.
        /// </summary>
        public class pacjenciDataTable : BadanieTable<pacjenciRow>
        {
            /// <summary>
            /// No relation links this table to badania, which carries its own imie, nazwisko, pesel
            /// and data_urodzenia columns.
            /// </summary>
            public pacjenciDataTable() : base("pacjenci", b => new pacjenciRow(b),
                ("imie", typeof(string)), ("nazwisko", typeof(string)), ("pesel", typeof(string)),
                ("data_urodzenia", typeof(DateTime)), ("hidden", typeof(bool)))
            { }
        }

        public class pacjenciRow : BadanieRow
        {
            internal pacjenciRow(DataRowBuilder builder) : base(builder) { }

            public string imie { get => GetString("imie"); set => this["imie"] = value; }
            public string nazwisko { get => GetString("nazwisko"); set => this["nazwisko"] = value; }
            public string pesel { get => GetString("pesel"); set => this["pesel"] = value; }
            /// <summary>
            /// Reads DBNull as false instead of throwing, unlike the Get-based properties; the
            /// result is true only when true is stored.
            /// </summary>
            public bool hidden { get => !(this["hidden"] is DBNull) && (bool)this["hidden"]; set => this["hidden"] = value; }
        }

        /// <summary>
        /// The card of a ruling or opinion (OrzeczenieOpinia): its fields, keyed by the card.
        /// </summary>
        public class karta_orzeczenia_opinieDataTable : BadanieTable<karta_orzeczenia_opinieRow>
        {
            public karta_orzeczenia_opinieDataTable() : base("karta_orzeczenia_opinie", b => new karta_orzeczenia_opinieRow(b),
                ("id_karty", typeof(int)))
            { }
        }

        public class karta_orzeczenia_opinieRow : BadanieRow
        {
            internal karta_orzeczenia_opinieRow(DataRowBuilder builder) : base(builder) { }

            public int id_karty { get => Get<int>("id_karty"); set => this["id_karty"] = value; }
        }

        /// <summary>
        /// The KOSF-A card: its answers and remarks, keyed by the card.
        /// </summary>
        public class karta_kosf_aDataTable : BadanieTable<karta_kosf_aRow>
        {
            public karta_kosf_aDataTable() : base("karta_kosf_a", b => new karta_kosf_aRow(b),
                ("id_karty", typeof(int)))
            { }
        }

        public class karta_kosf_aRow : BadanieRow
        {
            internal karta_kosf_aRow(DataRowBuilder builder) : base(builder) { }

            public int id_karty { get => Get<int>("id_karty"); set => this["id_karty"] = value; }
        }

        /// <summary>
        /// The interview card (KARTA-W): its answers, keyed by the card; isCopied when they were
        /// taken from the patient's previous interview.
        /// </summary>
        public class karta_korp_wDataTable : BadanieTable<karta_korp_wRow>
        {
            public karta_korp_wDataTable() : base("karta_korp_w", b => new karta_korp_wRow(b),
                ("id_karty", typeof(int)), ("date_create", typeof(DateTime)), ("date_edit", typeof(DateTime)), ("isCopied", typeof(bool)))
            {
                // A new row starts with isCopied false rather than DBNull.
                Columns["isCopied"].DefaultValue = false;
            }
        }

        public class karta_korp_wRow : BadanieRow
        {
            internal karta_korp_wRow(DataRowBuilder builder) : base(builder) { }

            public int id_karty { get => Get<int>("id_karty"); set => this["id_karty"] = value; }
        }

        /// <summary>
        /// The schema of a therapy programme or plan: its whole tree, serialized and compressed in
        /// Xml, keyed by the document (Id_kartyMain).
        /// </summary>
        public class karta_plan_terapii_schematDataTable : BadanieTable<karta_plan_terapii_schematRow>
        {
            public karta_plan_terapii_schematDataTable() : base("karta_plan_terapii_schemat", b => new karta_plan_terapii_schematRow(b),
                ("Id_kartyMain", typeof(int)), ("Version", typeof(int)), ("Xml", typeof(string)))
            { }

            public karta_plan_terapii_schematRow Newkarta_plan_terapii_schematRow() => NewTypedRow();
            public void Addkarta_plan_terapii_schematRow(karta_plan_terapii_schematRow row) => AddRow(row);
        }

        public class karta_plan_terapii_schematRow : BadanieRow
        {
            internal karta_plan_terapii_schematRow(DataRowBuilder builder) : base(builder) { }

            public int Id_kartyMain { get => Get<int>("Id_kartyMain"); set => this["Id_kartyMain"] = value; }
            public int Version { get => Get<int>("Version"); set => this["Version"] = value; }
            /// <summary>
            /// Version and Xml use Get and throw when DBNull; Xml returns the stored string without
            /// decompressing it.
            /// </summary>
            public string Xml { get => Get<string>("Xml"); set => this["Xml"] = value; }
        }

        /// <summary>
        /// The results of a therapy programme or plan: one row per exercise form in use, by its
        /// number in the schema (Id_incResult).
        /// </summary>
        public class karta_plan_terapiiDataTable : BadanieTable<karta_plan_terapiiRow>
        {
            public karta_plan_terapiiDataTable() : base("karta_plan_terapii", b => new karta_plan_terapiiRow(b),
                ("Id_kartyMain", typeof(int)), ("Id_incResult", typeof(int)), ("Wynik", typeof(string)), ("Data", typeof(DateTime)))
            { }

            public karta_plan_terapiiRow Newkarta_plan_terapiiRow() => NewTypedRow();
            public void Addkarta_plan_terapiiRow(karta_plan_terapiiRow row) => AddRow(row);
        }

        public class karta_plan_terapiiRow : BadanieRow
        {
            internal karta_plan_terapiiRow(DataRowBuilder builder) : base(builder) { }

            public int Id_kartyMain { get => Get<int>("Id_kartyMain"); set => this["Id_kartyMain"] = value; }
            public int Id_incResult { get => Get<int>("Id_incResult"); set => this["Id_incResult"] = value; }
            public string Wynik { get => GetString("Wynik"); set => this["Wynik"] = value; }
            /// <summary>
            /// Throws StrongTypingException when no date is stored, so readers call IsDataNull
            /// first; Wynik reads empty instead.
            /// </summary>
            public DateTime Data { get => Get<DateTime>("Data"); set => this["Data"] = value; }

            public bool IsDataNull() => IsNull("Data");
        }

        /// <summary>
        /// A card A or C of an A/C study: one row per sphere with the age level tested, the results of
        /// its attempts (A{n}_result, A{n}_notes) and the sphere's comments ({sphere}_comments).
        /// </summary>
        public class karta_acDataTable : BadanieTable<karta_acRow>
        {
            /// <summary>
            /// Columns runs its loop from 0 to Attempts inclusive, so this value gives 13 attempt
            /// pairs, A0 to A12.
            /// </summary>
            public const int Attempts = 12;

            /// <summary>
            /// Columns() here resolves to the static method below, because a base constructor
            /// argument cannot reach instance members; the list is built before the table exists.
            /// </summary>
            public karta_acDataTable() : base("karta_ac", b => new karta_acRow(b), Columns())
            { }

            public karta_acRow Newkarta_acRow() => NewTypedRow();
            public void Addkarta_acRow(karta_acRow row) => AddRow(row);

            private static (string Name, Type Type)[] Columns()
            {
                var columns = new System.Collections.Generic.List<(string Name, Type Type)> { ("Id_karty", typeof(int)), ("Sphere", typeof(string)), ("Age", typeof(string)) };
                // 0 through 12 inclusive gives 13 pairs, A0_result/A0_notes to
                // A12_result/A12_notes, which is 26 columns.
                for (int i = 0; i <= Attempts; i++)
                {
                    columns.Add(($"A{i}_result", typeof(string)));
                    columns.Add(($"A{i}_notes", typeof(string)));
                }
                // Eight comment columns follow: A to G, then M. With Id_karty, Sphere and Age that
                // makes 3 + 26 + 8 = 37 declared columns besides id.
                foreach (char sphere in "ABCDEFGM")
                    columns.Add(($"{sphere}_comments", typeof(string)));
                return columns.ToArray();
            }
        }

        public class karta_acRow : BadanieRow
        {
            internal karta_acRow(DataRowBuilder builder) : base(builder) { }

            public int Id_karty { get => Get<int>("Id_karty"); set => this["Id_karty"] = value; }
            public string Sphere { get => GetString("Sphere"); set => this["Sphere"] = value; }
            public string Age { get => GetString("Age"); set => this["Age"] = value; }

            /// <summary>
            /// Works like karta_extensionRow.GetDataRowView: a linear scan of DefaultView that
            /// returns null when the row is not in the view.
            /// </summary>
            public DataRowView GetDataRowView()
            {
                foreach (DataRowView view in Table.DefaultView)
                    if (view.Row == this)
                        return view;
                return null;
            }
        }

        /// <summary>
        /// The rows of attempts by age level (P1, P2, … in the order of the study's ages) of a PRE
        /// sphere or of a group extended on card D, with the comments.
        /// </summary>
        public class karta_korp_pre_a_gDataTable : BadanieTable<karta_korp_pre_a_gRow>
        {
            public karta_korp_pre_a_gDataTable() : base("karta_korp_pre_a_g", b => new karta_korp_pre_a_gRow(b), Columns())
            { }

            private static (string Name, Type Type)[] Columns()
            {
                var columns = new System.Collections.Generic.List<(string Name, Type Type)> { ("id_karty", typeof(int)), ("sfera", typeof(string)),
                    ("id_group", typeof(int)), ("AgeForD", typeof(string)), ("P_comments", typeof(string)) };
                // P1 to P13 follow the five fixed columns, giving 18 declared columns besides id.
                for (int i = 1; i <= 13; i++)
                    columns.Add(($"P{i}", typeof(string)));
                return columns.ToArray();
            }
        }

        public class karta_korp_pre_a_gRow : BadanieRow
        {
            internal karta_korp_pre_a_gRow(DataRowBuilder builder) : base(builder) { }

            public int id_karty { get => Get<int>("id_karty"); set => this["id_karty"] = value; }
        }

        /// <summary>
        /// The description of the profile (card PD): the same written fields as card P.
        /// </summary>
        public class karta_korp_pdDataTable : BadanieTable<karta_korp_pdRow>
        {
            public karta_korp_pdDataTable() : base("karta_korp_pd", b => new karta_korp_pdRow(b),
                ("id_karty", typeof(int)), ("swr", typeof(string)), ("spr", typeof(string)), ("sorlf", typeof(string)),
                ("sorsf", typeof(string)), ("nr", typeof(string)), ("wn1", typeof(string)), ("wn2", typeof(string)))
            { }
        }

        public class karta_korp_pdRow : BadanieRow
        {
            internal karta_korp_pdRow(DataRowBuilder builder) : base(builder) { }

            public int id_karty { get => Get<int>("id_karty"); set => this["id_karty"] = value; }
        }

        /// <summary>
        /// The observation card (KORP-O): its written points, one column per field of the card.
        /// </summary>
        public class karta_korp_oDataTable : BadanieTable<karta_korp_oRow>
        {
            /// <summary>
            /// Six text points, doc01 to doc06, follow id_karty in fixed order.
            /// </summary>
            public karta_korp_oDataTable() : base("karta_korp_o", b => new karta_korp_oRow(b),
                ("id_karty", typeof(int)), ("doc01", typeof(string)), ("doc02", typeof(string)), ("doc03", typeof(string)),
                ("doc04", typeof(string)), ("doc05", typeof(string)), ("doc06", typeof(string)))
            { }
        }

        public class karta_korp_oRow : BadanieRow
        {
            internal karta_korp_oRow(DataRowBuilder builder) : base(builder) { }

            public int id_karty { get => Get<int>("id_karty"); set => this["id_karty"] = value; }
        }
    }
}
