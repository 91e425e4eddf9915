/*
 * A plain holder of text fields, each named after a numbered section, plus six answer strings.
 */
using System;
using System.Windows.Controls;
using PRT.Collections;
using PRT.Structures;
using PRT.Draw;
using PRT.Windows;
using PRT.OpticTypes;
using PRT.CoordSystem;
using BridaZa.MainContentGov.Badania;
using BridaZa.ElementySystemu.Authorization;

namespace BridaZa.MainContentGov.Ustawienia.UstPlanTerapii
{
    class TekstyPDSferaPW
    {
        public string ust3_CelOgolny;
        public string ust5A_TekstDefPozWieku;
        public string ust6A_TekstPDPozytywny;
        public string ust6B_TekstPDNegatywny;
        public string ust5B_PoziomSlownie;
        /// <summary>
        /// Joins the trimmed 5A and 5B texts with one space: "  a " and "b" give "a b". A null in
        /// either field throws NullReferenceException.
        /// </summary>
        public string PDJakiPW { get { return ust5A_TekstDefPozWieku.Trim() + " " + ust5B_PoziomSlownie.Trim(); } }
        /// <summary>
        /// Six slots, each null until assigned.
        /// </summary>
        public string[] odpPN = new string[6];    //odpowiedzi dla poziomu P (psychofizyczny) i N (neurologiczny 
    };
}
