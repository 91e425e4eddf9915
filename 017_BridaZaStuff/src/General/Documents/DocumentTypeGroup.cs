/*
 * Groups are single-bit values compared by value, not by reference. The eight named instances
 * register themselves in _all as they are built. A cast from an int returns the named group of
 * that value, or a fresh unnamed one. DocumentType builds its values with (int)group, so these
 * bits become the low byte of every document type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaZa.Stuff.General.Documents
{
    /// <summary>
    /// Grupa rodzajów dokumentów: the low 8 bits of a <see cref="DocumentType"/>, one bit a group.
    /// </summary>
    public sealed class DocumentTypeGroup : IEquatable<DocumentTypeGroup>
    {
        /// <summary>
        /// This field is declared above the instances because static fields initialize in textual
        /// order. If it sat below them, it would still be null when their constructors call Add.
        /// </summary>
        private static readonly List<DocumentTypeGroup> _all = new();

        public static readonly DocumentTypeGroup Nieokreslony = new DocumentTypeGroup("Nieokreslony", 0);
        public static readonly DocumentTypeGroup Badanie = new DocumentTypeGroup("Badanie", 0x01);
        public static readonly DocumentTypeGroup TherapyProgram = new DocumentTypeGroup("TherapyProgram", 0x02);
        public static readonly DocumentTypeGroup Karty = new DocumentTypeGroup("Karty", 0x04);
        public static readonly DocumentTypeGroup DrukiMEN = new DocumentTypeGroup("DrukiMEN", 0x08);
        public static readonly DocumentTypeGroup Orzeczenia = new DocumentTypeGroup("Orzeczenia", 0x10);
        public static readonly DocumentTypeGroup TLOKOMETRIA = new DocumentTypeGroup("TLOKOMETRIA", 0x20);
        public static readonly DocumentTypeGroup TLOKOMETRIA_N = new DocumentTypeGroup("TLOKOMETRIA_N", 0x40);

        private readonly string _code;
        private readonly int _value;

        private DocumentTypeGroup(string code, int value)
        {
            _code = code;
            _value = value;
            // Unnamed groups made by the int cast stay out of _all, so List and later casts see
            // only the named groups.
            if (code != null)
                _all.Add(this);
        }

        public static IEnumerable<DocumentTypeGroup> List => _all;

        public static string GetCode(DocumentTypeGroup group) => group?._code ?? "";

        /// <summary>A group is offered when the program knows a document type of it.</summary>
        public static bool IsEnabled(DocumentTypeGroup group) =>
            group != null && group._value != 0 && DocumentType.List.Any(x => x.Group == group);

        /// <summary>
        /// For example, (DocumentTypeGroup)0x03 (Badanie with TherapyProgram) matches no named
        /// group. It gives a new unnamed instance on each cast, which still equals any other group
        /// of value 3.
        /// </summary>
        public static explicit operator DocumentTypeGroup(int value) =>
            _all.FirstOrDefault(x => x._value == value) ?? new DocumentTypeGroup(null, value);

        public static explicit operator int(DocumentTypeGroup group) => group._value;

        /// <summary>
        /// Two nulls are equal; a null and a group never are.
        /// </summary>
        public static bool operator ==(DocumentTypeGroup a, DocumentTypeGroup b) =>
            ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a._value == b._value);

        public static bool operator !=(DocumentTypeGroup a, DocumentTypeGroup b) => !(a == b);

        public bool Equals(DocumentTypeGroup other) => this == other;
        public override bool Equals(object obj) => obj is DocumentTypeGroup other && this == other;
        public override int GetHashCode() => _value;

        public override string ToString() => _code ?? _value.ToString();
    }
}
