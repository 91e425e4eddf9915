using System;

namespace DalbeBex.Common
{
    public static class CommonFunctions
    {
        /// <summary>
        /// Splits "Imię Nazwisko" at the first space into first name and surname; a missing part
        /// is empty, so the result always has two entries.
        /// </summary>
        public static string[] splitImieNazwisko(string imieNazwisko)
        {
            string[] czesci = (imieNazwisko ?? "").Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            return new[] { czesci.Length > 0 ? czesci[0] : "", czesci.Length > 1 ? czesci[1].Trim() : "" };
        }
    }
}
