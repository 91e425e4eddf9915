/*
 * Declares the card tables of the DJ, KOJD-AFA and KOLD studies and of the older KORP study; each
 * table is created only when its property is first read. StudyTable adds a table of the requested
 * type under its name when none is there yet, so later reads return the same instance. The column
 * lists are built by small static helpers: DjColumns puts id_karty first, Range numbers a name
 * pattern, Strings makes text columns and Concat joins two lists. OlderKorpTable does the same as
 * StudyTable and also, on first creation, relates the new table to karta_main.
 */
using System;
using System.Data;

namespace BridaZa.Documents
{
    /// <summary>
    /// The card tables of the DJ (stuttering), KOJD-AFA and KOLD studies. Each is added to the data set the
    /// first time its study asks for it; a fill from the database adds any further column.
    /// </summary>
    public partial class badanieDataSet
    {
        /// <summary>
        /// The name passed must equal the TableName that T's constructor sets. The lookup after Add
        /// goes by name, so a mismatch would return no table, and the next call would try to add a
        /// second table of the same name.
        /// </summary>
        private T StudyTable<T>(string name) where T : DataTable, new()
        {
            // Checking by name lets repeated property reads reuse one table instead of adding a
            // duplicate, which the table collection rejects.
            if (!Tables.Contains(name))
                Tables.Add(new T());
            return (T)Tables[name];
        }

        /// <summary>
        /// Each property goes through StudyTable, so reading it for the first time is what adds the
        /// table to the data set; code that walks Tables sees a study table only after its property
        /// has been read.
        /// </summary>
        public karta_dj_1DataTable karta_dj_1 => StudyTable<karta_dj_1DataTable>("karta_dj_1");
        public karta_dj_21DataTable karta_dj_21 => StudyTable<karta_dj_21DataTable>("karta_dj_21");
        public karta_dj_22DataTable karta_dj_22 => StudyTable<karta_dj_22DataTable>("karta_dj_22");
        public karta_dj_3DataTable karta_dj_3 => StudyTable<karta_dj_3DataTable>("karta_dj_3");
        public karta_dj_4DataTable karta_dj_4 => StudyTable<karta_dj_4DataTable>("karta_dj_4");
        public karta_dj_5DataTable karta_dj_5 => StudyTable<karta_dj_5DataTable>("karta_dj_5");
        public karta_dj_6DataTable karta_dj_6 => StudyTable<karta_dj_6DataTable>("karta_dj_6");
        public karta_dj_7DataTable karta_dj_7 => StudyTable<karta_dj_7DataTable>("karta_dj_7");
        public karta_dj_8DataTable karta_dj_8 => StudyTable<karta_dj_8DataTable>("karta_dj_8");
        public karta_kojd_afa_IDataTable karta_kojd_afa_I => StudyTable<karta_kojd_afa_IDataTable>("karta_kojd_afa_I");
        public karta_kojd_afa_IIDataTable karta_kojd_afa_II => StudyTable<karta_kojd_afa_IIDataTable>("karta_kojd_afa_II");
        public karta_kojd_afa_PBMDataTable karta_kojd_afa_PBM => StudyTable<karta_kojd_afa_PBMDataTable>("karta_kojd_afa_PBM");
        public karta_kold_wymowaDataTable karta_kold_wymowa => StudyTable<karta_kold_wymowaDataTable>("karta_kold_wymowa");

        /// <summary>
        /// A row of a card table, tied to its karta_main row by id_karty.
        /// </summary>
        public class CardTableRow : BadanieRow
        {
            internal CardTableRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Get throws StrongTypingException when id_karty is DBNull, for example on a new row
            /// that has not yet been given its card.
            /// </summary>
            public int id_karty { get => Get<int>("id_karty"); set => this["id_karty"] = value; }
        }

        /// <summary>
        /// Builds a new array with id_karty at index 0 and the given columns after it, in order.
        /// With no arguments it yields just id_karty, as the cards that declare nothing else use;
        /// two columns give a three-entry array.
        /// </summary>
        private static (string, Type)[] DjColumns(params (string, Type)[] columns)
        {
            var all = new (string, Type)[columns.Length + 1];
            all[0] = ("id_karty", typeof(int));
            columns.CopyTo(all, 1);
            return all;
        }

        /// <summary>
        /// Numbers the format from 1, not 0: Range("c_{0}_matka", 12, typeof(string)) yields
        /// c_1_matka through c_12_matka, all of the one given type.
        /// </summary>
        private static (string, Type)[] Range(string format, int count, Type type)
        {
            var columns = new (string, Type)[count];
            for (int i = 0; i < count; i++)
                columns[i] = (string.Format(format, i + 1), type);
            return columns;
        }

        public class karta_dj_1Row : CardTableRow { internal karta_dj_1Row(DataRowBuilder b) : base(b) { } }
        public class karta_dj_1DataTable : BadanieTable<karta_dj_1Row>
        {
            public karta_dj_1DataTable() : base("karta_dj_1", b => new karta_dj_1Row(b), DjColumns()) { }
        }

        public class karta_dj_21Row : CardTableRow { internal karta_dj_21Row(DataRowBuilder b) : base(b) { } }
        public class karta_dj_21DataTable : BadanieTable<karta_dj_21Row>
        {
            public karta_dj_21DataTable() : base("karta_dj_21", b => new karta_dj_21Row(b), DjColumns()) { }
        }

        /// <summary>
        /// DJ-2.2, the interview with the parents; part D is what the summary (DJ-8) takes over.
        /// </summary>
        public class karta_dj_22Row : CardTableRow { internal karta_dj_22Row(DataRowBuilder b) : base(b) { } }
        public class karta_dj_22DataTable : BadanieTable<karta_dj_22Row>
        {
            /// <summary>
            /// The five boolean answers of part D follow id_karty, so the table declares id,
            /// id_karty and d_1 to d_5.
            /// </summary>
            public karta_dj_22DataTable() : base("karta_dj_22", b => new karta_dj_22Row(b), DjColumns(
                ("d_1_reakcje_emocjonalne", typeof(bool)), ("d_2_zmiany", typeof(bool)), ("d_3_komunikacja", typeof(bool)),
                ("d_4_wlasne_bledy", typeof(bool)), ("d_5_wplyw_otoczenia", typeof(bool))))
            { }
        }

        public class karta_dj_3Row : CardTableRow { internal karta_dj_3Row(DataRowBuilder b) : base(b) { } }
        public class karta_dj_3DataTable : BadanieTable<karta_dj_3Row>
        {
            public karta_dj_3DataTable() : base("karta_dj_3", b => new karta_dj_3Row(b), DjColumns()) { }
        }

        public class karta_dj_4Row : CardTableRow { internal karta_dj_4Row(DataRowBuilder b) : base(b) { } }
        public class karta_dj_4DataTable : BadanieTable<karta_dj_4Row>
        {
            public karta_dj_4DataTable() : base("karta_dj_4", b => new karta_dj_4Row(b), DjColumns()) { }
        }

        /// <summary>
        /// DJ-5, the parents' self-evaluation: twelve answers of the mother and of the father.
        /// </summary>
        public class karta_dj_5Row : CardTableRow { internal karta_dj_5Row(DataRowBuilder b) : base(b) { } }
        public class karta_dj_5DataTable : BadanieTable<karta_dj_5Row>
        {
            /// <summary>
            /// The mother's twelve answers come first, then the father's, all text: 1 + 12 + 12 =
            /// 25 declared columns besides the table's own id.
            /// </summary>
            public karta_dj_5DataTable() : base("karta_dj_5", b => new karta_dj_5Row(b),
                DjColumns(Concat(Range("c_{0}_matka", 12, typeof(string)), Range("c_{0}_ojciec", 12, typeof(string)))))
            { }
        }

        public class karta_dj_6Row : CardTableRow { internal karta_dj_6Row(DataRowBuilder b) : base(b) { } }
        public class karta_dj_6DataTable : BadanieTable<karta_dj_6Row>
        {
            public karta_dj_6DataTable() : base("karta_dj_6", b => new karta_dj_6Row(b), DjColumns()) { }
        }

        /// <summary>
        /// DJ-7, the stuttering examination: the counts of the disfluency counter (values and
        /// percentages) and the child's attitude.
        /// </summary>
        public class karta_dj_7Row : CardTableRow { internal karta_dj_7Row(DataRowBuilder b) : base(b) { } }
        public class karta_dj_7DataTable : BadanieTable<karta_dj_7Row>
        {
            /// <summary>
            /// Counts (_wrt) are int and shares (_per) double, except the c_2_1_5 group, whose _wrt
            /// values are double as well; the attitude is free text.
            /// </summary>
            public karta_dj_7DataTable() : base("karta_dj_7", b => new karta_dj_7Row(b), DjColumns(
                ("c_2_1_1_wrt", typeof(int)), ("c_2_1_2_wrt", typeof(int)), ("c_2_1_2_per", typeof(double)),
                ("c_2_1_3_wrt", typeof(int)), ("c_2_1_3_per", typeof(double)), ("c_2_1_3_1_wrt", typeof(int)), ("c_2_1_3_1_per", typeof(double)),
                ("c_2_1_3_2_wrt", typeof(int)), ("c_2_1_3_2_per", typeof(double)), ("c_2_1_3_3_wrt", typeof(int)), ("c_2_1_3_3_per", typeof(double)),
                ("c_2_1_4_1_wrt", typeof(int)), ("c_2_1_4_2_wrt", typeof(int)), ("c_2_1_4_3_wrt", typeof(int)), ("c_2_1_5_per", typeof(double)),
                ("c_2_1_5_1_wrt", typeof(double)), ("c_2_1_5_1_per", typeof(double)), ("c_2_1_5_2_wrt", typeof(double)), ("c_2_1_5_2_per", typeof(double)),
                ("c_2_1_5_3_wrt", typeof(double)), ("c_2_1_5_3_per", typeof(double)), ("c_2_2_1_stosunek", typeof(string))))
            { }
        }

        /// <summary>
        /// DJ-8.1/8.2, the summary, which can take over answers of DJ-2.2, DJ-5 and DJ-7.
        /// </summary>
        public class karta_dj_8Row : CardTableRow { internal karta_dj_8Row(DataRowBuilder b) : base(b) { } }
        public class karta_dj_8DataTable : BadanieTable<karta_dj_8Row>
        {
            /// <summary>
            /// Seven fixed columns of parts D and C come first, then the 24 parent answers of part
            /// E (mother 1–12, then father 1–12). DjColumns puts id_karty in front of them, giving
            /// 1 + 7 + 24 = 32 declared columns.
            /// </summary>
            public karta_dj_8DataTable() : base("karta_dj_8", b => new karta_dj_8Row(b), DjColumns(Concat(new[] {
                ("d_3_emocje", typeof(bool)), ("d_3_zmiany", typeof(bool)), ("d_3_tendencja", typeof(bool)), ("d_3_bledy", typeof(bool)),
                ("d_3_otoczenie", typeof(bool)), ("c_1_wynik_per", typeof(double)), ("c_3_1_swiadomosc", typeof(string)) },
                Concat(Range("e_{0}_rodz_mama", 12, typeof(string)), Range("e_{0}_rodz_tata", 12, typeof(string))))))
            { }
        }

        /// <summary>
        /// The KOJD-AFA cards I (the simpler record), II (the extended record) and PBM (the speech
        /// tests): the examiner's description of each part.
        /// </summary>
        public class karta_kojd_afa_IRow : CardTableRow { internal karta_kojd_afa_IRow(DataRowBuilder b) : base(b) { } }
        public class karta_kojd_afa_IDataTable : BadanieTable<karta_kojd_afa_IRow>
        {
            /// <summary>
            /// The seven part descriptions are text columns after id_karty; card II below adds
            /// liczenie and praksja before uwagi.
            /// </summary>
            public karta_kojd_afa_IDataTable() : base("karta_kojd_afa_I", b => new karta_kojd_afa_IRow(b),
                DjColumns(Strings("mowa_spontaniczna", "rozumienie", "powtarzanie", "nazywanie", "czytanie", "pisanie", "uwagi")))
            { }
        }

        public class karta_kojd_afa_IIRow : CardTableRow { internal karta_kojd_afa_IIRow(DataRowBuilder b) : base(b) { } }
        public class karta_kojd_afa_IIDataTable : BadanieTable<karta_kojd_afa_IIRow>
        {
            public karta_kojd_afa_IIDataTable() : base("karta_kojd_afa_II", b => new karta_kojd_afa_IIRow(b),
                DjColumns(Strings("mowa_spontaniczna", "rozumienie", "powtarzanie", "nazywanie", "czytanie", "pisanie", "liczenie", "praksja", "uwagi")))
            { }
        }

        public class karta_kojd_afa_PBMRow : CardTableRow { internal karta_kojd_afa_PBMRow(DataRowBuilder b) : base(b) { } }
        public class karta_kojd_afa_PBMDataTable : BadanieTable<karta_kojd_afa_PBMRow>
        {
            public karta_kojd_afa_PBMDataTable() : base("karta_kojd_afa_PBM", b => new karta_kojd_afa_PBMRow(b),
                DjColumns(Strings("artykulacja", "prozodia", "plynnosc", "uwagi")))
            { }
        }

        /// <summary>
        /// A line of the KOLD articulation sheet: the sound's medial positions, stored as "first|second".
        /// </summary>
        public class karta_kold_wymowaRow : CardTableRow
        {
            internal karta_kold_wymowaRow(DataRowBuilder b) : base(b) { }

            /// <summary>
            /// Get throws when Srodglos is DBNull, so readers check IsSrodglosNull first. The
            /// "first|second" pair is stored and returned as one string and is not split here.
            /// </summary>
            public string Srodglos { get => Get<string>("Srodglos"); set => this["Srodglos"] = value; }
            public bool IsSrodglosNull() => IsNull("Srodglos");
        }
        public class karta_kold_wymowaDataTable : BadanieTable<karta_kold_wymowaRow>
        {
            public karta_kold_wymowaDataTable() : base("karta_kold_wymowa", b => new karta_kold_wymowaRow(b), DjColumns(Strings("Srodglos"))) { }
        }

        // The older KORP study (stored below version 5): its cards A and C keep one karta_korp_ac row (each sphere's age
        // level {X}_age, its six marks {X}1..{X}6, the two comments), its PRE-P card one karta_korp_pre_p row; both follow
        // their karta_main row, so a new card's id passes to them.
        public karta_korp_acDataTable karta_korp_ac => OlderKorpTable<karta_korp_acDataTable>("karta_korp_ac");
        public karta_korp_pre_pDataTable karta_korp_pre_p => OlderKorpTable<karta_korp_pre_pDataTable>("karta_korp_pre_p");

        /// <summary>
        /// Unlike StudyTable, this adds the relation from karta_main.id to the table's id_karty at
        /// the moment the table is created. The Contains check keeps the relation from being added
        /// a second time under a name already used. StudyTable runs inside the relation arguments,
        /// so the table exists before Tables[name] is read.
        /// </summary>
        private T OlderKorpTable<T>(string name) where T : DataTable, new()
        {
            if (!Tables.Contains(name))
                Relations.Add("karta_main_" + name, karta_main.Columns["id"], StudyTable<T>(name).Columns["id_karty"]);
            return (T)Tables[name];
        }

        public class karta_korp_acRow : CardTableRow { internal karta_korp_acRow(DataRowBuilder b) : base(b) { } }
        public class karta_korp_acDataTable : BadanieTable<karta_korp_acRow>
        {
            public karta_korp_acDataTable() : base("karta_korp_ac", b => new karta_korp_acRow(b), DjColumns(KorpAcColumns())) { }

            /// <summary>
            /// Spheres A to G each give an age column and six marks (A_age, A1 … A6), and two
            /// comment columns follow. That makes 7 × 7 + 2 = 51 text columns, plus id_karty from
            /// DjColumns.
            /// </summary>
            private static (string, Type)[] KorpAcColumns()
            {
                var columns = new System.Collections.Generic.List<string>();
                foreach (char sphere in "ABCDEFG")
                {
                    columns.Add(sphere + "_age");
                    // sphere.ToString() is needed here because char + int would add numerically
                    // instead of concatenating; sphere + "_age" already concatenates, because one
                    // operand is a string.
                    for (int i = 1; i <= 6; i++)
                        columns.Add(sphere.ToString() + i);
                }
                columns.Add("comments1");
                columns.Add("comments2");
                return Strings(columns.ToArray());
            }
        }

        public class karta_korp_pre_pRow : CardTableRow { internal karta_korp_pre_pRow(DataRowBuilder b) : base(b) { } }
        public class karta_korp_pre_pDataTable : BadanieTable<karta_korp_pre_pRow>
        {
            public karta_korp_pre_pDataTable() : base("karta_korp_pre_p", b => new karta_korp_pre_pRow(b), DjColumns()) { }
        }

        /// <summary>
        /// Maps each name to a string column and keeps the order; an empty call gives an empty
        /// list.
        /// </summary>
        private static (string, Type)[] Strings(params string[] names)
        {
            var columns = new (string, Type)[names.Length];
            for (int i = 0; i < names.Length; i++)
                columns[i] = (names[i], typeof(string));
            return columns;
        }

        /// <summary>
        /// Copies first and then second into a new array, so the result lists first's columns
        /// followed by second's; neither input array is changed.
        /// </summary>
        private static (string, Type)[] Concat((string, Type)[] first, (string, Type)[] second)
        {
            var all = new (string, Type)[first.Length + second.Length];
            first.CopyTo(all, 0);
            second.CopyTo(all, first.Length);
            return all;
        }
    }
}
