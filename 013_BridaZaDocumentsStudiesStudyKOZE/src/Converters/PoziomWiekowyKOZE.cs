using System;

namespace BridaZa.Documents.Studies.StudyKOZE.Converters
{
    /// <summary>
    /// The age bands of KOZE as the first version has them (v1.Converters.PoziomWiekowyKOZE: the
    /// bands, their texts and the converter), with the texts this version's OW card and summary add.
    /// </summary>
    class PoziomWiekowyKOZE : v1.Converters.PoziomWiekowyKOZE
    {
        /// <summary>
        /// The title of the OW card of the age band.
        /// </summary>
        public static string ConvertToTitleKOZEOW(string poziomWiekowy) => ConvertToTextKOZEOW(poziomWiekowy);

        /// <summary>
        /// The age band as the summary (KOZE-P) names the initial assessment, e.g. "wiek niemowlęcy (...)".
        /// </summary>
        public static string ConvertStringToKOZE_P_OW(string poziomWiekowy)
        {
            switch (poziomWiekowy)
            {
                case "Szkolny":
                case "Przedszkolny":
                    return OW_WIEK_PRZEDSZKOLNY;
                case "Poniemowle":
                    return OW_WIEK_PONIEMOWLĘCY;
                case "Niemowle":
                    return OW_WIEK_NIEMOWLĘCY;
                default:
                    throw new Exception("PoziomWiekowy: Podany wiek dziecka w stosunku do badania wykracza po za zakres.");
            }
        }

        /// <summary>
        /// The age band as the summary (KOZE-P) names the detailed assessment, e.g. "od 3. do końca 9. roku życia".
        /// </summary>
        public static string ConvertStringToKOZE_P_OS(string poziomWiekowy)
        {
            switch (poziomWiekowy)
            {
                case "Szkolny":
                    return "od\u00A010.\u00A0do\u00A0końca\u00A015.\u00A0roku\u00A0życia";
                case "Przedszkolny":
                    return "od\u00A03.\u00A0do\u00A0końca\u00A09.\u00A0roku\u00A0życia";
                case "Poniemowle":
                    return "od\u00A01.\u00A0do\u00A0końca\u00A02.\u00A0roku\u00A0życia";
                case "Niemowle":
                    return "od\u00A01.\u00A0do\u00A0końca\u00A011.\u00A0miesiąca\u00A0życia";
                default:
                    throw new Exception("PoziomWiekowy: Podany wiek dziecka w stosunku do badania wykracza po za zakres.");
            }
        }
    }
}
