/*
 * Defines the fixed set of license module codes and the document types each one unlocks. Every
 * instance is created by the static fields below and adds itself to a shared static list in its
 * constructor. That list therefore holds these six modules in declaration order, and every lookup
 * by code or by document type searches it. Instances compare equal when their code strings match.
 */
using BridaZa.Stuff.General.Documents;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaZa.Stuff.General.Licenses {
    public class LicenseModuleCode {
        private string _code;

        private readonly List<DocumentType> _documentTypeList = new();

        /// <summary>
        /// Must stay above the module fields, because static initializers run in textual order and
        /// the constructors add to this list, which would still be null if it were declared later.
        /// </summary>
        private static readonly List<LicenseModuleCode> _list = new();
        public static IEnumerable<LicenseModuleCode> List => _list;

        public static LicenseModuleCode KORP = new LicenseModuleCode("KORP", new List<DocumentType> { DocumentType.KORP, DocumentType.PTRP, DocumentType.KOJR });
        public static LicenseModuleCode KOZE = new LicenseModuleCode("KOZE", new List<DocumentType> { DocumentType.KOZE });
        public static LicenseModuleCode KOLD = new LicenseModuleCode("KOLD", new List<DocumentType> { DocumentType.KOLD, DocumentType.PTLD });
        public static LicenseModuleCode PAK1 = new LicenseModuleCode("PAK1", new List<DocumentType> { DocumentType.DJ, DocumentType.KOSF, DocumentType.PTSF, DocumentType.KOJD_AFA });
        public static LicenseModuleCode KOGS = new LicenseModuleCode("KOGS", new List<DocumentType> { DocumentType.KOGS, DocumentType.PTGS });
        /// <summary>
        /// Covers every document type listed in the other five modules, so a lookup by document
        /// type also returns this module.
        /// </summary>
        public static LicenseModuleCode PAK2 = new LicenseModuleCode("PAK2", new List<DocumentType> { DocumentType.KORP, DocumentType.PTRP, DocumentType.KOJR, DocumentType.KOGS, DocumentType.PTGS, DocumentType.KOZE, DocumentType.KOLD, DocumentType.PTLD, DocumentType.DJ, DocumentType.KOSF, DocumentType.PTSF, DocumentType.KOJD_AFA });
        
        /// <summary>
        /// Stores the caller's list as given and registers the instance. Because the constructor is
        /// private, only the fields above can create modules.
        /// </summary>
        private LicenseModuleCode(string code, List<DocumentType> documentTypeList) {
            _code = code;
            _documentTypeList = documentTypeList;
            _list.Add(this);
        }

        public IEnumerable<DocumentType> DocumentTypeList => _documentTypeList;

        public string Code => _code;

        public override bool Equals(object obj) {
            var objAsMyClass = obj as LicenseModuleCode;
            if (objAsMyClass == null) return false;
            return objAsMyClass._code == _code;
        }

        public override int GetHashCode() {
            return _code.GetHashCode();
        }

        public static bool operator ==(LicenseModuleCode x, LicenseModuleCode y) {
            if (ReferenceEquals(x, y))
                return true;
            if (ReferenceEquals(x, null))
                return false;
            if (ReferenceEquals(y, null))
                return false;

            return x._code == y._code;
        }

        public static bool operator !=(LicenseModuleCode x, LicenseModuleCode y) {
            return !(x == y);
        }

        public override string ToString() {
            return _code;
        }

        /// <summary>
        /// Returns the first module whose code matches exactly, or null when none does.
        /// </summary>
        public static LicenseModuleCode GetLicenseModuleCode(string code) {
            return _list.Find(r => r._code == code);
        }

        /// <summary>
        /// Evaluated lazily over the shared list. For DocumentType.KOZE it yields KOZE and then
        /// PAK2, in declaration order.
        /// </summary>
        public static IEnumerable<LicenseModuleCode> GetLicenseModuleCode(DocumentType documentType) {
            return _list.Where(r => HasDocumentType(r, documentType));
        }

        public static bool HasDocumentType(LicenseModuleCode licenseModule, DocumentType documentType) {
            return licenseModule == null
                ? false
                : licenseModule._documentTypeList.Contains(documentType);
        }

        public static string GetCode(LicenseModuleCode licenseModule) {
            return licenseModule == null ? "" : licenseModule._code;
        }
    }
}
