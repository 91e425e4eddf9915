/*
 * Lists three values, numbered 0, 1 and 2 in declaration order starting from SciezkaKORP.
 */
namespace BridaZa.DataGov
{
    public enum BadanieKORPSciezka
    {
        SciezkaKORP = 0,
        SciezkaKORPPre, 
        SciazkaKORPplusPre
    }
}
