using System;

namespace DalbeBex.Common.Calendar
{
    /// <summary>
    /// Wyznacza dni wolne od pracy.
    /// </summary>
    public class BreakDays
    {
        /// <summary>
        /// Fixed dates match at any time of day, but the Easter-based dates use DateTime.Equals, so
        /// dt must be at midnight for them to match.
        /// </summary>
        public bool HasHolyDay(DateTime dt)
        {
            //Swięta stałe
            //Nowy Rok
            //Trzech Króli 
            //Swięto Pracy
            //Swięto Konstytucji 3 Maja
            //Wniebowstąpienie Matki Boskiej
            //Wszystkich Świętych
            //Narodowe Święto Niepodległości
            //Boże Narodzenie
            //Boże Narodzenie
            if ((dt.Month == 1 && dt.Day == 1) //Nowy Rok
                || (dt.Year > 2011 && dt.Month == 1 && dt.Day == 6) //Trzech Króli 
                || (dt.Month == 5 && dt.Day == 1) //Święto Pracy
                || (dt.Month == 5 && dt.Day == 3) //Święto Konstytucji 3 Maja
                || (dt.Month == 8 && dt.Day == 15) //Wniebowstąpienie Matki Boskiej
                || (dt.Month == 11 && dt.Day == 1) //Wszystkich Świętych
                || (dt.Month == 11 && dt.Day == 11) //Narodowe Święto Niepodległości
                || (dt.Month == 12 && dt.Day == 25) //Boże Narodzenie
                || (dt.Month == 12 && dt.Day == 26) //Boże Narodzenie
            )

            {
                return true;
            }

            //Składowe aktualnej Wielkanocy:
            //Wielkanoc
            //Poniedziałek Wielkanocny 
            //Boże Ciało
            DateTime easter = GetEaster(dt.Year);
            // Corpus Christi falls 60 days after Easter Sunday.
            if (dt.Equals(easter) || dt.Equals(easter.AddDays(1)) || dt.Equals(easter.AddDays(60)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Wyznaczanie daty Wielkanocy
        /// </summary>
        public DateTime GetEaster(int year)
        {
            // Computes Gregorian Easter Sunday, with t counted as a day of March. For 2024: a=10,
            // b=20, d=4, e=4, t=31, which gives 31 March.
            int a = year % 19;
            int b = year / 100;
            int d = (b - (b / 4) - ((8 * b + 13) / 25) + 19 * a + 15) % 30;
            int e = d - (d / 28) * (1 - (d / 28) * (29 / (d + 1)) * ((21 - a) / 11));
            int t = e - (year + year / 4 + e + 2 - b + b / 4) % 7 + 28;
            int m = 3;
            if (t > 31)
            {
                m += 1;
                t -= 31;
            }
            return new DateTime(year, m, t);
        }
    }
}
