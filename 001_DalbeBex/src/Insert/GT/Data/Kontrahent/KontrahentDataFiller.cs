/*
 * Normalizes a string dictionary of Kontrahent fields in place. Each listed key is rewritten
 * through SubstringWE with a start of 0 and a per-field length. The NIP value also has its
 * separators stripped. The dictionary is then passed to RemoveEmptyValues. The method is static,
 * so callers need no filler instance.
 */
using System.Collections.Generic;
using DalbeBex.Common;

namespace DalbeBex.Insert.GT.Data.Kontrahent
{
    public abstract class KontrahentDataFiller : DataFiller
    {
        public static void AdjastDataToKontrahent(Dictionary<string, string> doKonS)
        {
            // GetValueOrDefault yields null for a missing key and ?. keeps it null. The indexer
            // then adds that key with a null value, so after these lines every listed key exists.
            doKonS["Nazwa"] = doKonS.GetValueOrDefault("Nazwa")?.SubstringWE(0, 50);
            doKonS["NazwaPelna"] = doKonS.GetValueOrDefault("NazwaPelna")?.SubstringWE(0, 255);
            // Hyphens and spaces are removed before the 18 limit, e.g. "123-456-78 90" becomes
            // "1234567890", which has 10 characters.
            doKonS["Nip"] = doKonS.GetValueOrDefault("Nip")?.Replace("-", "").Replace(" ", "")?.SubstringWE(0, 18);
            doKonS["OsobaImie"] = doKonS.GetValueOrDefault("OsobaImie")?.SubstringWE(0, 20);
            doKonS["OsobaNazwisko"] = doKonS.GetValueOrDefault("OsobaNazwisko")?.SubstringWE(0, 50);
            doKonS["KodPocztowy"] = doKonS.GetValueOrDefault("KodPocztowy")?.SubstringWE(0, 8);
            doKonS["Miejscowosc"] = doKonS.GetValueOrDefault("Miejscowosc")?.SubstringWE(0, 40);
            doKonS["Ulica"] = doKonS.GetValueOrDefault("Ulica")?.SubstringWE(0, 60);

            // The Crm and AdrDost postal codes get a length of 6, while KodPocztowy above gets 8.
            doKonS["CrmKodPocztowy"] = doKonS.GetValueOrDefault("CrmKodPocztowy")?.SubstringWE(0, 6);
            doKonS["CrmMiejscowosc"] = doKonS.GetValueOrDefault("CrmMiejscowosc")?.SubstringWE(0, 40);
            doKonS["CrmNazwa"] = doKonS.GetValueOrDefault("CrmNazwa")?.SubstringWE(0, 50);
            doKonS["CrmUlica"] = doKonS.GetValueOrDefault("CrmUlica")?.SubstringWE(0, 60);

            doKonS["AdrDostKodPocztowy"] = doKonS.GetValueOrDefault("AdrDostKodPocztowy")?.SubstringWE(0, 6);
            doKonS["AdrDostMiejscowosc"] = doKonS.GetValueOrDefault("AdrDostMiejscowosc")?.SubstringWE(0, 40);
            doKonS["AdrDostNazwa"] = doKonS.GetValueOrDefault("AdrDostNazwa")?.SubstringWE(0, 50);
            doKonS["AdrDostUlica"] = doKonS.GetValueOrDefault("AdrDostUlica")?.SubstringWE(0, 60);

            // Runs last, so it also sees the null entries that the assignments above may have
            // added for missing keys.
            RemoveEmptyValues(doKonS);
        }
    }
}
