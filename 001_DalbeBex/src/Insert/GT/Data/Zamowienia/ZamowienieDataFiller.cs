/*
 * Static helpers that prepare string dictionaries for Subiekt objects. They turn decimal dots into
 * commas, shorten the product name with SubstringWE, and then call RemoveEmptyValues.
 */
using System;
using System.Collections.Generic;
using DalbeBex.Common;

namespace DalbeBex.Insert.GT.Data.Zamowienia
{
    public abstract class ZamowienieDataFiller: DataFiller
    {



        public static void AdjastDataToProduct(Dictionary<string, string> doProdS)
        {

                doProdS["dl_CenaBrutto"] = doProdS.GetValueOrDefault("dl_CenaBrutto")?.Replace(".", ",");
                doProdS["dl_Nazwa"] = doProdS.GetValueOrDefault("dl_Nazwa")?.SubstringWE(0, 49);
                doProdS["dl_CenaNetto"] = doProdS.GetValueOrDefault("dl_CenaNetto")?.Replace(".", ",");
                RemoveEmptyValues(doProdS);



        }

        public static void AdjastDataToZamowienie(Dictionary<string,string> doZamS)
        {
            // Example: "120.50" becomes "120,50". A missing key yields null through ?. and does
            // not throw.
            doZamS["PlatnoscKredytKwota"] = doZamS.GetValueOrDefault("PlatnoscKredytKwota")?.Replace(".", ",");


            #region USUNIECIE PUSTYCH WARTOSCI W DANYCH DO SUBIEKTU
            RemoveEmptyValues(doZamS);
            #endregion


        }
    }
}
