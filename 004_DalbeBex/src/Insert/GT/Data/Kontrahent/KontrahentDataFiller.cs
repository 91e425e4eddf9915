/*
 * Prepares contractor field values and writes them onto an object by property name through
 * reflection. A derived class calls AdjastDataToKontrahent to shorten and normalise known string
 * fields and drop empty entries, then SetDataToKontrahent to assign every remaining string and int
 * entry to the property with the same name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DalbeBex.Common;

namespace DalbeBex.Insert.GT.Data.Kontrahent
{
    public abstract class KontrahentDataFiller
    {
        protected void AdjastDataToKontrahent(Dictionary<string, string> doKonS)
        {
            // Each key is passed through SubstringWE with its own bound; a missing key is written
            // back as null here and is removed by the cleanup below.
            doKonS["Nazwa"] = doKonS.GetValueOrDefault("Nazwa")?.SubstringWE(0, 50);
            doKonS["NazwaPelna"] = doKonS.GetValueOrDefault("NazwaPelna")?.SubstringWE(0, 256);
            // Hyphens and spaces are stripped before shortening, so "123-456 78" becomes
            // "12345678".
            doKonS["Nip"] = doKonS.GetValueOrDefault("Nip")?.Replace("-", "").Replace(" ", "")?.SubstringWE(0, 18);
            doKonS["OsobaImie"] = doKonS.GetValueOrDefault("OsobaImie")?.SubstringWE(0, 20);
            doKonS["OsobaNazwisko"] = doKonS.GetValueOrDefault("OsobaNazwisko")?.SubstringWE(0, 50);
            doKonS["KodPocztowy"] = doKonS.GetValueOrDefault("KodPocztowy")?.SubstringWE(0, 8);
            doKonS["Miejscowosc"] = doKonS.GetValueOrDefault("Miejscowosc")?.SubstringWE(0, 40);
            doKonS["CrmKodPocztowy"] = doKonS.GetValueOrDefault("CrmKodPocztowy")?.SubstringWE(0, 6);
            doKonS["CrmMiejscowosc"] = doKonS.GetValueOrDefault("CrmMiejscowosc")?.SubstringWE(0, 40);
            doKonS["CrmNazwa"] = doKonS.GetValueOrDefault("CrmNazwa")?.SubstringWE(0, 50);
            doKonS["CrmUlica"] = doKonS.GetValueOrDefault("CrmUlica")?.SubstringWE(0, 60);
            doKonS["AdrDostKodPocztowy"] = doKonS.GetValueOrDefault("AdrDostKodPocztowy")?.SubstringWE(0, 6);
            doKonS["AdrDostMiejscowosc"] = doKonS.GetValueOrDefault("AdrDostMiejscowosc")?.SubstringWE(0, 40);
            doKonS["AdrDostNazwa"] = doKonS.GetValueOrDefault("AdrDostNazwa")?.SubstringWE(0, 50);
            doKonS["AdrDostUlica"] = doKonS.GetValueOrDefault("AdrDostUlica")?.SubstringWE(0, 60);

            // Keys are gathered first because removing from a Dictionary while enumerating it
            // throws.
            List<string> k = new List<string>();
            foreach (var k2 in doKonS)
            {
                if (string.IsNullOrEmpty(k2.Value))
                    k.Add(k2.Key);
            }
            foreach (var k2 in k)
            {
                doKonS.Remove(k2);
            }
        }

        /// <summary>
        /// The property is looked up by name on the runtime type, so each dictionary key must match
        /// a settable property.
        /// </summary>
        void SetPropertyValue(object obj, string propertyName, object propertyValue) => obj.GetType().InvokeMember(propertyName, BindingFlags.SetProperty, null, obj, new object[] { propertyValue });

        protected void SetDataToKontrahent(dynamic oKon, Dictionary<string, string> doKonS, Dictionary<string, int> doKonI)
        {
            // String entries are assigned before int entries, so a key present in both ends with
            // the int value.
            foreach (var d in doKonS)
            {
                SetPropertyValue(oKon, d.Key, d.Value);
            }
            foreach (var d in doKonI)
            {
                SetPropertyValue(oKon, d.Key, d.Value);
            }
        }
    }
}
