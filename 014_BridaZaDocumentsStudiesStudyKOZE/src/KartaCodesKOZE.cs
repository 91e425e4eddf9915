/*
 * Card type codes for KOZE cards, matching the typ_karty values read when loading studies.
 */
using BridaZa.Documents.General;

namespace BridaZa.Documents.Studies.StudyKOZE.v1
{
    public class KartaCodesKOZE : BasicKartaCodes
    {
        public const string KOZE_OW = "KZ-OW";
        public const string KOZE_OS = "KZ-OS";
        public const string KOZE_P = "KZ-P";
    }
}
