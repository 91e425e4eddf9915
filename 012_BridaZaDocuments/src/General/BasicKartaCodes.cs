namespace BridaZa.Documents.General
{
    /// <summary>
    /// Codes of the cards every study has; each study's code class derives from it and adds its
    /// own. The values are stored in karta_main.typ_karty or name cards that are not stored.
    /// </summary>
    public class BasicKartaCodes
    {
        public const string Separator = "Separator";
        public const string Generuj = "Generuj";
        public const string Przycisk = "Przycisk";
        public const string Zatwierdz = "Zatwierdz";
        public const string Patient = "Patient";
        public const string Path = "Path";
        public const string KartaW = "KARTA-W";
    }
}
