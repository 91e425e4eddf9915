/*
 * Builds contractor symbols, resets a contractor record to blank company defaults, and maps
 * two-letter country codes to a Polish country name or a numeric id. ClearDataKontrahent works on
 * a dynamic object whose members are resolved only at run time, so a misspelled member fails only
 * when that line runs. The two country methods share one list of codes and must be kept in step.
 */
namespace DalbeBex.Insert.GT.Data.Kontrahent
{
    public static class IKontrahentDataFillerExtensions
    {
        /// <summary>
        /// Pads the number with leading zeros to 16 characters, then prepends the insert prefix.
        /// Example: 42 has 2 digits, so i is 15 and the loop runs for j = 1 to 14, adding 14 zeros
        /// to give "0000000000000042". A number of 16 or more characters gets no zeros.
        /// </summary>
        public static string CreateSubiektSymbol(this IKontrahentDataFiller kontrahentDataFiller, int iSym)
        {
            string symbol = iSym.ToString();
            for (int i = 17 - symbol.Length, j = 1; j < i; j++)
            {
                symbol = "0" + symbol;
            }

            return Sfera.INSERT_PREFIX_SYMBOL + symbol;
        }

        /// <summary>
        /// Empties a contractor so it can be filled again from scratch. clearTel and clearEmail let
        /// the caller keep the existing phones or emails.
        /// </summary>
        public static void ClearDataKontrahent(this IKontrahentDataFiller kontrahentDataFiller, dynamic oKon, bool clearTel = true, bool clearEmail = true)
        {
            if (clearTel) // czy czyścić telefony
            {
                // The count is read once, and element 1 is removed on each pass, so the loop does
                // not depend on how the remaining phones are renumbered after a deletion. With no
                // phones the loop does not run.
                int iCzyt = oKon.Telefony.Liczba;
                for (int i = 1; i <= iCzyt; i++)
                {
                    dynamic oTel = oKon.Telefony.Element(1); // zawsze pierwszy element
                    // ReSharper disable once RedundantAssignment
                    oTel.Usun();
                }
            }

            if (clearEmail) // czy czyścić email
            {
                // Emails use the same pattern as phones: the count is read once and the first
                // element is removed that many times.
                int iCzye = oKon.Emaile.Liczba;
                for (int i = 1; i <= iCzye; i++)
                {
                    dynamic oMail = oKon.Emaile.Element(1); // zawsze pierwszy element
                    // ReSharper disable once RedundantAssignment
                    oMail.Usun();
                }
            }

            // KredytKupiecki gets -1 and its percentage 100, while the other payment percentages
            // and credit limits go to 0.
            oKon.Typ = EKontrahentTyp.Firma; // czyszczenie wszystkiego i nadanie standardowych firmowych ustawień 
            oKon.GotowkaProcent = 0;
            oKon.KartaPlatniczaProcent = 0;
            oKon.KredytRatalnyProcent = 0;
            oKon.PrzelewProcent = 0;
            oKon.KredytKupiecki = -1;
            oKon.KredytKupieckiProcent = 100;
            oKon.KredytMaksLiczbaDniSpoznienia = 0;
            oKon.KredytMaksWartosc = 0;
            oKon.OsobaImie = "";
            oKon.OsobaNazwisko = "-";

            try
            {
                // Osoba is read here before it is set to 1 at the end, so Nazwa and NazwaPelna get
                // "-" only when the record was not a person on entry. If this throws a
                // COMException, Wyswietl is called on the object and the reset carries on.
                if (oKon.Osoba != true)
                {
                    oKon.Nazwa = "-";
                    oKon.NazwaPelna = "-";
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                oKon.Wyswietl();
            }

            oKon.Nip = "";
            oKon.REGON = "";
            oKon.Ulica = "";
            oKon.Miejscowosc = "";
            oKon.KodPocztowy = "";
            // The delivery address fields are cleared alongside the main address. AdresDostawy is
            // set to 0, and both voivodeship fields are set to 1.
            oKon.Wojewodztwo = 1;
            oKon.AdresDostawy = 0;
            oKon.AdrDostNazwa = "";
            oKon.AdrDostUlica = "";
            oKon.AdrDostMiejscowosc = "";
            oKon.AdrDostKodPocztowy = "";
            oKon.AdrDostWojewodztwo = 1;
            // This is set last, after the name check above has used the old value.
            oKon.Osoba = 1; // uzupełniono pierwsze dane, ustaw na osobę
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "pl", null or any unlisted code returns "".
        /// Greece is matched by "EL", not "GR".
        /// </summary>
        public static string ConvertCountryCodeToString(this IKontrahentDataFiller kontrahentDataFiller, string code)
        {
            switch (code)
            {
                case "PL":
                    return "Polska";
                case "CZ":
                    return "Czechy";
                case "SK":
                    return "Słowacja";
                case "HU":
                    return "Węgry";
                case "LT":
                    return "Litwa";
                case "LV":
                    return "Łotwa";
                case "EE":
                    return "Estonia";
                case "SI":
                    return "Słowenia";
                case "MT":
                    return "Malta";
                case "CY":
                    return "Cypr";
                case "GB":
                    return "Wielka Brytania";
                case "FR":
                    return "Francja";
                case "ES":
                    return "Hiszpania";
                case "PT":
                    return "Portugalia";
                case "IT":
                    return "Włochy";
                case "AT":
                    return "Austria";
                case "BE":
                    return "Belgia";
                case "NL":
                    return "Holandia";
                case "LU":
                    return "Luksemburg";
                case "DE":
                    return "Niemcy";
                case "DK":
                    return "Dania";
                case "SE":
                    return "Szwecja";
                case "FI":
                    return "Finlandia";
                case "IE":
                    return "Irlandia";
                case "EL":
                    return "Grecja";
                case "BG":
                    return "Bułgaria";
                case "RO":
                    return "Rumunia";
                case "HR":
                    return "Chorwacja";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Takes the same codes as ConvertCountryCodeToString but returns numeric ids. The ids are
        /// not contiguous (4, 5, 28 and 29 are unused), and any other code returns -1. A code added
        /// to one method needs adding to the other as well.
        /// </summary>
        public static int ConvertCountryCodeToId(this IKontrahentDataFiller kontrahentDataFiller, string code)
        {
            switch (code)
            {
                case "PL":
                    return 1;
                case "CZ":
                    return 2;
                case "SK":
                    return 3;
                case "HU":
                    return 6;
                case "LT":
                    return 7;
                case "LV":
                    return 8;
                case "EE":
                    return 9;
                case "SI":
                    return 10;
                case "MT":
                    return 11;
                case "CY":
                    return 12;
                case "GB":
                    return 13;
                case "FR":
                    return 14;
                case "ES":
                    return 15;
                case "PT":
                    return 16;
                case "IT":
                    return 17;
                case "AT":
                    return 18;
                case "BE":
                    return 19;
                case "NL":
                    return 20;
                case "LU":
                    return 21;
                case "DE":
                    return 22;
                case "DK":
                    return 23;
                case "SE":
                    return 24;
                case "FI":
                    return 25;
                case "IE":
                    return 26;
                case "EL":
                    return 27;
                case "BG":
                    return 30;
                case "RO":
                    return 31;
                case "HR":
                    return 32;
                default:
                    return -1;
            }
        }
    }
}
