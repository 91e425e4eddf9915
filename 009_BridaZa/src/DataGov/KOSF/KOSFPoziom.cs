/*
 * Turns a child's phonemic-hearing score into two findings: a low, average or high level measured
 * against the thresholds for the child's own age level, and the age level whose score range holds
 * the points. UaktualnijWyniki fills all four result properties from WiekMetryka and the points.
 * The two GetString methods only read those properties, so they must run after it. ClearWyniki
 * returns to the all-null state the constructor sets, which IsEmpty reports as empty.
 */
using DalbeBex.Common;
using System.ComponentModel;

namespace BridaZa.DataGov.KOSF
{
    public class KOSFPoziom
    {
        public const int KOSF_PSF_NISKI = 1;
        public const int KOSF_PSF_PRZECIETNY = 2;
        public const int KOSF_PSF_WYSOKI = 3;

        /// <summary>
        /// The _Metryk pair is the age level from the child's age and the level the score reaches
        /// on that age's row. The _Wyszukany pair is the age level found by the downward search and
        /// the level attached to it.
        /// </summary>
        public int? PoziomWieku_Wyszukany { get; private set; }
        public int? PoziomSluchuFonemowego_Wyszukany { get; private set; }
        public int? PoziomWieku_Metryk { get; private set; }
        public int? PoziomSluchuFonemowego_Metryk { get; private set; }
        
        public WiekMetrykalny WiekMetryka { get; private set; }

        /// <summary>
        /// Rows are indexed by age level. Column 0 is the highest score still counted as average
        /// and column 1 the lowest. Rows 1–4 serve age levels 1–4. Row 0, with lower bound 0, is
        /// reached only by the search, and it stops the search for any non-negative score.
        /// </summary>
        private int[,] _poziomySF_Wyszukiwanie = new int[,]
        {
            // Ilość punktów PF
            { 6, 0 },
            { 12, 7 },
            { 14, 10 },
            { 15, 14 },
            { 99999, 16 }
        };

        public KOSFPoziom(WiekMetrykalny wiekMetrykalny)
        {
            WiekMetryka = wiekMetrykalny;
            PoziomWieku_Wyszukany = null;
            PoziomSluchuFonemowego_Wyszukany = null;
            PoziomWieku_Metryk = null;
            PoziomSluchuFonemowego_Metryk = null;
        }

        /// <summary>
        /// Only the metric age level is recomputed here; the other three values keep their old
        /// contents until UaktualnijWyniki runs again.
        /// </summary>
        public void WiekMetryka_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PoziomWieku_Metryk = PoziomWiekowyMetrykalny();
        }

        public void UaktualnijWyniki(int points)
        {
            PoziomWieku_Metryk = PoziomWiekowyMetrykalny();
            var _KOSF_PW_metryka = PoziomWieku_Metryk.Value;
            // -1 is only a start value. Every row's lower bound is at most its upper bound, so
            // exactly one test below overwrites it. Example: age level 3 uses row {15, 14}, so 16
            // points give high, 14–15 give average and 13 or fewer give low.
            PoziomSluchuFonemowego_Metryk = -1;
            if (_poziomySF_Wyszukiwanie[PoziomWieku_Metryk.Value, 0] < points)
            {
                PoziomSluchuFonemowego_Metryk = KOSF_PSF_WYSOKI;
            }

            if (_poziomySF_Wyszukiwanie[PoziomWieku_Metryk.Value, 0] >= points && _poziomySF_Wyszukiwanie[PoziomWieku_Metryk.Value, 1] <= points)
            {
                PoziomSluchuFonemowego_Metryk = KOSF_PSF_PRZECIETNY;
            }

            if (_poziomySF_Wyszukiwanie[PoziomWieku_Metryk.Value, 1] > points)
            {
                PoziomSluchuFonemowego_Metryk = KOSF_PSF_NISKI;
            }

            // jeżeli uzyska np. od 0-6 punktów  powinno być wpisane 1/ od 0-6
            var _KOSF_PW_wyszukaneIndex = SzukajPoziomWiekowySluchuFonemowego(_KOSF_PW_metryka, points);
            // 9 means the score is above the upper bound of the row where the search stopped,
            // which can only be the age's own row. Example: age level 3 with 16 points stops at
            // row 3, and 16 > 15.
            if (_KOSF_PW_wyszukaneIndex == 9)
            {
                PoziomWieku_Wyszukany = _KOSF_PW_metryka;
                PoziomSluchuFonemowego_Wyszukany = KOSF_PSF_WYSOKI;
                return;
            }

            // Index 0 means the score is below row 1's lower bound of 7.
            if (_KOSF_PW_wyszukaneIndex == 0)
            {
                PoziomWieku_Wyszukany = 1;
                PoziomSluchuFonemowego_Wyszukany = KOSF_PSF_NISKI;
                return;
            }

            // Example: age level 3 with 11 points moves down from row 3 (lower bound 14) to row 2
            // (lower bound 10). Since 11 ≤ 14, the result is age level 2, average.
            PoziomWieku_Wyszukany = _KOSF_PW_wyszukaneIndex;
            PoziomSluchuFonemowego_Wyszukany = KOSF_PSF_PRZECIETNY;
        }

        /// <summary>
        /// Czyszczenie wyników
        /// </summary>
        public void ClearWyniki()
        {
            PoziomWieku_Wyszukany = null;
            PoziomSluchuFonemowego_Wyszukany = null;
            PoziomWieku_Metryk = null;
            PoziomSluchuFonemowego_Metryk = null;
        }

        /// <summary>
        /// Czy obiekt jest pusty
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // Any single null counts as empty, so after WiekMetryka_PropertyChanged alone the
            // object is still empty.
            if ((PoziomWieku_Wyszukany == null) ||
                (PoziomSluchuFonemowego_Wyszukany == null) ||
                (PoziomWieku_Metryk == null) ||
                (PoziomSluchuFonemowego_Metryk == null))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps an age of 3 years or less to 1, 4 to 2, 5 to 3 and anything older to 4, which are
        /// the table rows used by UaktualnijWyniki.
        /// </summary>
        private int PoziomWiekowyMetrykalny()
        {
            if (WiekMetryka.WiekMetrykalnyRok <= 3)
            {
                return 1;
            }
            if (WiekMetryka.WiekMetrykalnyRok <= 4)
            {
                return 2;
            }
            if (WiekMetryka.WiekMetrykalnyRok <= 5)
            {
                return 3;
            }
            return 4;
        }

        /// <summary>
        /// At level 4 the real age in years is shown when it is passed; otherwise the open-ended
        /// text is shown. Unknown levels give an empty string.
        /// </summary>
        private static string PoziomWiekowyString(int? value, int? wiekMetrykalnyRok = null)
        {
            if (value == null)
            {
                return "";
            }

            if (value == 1)
            {
                return "3";
            }

            if (value == 2)
            {
                return "4";
            }

            if (value == 3)
            {
                return "5";
            }

            if (value == 4)
            {
                if (wiekMetrykalnyRok == null)
                {
                    return "6 i więcej";
                }
                return wiekMetrykalnyRok.ToString();
            }

            return "";
        }

        private static string PoziomSluchuFonemowegoString(int? value)
        {
            if (value == null)
            {
                return "";
            }

            var temp = "";

            if (value == KOSF_PSF_NISKI)
            {
                temp = "niskim";
            }

            if (value == KOSF_PSF_PRZECIETNY)
            {
                temp = "prawidłowym";
            }

            if (value == KOSF_PSF_WYSOKI)
            {
                temp = "wysokim";
            }

            return temp;
        }

        /// <summary>
        /// Szukaj poziomu w wierszu tablicy _poziomySF bez uwzględniania pomijanych wierszy tabeli _poziomySF
        /// </summary>
        /// <param name="KOSFPW">KOSFPW_Metryk</param>
        /// <param name="points">punkty PF otrzymane przez dziecko za odpowiedzi w K1-K16</param>
        /// <returns></returns>
        private int SzukajPoziomWiekowySluchuFonemowegoWedlugMetryki(int KOSFPW, int points)
        {
            if (_poziomySF_Wyszukiwanie[KOSFPW, 0] < points)
            {
                return KOSF_PSF_WYSOKI;
            }

            if ((_poziomySF_Wyszukiwanie[KOSFPW, 0] >= points) & (_poziomySF_Wyszukiwanie[KOSFPW, 1] <= points))
            {
                return KOSF_PSF_PRZECIETNY;
            }

            if (_poziomySF_Wyszukiwanie[KOSFPW, 1] > points)
            {
                return KOSF_PSF_NISKI;
            }
            
            return -1;
        }

        /// <summary>
        /// Steps down one row while the score is under that row's lower bound. It then returns the
        /// row, or 9 if the score also exceeds the row's upper bound. Example: age level 2 with 9
        /// points leaves row 2 (bound 10) and stops at row 1, returning 1.
        /// </summary>
        private int SzukajPoziomWiekowySluchuFonemowego(int startKOSFPW, int points)
        {
            if (startKOSFPW == 5 && points == 16)
            {
                return startKOSFPW;
            }

            if (startKOSFPW > 4)
            {
                startKOSFPW = 4;
            }

            while (true)
            {
                if (points >= _poziomySF_Wyszukiwanie[startKOSFPW, 1])
                {
                    break;
                }
                else
                {
                    startKOSFPW--;
                }
            }

            if (points > _poziomySF_Wyszukiwanie[startKOSFPW, 0])
            {
                return 9;
            }
            return startKOSFPW;
        }

        public string GetStringOfPWSluchuFonemowegoMetrykalnego()
        {
            var PSF = "";
            // A null or -1 level leaves the adjective empty, but the sentence is still returned.
            switch (PoziomSluchuFonemowego_Metryk)
            {
                case KOSF_PSF_NISKI:
                    PSF = "niskim";
                    break;
                case KOSF_PSF_PRZECIETNY:
                    PSF = "prawidłowym";
                    break;
                case KOSF_PSF_WYSOKI:
                    PSF = "wysokim";
                    break;
                default:
                    break;
            }

            return "Umiejętności dziecka w zakresie słuchu fonemowego\nkształtują się na poziomie {poziomSF}.".Replace("{poziomSF}", PSF);
        }

        public string GetStringOfPWiekuPSluchuFonemowegoZnalezionego()
        {
            // No second sentence is produced when the score lands on the child's own age level, or
            // when both values are null.
            if (PoziomWieku_Wyszukany == PoziomWieku_Metryk)
            {
                return "";
            }

            var text2Template = "Umiejętności dziecka {wiekMetrykalny}-letniego w zakresie słuchu fonemowego kształtują się na {poziomSluchuFonemowego} poziomie  rozwoju słuchu u dziecka {poziomWieku}-letniego";

            var wiem = PoziomWiekowyString(PoziomWieku_Wyszukany);
            var wm = PoziomWiekowyString(PoziomWieku_Metryk, WiekMetryka.WiekMetrykalnyRok);
            var psf = PoziomSluchuFonemowegoString(PoziomSluchuFonemowego_Wyszukany);

            return text2Template.Replace("{wiekMetrykalny}", wm).Replace("{poziomSluchuFonemowego}", psf).Replace("{poziomWieku}", wiem);
        }
    }
}
