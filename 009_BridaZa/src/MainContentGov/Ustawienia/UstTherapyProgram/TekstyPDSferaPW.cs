/*
 * Holds a set of text fields and six answer slots; PDJakiPW combines two of the fields.
 */
namespace BridaZa.MainContentGov.Ustawienia.UstTherapyProgram;

internal class TekstyPDSferaPW
{
    public string ust3_CelOgolny;
    public string ust5A_TekstDefPozWieku;
    public string ust6A_TekstPDPozytywny;
    public string ust6B_TekstPDNegatywny;

    public string ust5B_PoziomSlownie;
    public string PDJakiPW
    {
        get
        {
            // Trims both parts and joins them with one space; a null field throws.
            return $"{this.ust5A_TekstDefPozWieku.Trim()} {this.ust5B_PoziomSlownie.Trim()}";
        }
    }
    public string[] odpPN = new string[6];
}
