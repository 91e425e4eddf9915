/*
 * Three KORP study path values; SciezkaKORP is the first and so the zero default.
 */
using System;

namespace BridaZa.DataGov.KORP.Version
{
    public enum BadanieKORPSciezka
    {
        SciezkaKORP,
        SciezkaKORPPre,
        SciazkaKORPplusPre
    }
}
