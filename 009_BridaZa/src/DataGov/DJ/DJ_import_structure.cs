/*
 * Parses a fixed-layout text report of 18 lines into typed properties: plain counts,
 * count/percentage pairs, time ranges and an average. It then copies those properties into named
 * columns of a data row. Analiza has to succeed before FillStudyRow, because the row is filled
 * only from what Analiza parsed. The private helpers throw on any malformed line, so one bad line
 * fails the whole parse. Both public methods log the exception through LogFile and return false
 * instead of rethrowing.
 */
using DalbeBex.Diagnostic;
using System;
using System.Linq;

namespace BridaZa.DataGov.DJ
{
    public class DJ_import_structure
    {
        public int AllSylab { get; set; }
        public DJ_import_data Poprawne { get; set; }
        public DJ_import_data Epizody { get; set; }
        public DJ_import_data Blokady { get; set; }
        public DJ_import_data Prolongacje { get; set; }
        public DJ_import_data Powtorzenia { get; set; }

        public int PowtWyr { get; set; }
        public int Wypelniacz { get; set; }
        public int Poprawki { get; set; }

        public DJ_import_time CzasEpi1 { get; set; }
        public DJ_import_time CzasEpi2 { get; set; }
        public DJ_import_time CzasEpi3 { get; set; }

        public double AvgCzas { get; set; }

        public DJ_import_structure()
        {

        }

        /// <summary>
        /// Needs exactly 18 entries after carriage returns are removed, and entries 0–2, 9 and 17
        /// are never read. A null input returns false without logging anything. Properties are
        /// assigned in order, so when entry 14 fails, the values parsed from entries 3–13 stay set
        /// even though the method returns false.
        /// </summary>
        public bool Analiza(string? value)
        {
            if(value == null) return false;
            value = value.Replace("\r", "");
            string[] values = value.Split('\n');
            if (values.Count() != 18)
                return false;

            try
            {
                AllSylab = GetInt(values[3]);
                Poprawne = GetIntPer(values[4]);
                Epizody = GetIntPer(values[5]);
                Blokady = GetIntPer(values[6]);
                Prolongacje = GetIntPer(values[7]);
                Powtorzenia = GetIntPer(values[8]);

                PowtWyr = GetInt(values[10]);
                Wypelniacz = GetInt(values[11]);
                Poprawki = GetInt(values[12]);

                CzasEpi1 = GetTime(values[13]);
                CzasEpi2 = GetTime(values[14]);
                CzasEpi3 = GetTime(values[15]);

                AvgCzas = GetDouble(values[16]);
            }
            catch (Exception ex)
            {
                LogFile.Report(System.Diagnostics.TraceEventType.Error, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes by column name. An unknown column throws an exception that is logged and returned
        /// as false, and any columns already written keep their new values.
        /// </summary>
        public bool FillStudyRow(System.Data.DataRowView schema)
        {
            try
            {
                schema["c_2_1_1_wrt"] = AllSylab; 
                schema["c_2_1_2_wrt"] = Poprawne.Value; schema["c_2_1_2_per"] = Poprawne.Percent;
                schema["c_2_1_3_wrt"] = Epizody.Value; schema["c_2_1_3_per"] = Epizody.Percent;
                schema["c_2_1_3_1_wrt"] = Blokady.Value; schema["c_2_1_3_1_per"] = Blokady.Percent;
                schema["c_2_1_3_2_wrt"] = Prolongacje.Value; schema["c_2_1_3_2_per"] = Prolongacje.Percent;
                schema["c_2_1_3_3_wrt"] = Powtorzenia.Value; schema["c_2_1_3_3_per"] = Powtorzenia.Percent;
                schema["c_2_1_4_1_wrt"] = PowtWyr;
                schema["c_2_1_4_2_wrt"] = Wypelniacz;
                schema["c_2_1_4_3_wrt"] = Poprawki;

                schema["c_2_1_5_per"] = AvgCzas;
                // Each time range fills a pair of columns: its lower bound goes into the _wrt
                // column and its upper bound into the _per column.
                schema["c_2_1_5_1_wrt"] = CzasEpi1.low; schema["c_2_1_5_1_per"] = CzasEpi1.hight;
                schema["c_2_1_5_2_wrt"] = CzasEpi2.low; schema["c_2_1_5_2_per"] = CzasEpi2.hight;
                schema["c_2_1_5_3_wrt"] = CzasEpi3.low; schema["c_2_1_5_3_per"] = CzasEpi3.hight;
            }
            catch (Exception ex)
            {
                LogFile.Report(System.Diagnostics.TraceEventType.Error, ex);
                return false;
            }
            return true;
        }

        #region prywatne wewnętrze metody
        /// <summary>
        /// Both numeric helpers need exactly two tab-separated columns and parse the second with
        /// the current culture, so a decimal separator that differs from that culture makes
        /// GetDouble fail.
        /// </summary>
        private int GetInt(string value)
            => int.Parse(SplitRow(value, 2)[1]);
        private double GetDouble(string value)
            => double.Parse(SplitRow(value, 2)[1]);
        private DJ_import_time GetTime(string value)
        {
            string[] columns = SplitRow(value, 2);
            // For "<1-2> sekund" the replacements leave "1-2", which splits on '-' into low 1 and
            // hight 2. A negative bound would add a third part, and SplitRow would reject it.
            columns[1] = columns[1].Replace("<", "").Replace("> sekund", "");
            string[] range = SplitRow(columns[1], 2, '-');
            return new DJ_import_time()
            {
                low = double.Parse(range[0]),
                hight = double.Parse(range[1])
            };
        }
        private DJ_import_data GetIntPer(string value)
        {
            string[] columns = SplitRow(value, 3);
            // Needs three columns whose third ends in '%'. For example, "label", "12", "34.5%"
            // gives Value 12 and Percent 34.5, while a lone "%" fails the length check.
            if (columns[2].Length < 2 || columns[2][columns[2].Length - 1] != '%')
                throw new Exception("Spodziewano się wartości procentowej.");
            return new DJ_import_data()
            {
                Value = int.Parse(columns[1]),
                Percent = double.Parse(columns[2].Substring(0, columns[2].Length - 1))
            };
        }
        /// <summary>
        /// Throws unless splitting on ch gives exactly len parts, so a stray trailing tab or a
        /// missing column rejects the line.
        /// </summary>
        private string[] SplitRow(string value, int len, char ch = '\t')
        {
            string[] parts = value.Split(ch);
            if (parts.Count() != len)
                throw new Exception($"Zawartość wiersza '{value}' jest błędna. Oczekiwano {len} kolumn danych, a otrzymano {parts.Count()}"); 
            return parts;
        }
        #endregion
    }
}
