/*
 * Static helpers for DocumentType values, which carry a group in their lowest eight bits and kind
 * flags (StudyType, TherapyType, CardType) among their other bits. Some methods test or extract
 * the group, switch a type between study and therapy kinds, and list the types of a group. The
 * rest translate between types or groups and their text forms. Only ConvertEnumToStrCode and
 * ConvertTypeGroupEnumToStrCode produce text that the matching parse method reads back. Unknown
 * input parses to Nieokreslony and unknown values format as an empty string.
 */
using System.Collections.Generic;

namespace BridaZa.Stuff.General.Documents
{
    public static class DocumentTypes
    {
        public static bool IsInGroup(DocumentType badanieType, DocumentTypeGroup badanieGroup)
        {
            // True only when every bit of the group value is also set in the type; a partial
            // overlap is not enough.
            return (badanieType & (DocumentType)badanieGroup) == (DocumentType)badanieGroup;
        }

        public static DocumentTypeGroup GetBadanieTypeGroup(DocumentType badanieType)
        {
            // Keeps the lowest eight bits and drops every higher flag, leaving only the group
            // part.
            return (DocumentTypeGroup)(badanieType & (DocumentType)255);
        }

        public static DocumentType ConvertToStudy(DocumentType badanieType)
        {
            // Sets StudyType and clears TherapyType and CardType, so only the study kind flag
            // remains. The group and other bits stay unchanged.
            return (badanieType | DocumentType.StudyType) & ~(DocumentType.TherapyType | DocumentType.CardType);
        }

        public static DocumentType ConvertToTherapy(DocumentType badanieType)
        {
            // Mirror of ConvertToStudy: sets TherapyType and clears StudyType and CardType.
            return (badanieType | DocumentType.TherapyType) & ~(DocumentType.StudyType | DocumentType.CardType);
        }

        public static bool BadanieStudyCanOneInstanceInWTokuMode(DocumentType badanieType)
        {
            // Returns false only when the TherapyType flag is set. Every other type, card types
            // included, returns true.
            if ((badanieType & DocumentType.TherapyType) == DocumentType.TherapyType)
                return false;
            return true;
        }

        public static DocumentType ConvertStrCodeToEnum(string badanieTypeStr)
        {
            // Matching is exact and case-sensitive. Null, other spellings and display labels such
            // as "KARTA-W" all give Nieokreslony.
            switch (badanieTypeStr)
            {
                case "KORP":
                    return DocumentType.KORP;
                case "KOZE":
                    return DocumentType.KOZE;
                case "KOLD":
                    return DocumentType.KOLD;
                case "KOGS":
                    return DocumentType.KOGS;
                case "KOSF":
                    return DocumentType.KOSF;
                case "KOJD_AFA":
                    return DocumentType.KOJD_AFA;
                case "DJ":
                    return DocumentType.DJ;
                case "KOKW":
                    return DocumentType.KOKW;
                case "KTGS":
                    return DocumentType.KTGS;
                case "PTSF":
                    return DocumentType.PTSF;
                case "PTRP":
                    return DocumentType.PTRP;
                case "PTLD":
                    return DocumentType.PTLD;
                default:
                    return DocumentType.Nieokreslony;
            }
        }

        public static string ConvertEnumToStrCode(DocumentType badanieType)
        {
            // Guards are checked in order with ==, and the first match wins. Each code returned
            // here parses back to the same type through ConvertStrCodeToEnum.
            switch (badanieType)
            {
                case var _ when badanieType == DocumentType.KORP:
                    return "KORP";
                case var _ when badanieType == DocumentType.KOZE:
                    return "KOZE";
                case var _ when badanieType == DocumentType.KOLD:
                    return "KOLD";
                case var _ when badanieType == DocumentType.KOGS:
                    return "KOGS";
                case var _ when badanieType == DocumentType.KOSF:
                    return "KOSF";
                case var _ when badanieType == DocumentType.KOJD_AFA:
                    return "KOJD_AFA";
                case var _ when badanieType == DocumentType.DJ:
                    return "DJ";
                case var _ when badanieType == DocumentType.KOKW:
                    return "KOKW";
                case var _ when badanieType == DocumentType.KTGS:
                    return "KTGS";
                case var _ when badanieType == DocumentType.PTSF:
                    return "PTSF";
                case var _ when badanieType == DocumentType.PTRP:
                    return "PTRP";
                case var _ when badanieType == DocumentType.PTLD:
                    return "PTLD";
                default:
                    return "";
            }
        }

        public static string ConvertTypeGroupEnumToStrCode(DocumentTypeGroup badanieTypeGroup)
        {
            // Inverse of ConvertStrCodeToTypeGroupEnum for the four named groups. Other values,
            // Nieokreslony included, give an empty string.
            switch (badanieTypeGroup)
            {
                case var _ when badanieTypeGroup == DocumentTypeGroup.Badanie:
                    return "Badanie";
                case var _ when badanieTypeGroup == DocumentTypeGroup.DrukiMEN:
                    return "DrukiMEN";
                case var _ when badanieTypeGroup == DocumentTypeGroup.Karty:
                    return "Karty";
                case var _ when badanieTypeGroup == DocumentTypeGroup.TherapyProgram:
                    return "TherapyProgram";
                default:
                    return "";
            }
        }

        public static DocumentTypeGroup ConvertStrCodeToTypeGroupEnum(string strBadanieTypeGroup)
        {
            // Case-sensitive match of the names produced by ConvertTypeGroupEnumToStrCode. Any
            // other text gives Nieokreslony.
            switch (strBadanieTypeGroup)
            {
                case "Badanie":
                    return DocumentTypeGroup.Badanie;
                case "DrukiMEN":
                    return DocumentTypeGroup.DrukiMEN;
                case "Karty":
                    return DocumentTypeGroup.Karty;
                case "TherapyProgram":
                    return DocumentTypeGroup.TherapyProgram;
                default:
                    return DocumentTypeGroup.Nieokreslony;
            }
        }

        public static string ConvertEnumToString(DocumentType badanieType)
        {
            // Display labels differ from the stored codes: KOJD_AFA gives "KOJD-AFA", KOKW gives
            // "KARTA-W" and PTSF gives "KOSF-PT". ConvertStrCodeToEnum does not read these labels
            // back.
            switch (badanieType)
            {
                case var _ when badanieType == DocumentType.KORP:
                    return "KORP";
                case var _ when badanieType == DocumentType.KOZE:
                    return "KOZE";
                case var _ when badanieType == DocumentType.KOLD:
                    return "KOLD";
                case var _ when badanieType == DocumentType.KOGS:
                    return "KOGS";
                case var _ when badanieType == DocumentType.KOSF:
                    return "KOSF";
                case var _ when badanieType == DocumentType.KOJD_AFA:
                    return "KOJD-AFA";
                case var _ when badanieType == DocumentType.DJ:
                    return "DJ";
                case var _ when badanieType == DocumentType.KOKW:
                    return "KARTA-W";
                case var _ when badanieType == DocumentType.KTGS:
                    return "KARTA-GS";
                case var _ when badanieType == DocumentType.PTSF:
                    return "KOSF-PT";
                case var _ when badanieType == DocumentType.PTRP:
                    return "KORP-PT";
                case var _ when badanieType == DocumentType.PTLD:
                    return "KOLD-PT";
                default:
                    return "";
            }
        }

        public static string ConvertEnumToShortCode(DocumentType badanieType)
        {
            // Abbreviations for compact display. KOGS has no case, so it gets an empty string like
            // an unknown type.
            switch (badanieType)
            {
                case var _ when badanieType == DocumentType.KORP:
                    return "KP";
                case var _ when badanieType == DocumentType.KOZE:
                    return "KZ";
                case var _ when badanieType == DocumentType.KOLD:
                    return "KL";
                case var _ when badanieType == DocumentType.KOSF:
                    return "KS";
                case var _ when badanieType == DocumentType.KOJD_AFA:
                    return "KJA";
                case var _ when badanieType == DocumentType.DJ:
                    return "DJ";
                case var _ when badanieType == DocumentType.KOKW:
                    return "KARTA-W";
                case var _ when badanieType == DocumentType.KTGS:
                    return "KARTA-GS";
                case var _ when badanieType == DocumentType.PTSF:
                    return "PS";
                case var _ when badanieType == DocumentType.PTRP:
                    return "PP";
                case var _ when badanieType == DocumentType.PTLD:
                    return "PL";
                default:
                    return "";
            }
		}

		public static IEnumerable<DocumentType> GetDocumentTypes(DocumentTypeGroup typeGroup)
		{
			// Lazily yields, in DocumentType.List order, each type that passes the same full-bit
			// group test as IsInGroup. The list is scanned again on every enumeration.
			foreach (DocumentType documentType in DocumentType.List)
			{
				if ((documentType & (DocumentType)typeGroup) == (DocumentType)typeGroup)
				{
					yield return documentType;
				}
			}
		}
	}
}
