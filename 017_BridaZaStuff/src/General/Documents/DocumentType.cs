using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaZa.Stuff.General.Documents
{
    /// <summary>
    /// Rodzaj dokumentu. The value is a set of flag bits: the low 8 bits are its
    /// <see cref="DocumentTypeGroup"/> (StudyType, TherapyType and CardType are the Badanie,
    /// TherapyProgram and Karty group bits), the bits above them number the kind, so a therapy
    /// programme shares its number with its study (PTRP is KORP with the therapy bit instead of the
    /// study bit). The named instances carry the code stored in the database, the table that holds
    /// the document and whether it can be created in the employee tree.
    /// </summary>
    public sealed class DocumentType : IEquatable<DocumentType>
    {
        private const int KindShift = 8;

        /// <summary>Every named document type, in declaration order; declared above the instances.</summary>
        private static readonly List<DocumentType> _all = new();
        private static readonly List<DocumentType> _list = new();

        /// <summary>The document types the program knows (flags and aliases left out).</summary>
        public static IEnumerable<DocumentType> List => _list;

        public static readonly DocumentType Nieokreslony = new DocumentType("Nieokreslony", 0, null, false, false);

        public static readonly DocumentType StudyType = new DocumentType("StudyType", 0x01, null, false, false);
        public static readonly DocumentType TherapyType = new DocumentType("TherapyType", 0x02, null, false, false);
        public static readonly DocumentType CardType = new DocumentType("CardType", 0x04, null, false, false);
        /// <summary>Flag of the types that a SYSTEM_EDITOR may work on without the role.</summary>
        public static readonly DocumentType Mit2 = new DocumentType("Mit2", 1 << 30, null, false, false);

        public static readonly DocumentType KORP = Study("KORP", 1);
        public static readonly DocumentType KOZE = Study("KOZE", 2);
        public static readonly DocumentType KOLD = Study("KOLD", 3);
        public static readonly DocumentType KOGS = Study("KOGS", 4);
        public static readonly DocumentType KOSF = Study("KOSF", 5);
        public static readonly DocumentType KOJD_AFA = Study("KOJD_AFA", 6);
        public static readonly DocumentType DJ = Study("DJ", 7);
        public static readonly DocumentType KOJR = Study("KOJR", 8);

        public static readonly DocumentType PTRP = Kind("PTRP", 1, DocumentTypeGroup.TherapyProgram);
        public static readonly DocumentType PTLD = Kind("PTLD", 3, DocumentTypeGroup.TherapyProgram);
        public static readonly DocumentType PTGS = Kind("PTGS", 4, DocumentTypeGroup.TherapyProgram);
        public static readonly DocumentType PTSF = Kind("PTSF", 5, DocumentTypeGroup.TherapyProgram);

        public static readonly DocumentType KTGS = Kind("KTGS", 4, DocumentTypeGroup.Karty);
        public static readonly DocumentType KOKW = Kind("KOKW", 9, DocumentTypeGroup.Karty);
        public static readonly DocumentType KOGS_MEN = Kind("KOGS_MEN", 4, DocumentTypeGroup.DrukiMEN);

        public static readonly DocumentType OPOKS = Kind("OPOKS", 16, DocumentTypeGroup.Orzeczenia);
        public static readonly DocumentType OBPKS = Kind("OBPKS", 17, DocumentTypeGroup.Orzeczenia);
        public static readonly DocumentType OOUKS = Kind("OOUKS", 18, DocumentTypeGroup.Orzeczenia);
        public static readonly DocumentType OPOIORPP = Kind("OPOIORPP", 19, DocumentTypeGroup.Orzeczenia);
        public static readonly DocumentType OBPIORPP = Kind("OBPIORPP", 20, DocumentTypeGroup.Orzeczenia);
        public static readonly DocumentType OOUIORPP = Kind("OOUIORPP", 21, DocumentTypeGroup.Orzeczenia);
        public static readonly DocumentType OPOIN = Kind("OPOIN", 22, DocumentTypeGroup.Orzeczenia);
        public static readonly DocumentType OBPIN = Kind("OBPIN", 23, DocumentTypeGroup.Orzeczenia);
        public static readonly DocumentType OOUIN = Kind("OOUIN", 24, DocumentTypeGroup.Orzeczenia);
        public static readonly DocumentType OPOZRW = Kind("OPOZRW", 25, DocumentTypeGroup.Orzeczenia);
        public static readonly DocumentType OBPZRW = Kind("OBPZRW", 26, DocumentTypeGroup.Orzeczenia);
        public static readonly DocumentType OOUZRW = Kind("OOUZRW", 27, DocumentTypeGroup.Orzeczenia);
        public static readonly DocumentType OPOWWRD = Kind("OPOWWRD", 28, DocumentTypeGroup.Orzeczenia);
        public static readonly DocumentType OBPWWRD = Kind("OBPWWRD", 29, DocumentTypeGroup.Orzeczenia);

        /// <summary>Notatka: kept in the "document" table, may be added in the employee tree.</summary>
        public static readonly DocumentType NOTE = new DocumentType("NOTE", 40 << KindShift, "document", true, true);

        // Other names the callers use for the same types.
        public static readonly DocumentType KOJDAFA = KOJD_AFA;
        public static readonly DocumentType DiagnozaInterwencja = DJ;
        public static readonly DocumentType StudyKOLDType = KOLD;

        private readonly int _value;
        private readonly string _code;

        private DocumentType(string code, int value, string tableName, bool canCreateInEmployeeTree, bool listed)
        {
            _code = code;
            _value = value;
            TableName = tableName;
            CanCreateInEmployeeTree = canCreateInEmployeeTree;
            if (code == null)
                return;
            _all.Add(this);
            if (listed)
                _list.Add(this);
        }

        private static DocumentType Study(string code, int kind) => Kind(code, kind, DocumentTypeGroup.Badanie);

        private static DocumentType Kind(string code, int kind, DocumentTypeGroup group) =>
            new DocumentType(code, (kind << KindShift) | (int)group, "badanie", false, true);

        /// <summary>Code stored in the database (typ_badania, document_type); empty for a combination of flags.</summary>
        public string Code => _code ?? "";

        /// <summary>Name shown to the user.</summary>
        public string Name
        {
            get
            {
                var name = DocumentTypes.ConvertEnumToString(this);
                return name == "" ? Code : name;
            }
        }

        public string ShortCode
        {
            get
            {
                var shortCode = DocumentTypes.ConvertEnumToShortCode(this);
                return shortCode == "" ? Code : shortCode;
            }
        }

        /// <summary>Table holding documents of this type.</summary>
        public string TableName { get; }

        public bool CanCreateInEmployeeTree { get; }

        public DocumentTypeGroup Group => DocumentTypes.GetBadanieTypeGroup(this);

        /// <summary>The named type with this code, or null when no type has it.</summary>
        public static DocumentType GetDocumentType(string code) =>
            _all.FirstOrDefault(x => x._code == code && x._value != 0);

        public static string GetName(DocumentType documentType) => documentType?.Name ?? "";
        public static string GetCode(DocumentType documentType) => documentType?.Code ?? "";
        public static string GetShortCode(DocumentType documentType) => documentType?.ShortCode ?? "";
        public static DocumentType ConvertToStudy(DocumentType documentType) => DocumentTypes.ConvertToStudy(documentType);
        public static bool IsInGroup(DocumentType documentType, DocumentTypeGroup group) => DocumentTypes.IsInGroup(documentType, group);

        /// <summary>The named type of this value, else a new unnamed one.</summary>
        private static DocumentType FromValue(int value) =>
            _all.FirstOrDefault(x => x._value == value) ?? new DocumentType(null, value, null, false, false);

        public static DocumentType operator &(DocumentType a, DocumentType b) => FromValue(a._value & b._value);
        public static DocumentType operator |(DocumentType a, DocumentType b) => FromValue(a._value | b._value);
        public static DocumentType operator ~(DocumentType a) => FromValue(~a._value);

        public static explicit operator DocumentType(int value) => FromValue(value);
        public static explicit operator int(DocumentType documentType) => documentType._value;
        public static explicit operator DocumentType(DocumentTypeGroup group) => FromValue((int)group);
        public static explicit operator DocumentTypeGroup(DocumentType documentType) => (DocumentTypeGroup)documentType._value;

        public static bool operator ==(DocumentType a, DocumentType b) =>
            ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a._value == b._value);

        public static bool operator !=(DocumentType a, DocumentType b) => !(a == b);

        public bool Equals(DocumentType other) => this == other;
        public override bool Equals(object obj) => obj is DocumentType other && this == other;
        public override int GetHashCode() => _value;

        public override string ToString() => _code ?? _value.ToString();
    }
}
