using BridaZa.Authentication.Principal;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.General.Licenses;
using BridaZa.Stuff.Providers.Users;
using System;
using System.Linq;
using System.Reflection;
using BridaZa.Stuff.General;
using DalbeBex.Common;

namespace BridaZa.Documents.General.Extensions {
    /// <summary>
    /// Klasa rozszerzająca funkconalność obiektu UserPrincipal
    /// </summary>
    public static class UserPrincipalExtensions {

        internal const string RoleEditorSystemRole = "SYSTEM_EDITOR";

        /// <summary>
        /// Sprawdza czy użytkownik pasuje do badania: 1) czy ma licencję 2) czy ma uprawnienie 3) czy ma certyfikat
        /// </summary>
        /// <param name="principal">Aktualny użytkownik</param>
        /// <param name="func">funkcjonalność która użytkonik chce zrobić na badaniu</param>
        /// <param name="badanieType">Badania rozpatrywany </param>
        /// <param name="needsLicence">false for a preview, which a lacking licence does not stop</param>
        /// <returns></returns>
        public static PermissionType HasPermissionForBadanie(this UserPrincipal principal, DocumentType badanieType, Functionalities func, bool needsLicence = true) {


            //Czy Licencja na znak pasuje do badania
            if (needsLicence && !principal.FindAnyLicenceByBit(DocumentTypes.ConvertToStudy(badanieType))) {

                return PermissionType.LackLicense;
            }


            //Czy role na wykonanie przez uzytkownika pasuje
            if (!principal.AllowedTo(func)) {

                // A missing role is forgiven only for SYSTEM_EDITOR users on types that include
                // every Mit2 bit.
                if (!principal.IsInRole(RoleEditorSystemRole) || ((badanieType & DocumentType.Mit2) != DocumentType.Mit2)) {

                    return PermissionType.LackRole;
                }

            }



            object given;
            // The property name uses the enum's ToString, so a combined flag value yields a name
            // like "CertyfikatA, B", which no property will match. If no such property exists, the
            // certificate check is skipped and access is not denied here.
            if (PropertyAccessHelper.TryGetPropertyValue<object>(principal.Identity, $"Certyfikat{badanieType}", out given)) {

                // A property that exists but holds null or whitespace counts as no certificate.
                if (string.IsNullOrWhiteSpace(given?.ToString())) {
                    return PermissionType.LackCertificate;
                }


            }

            //Dodatkowe sprawdzenie jak jest to tłokometria to trzeba sprawdzić jeszcze czy ma jakąkolwiek aktywną licencję
            if (needsLicence && (DocumentTypes.GetBadanieTypeGroup(badanieType) == DocumentTypeGroup.TLOKOMETRIA_N || DocumentTypes.GetBadanieTypeGroup(badanieType) == DocumentTypeGroup.TLOKOMETRIA)) {
                // Piston-gauge (TLOKOMETRIA) groups also require at least one active licence of
                // any kind, checked after role and certificate.
                if (!principal.FindAnyActiveLicence()) {
                    return PermissionType.LackLicense;
                }
            }




            return PermissionType.Access;
        }



        /// <summary>
        /// The same check for the principal of the session as the document openers hold it, with the
        /// mode the document opens in; a principal of no known kind gives Unknown. A stored document
        /// displayed in preview (DisplayDocument, the ReadOnly bit) needs no licence, as the licence
        /// prompt offers that preview; its role and certificate are checked as for any opening.
        /// </summary>
        public static PermissionType HasPermissionForBadanie(this IBridaZaPrincipal principal, DocumentType badanieType, Functionalities func, DocumentOpenMode openMode) =>
            principal is UserPrincipal userPrincipal
                ? userPrincipal.HasPermissionForBadanie(badanieType, func, func != Functionalities.DisplayDocument || (openMode & DocumentOpenMode.ReadOnly) != DocumentOpenMode.ReadOnly)
                : PermissionType.Unknown;

        /// <summary>
        /// Wyszukuje czy użytkownik ma działającą jakąklwiek licencję do typu badań
        /// </summary>
        /// <param name="principal">Użytkownik</param>
        /// <param name="badanieType">Typ badani</param>
        /// <returns></returns>
        public static bool FindAnyLicenceByBit(this UserPrincipal principal, DocumentType badanieType) {

            bool altCodeWasValid = false;
            foreach (LicenseModuleCode cde in LicenseModuleCode.List) { //lista wszystkich licencji w systemie

                // A code matches when its list of document types holds the type.
                if (LicenseModuleCode.HasDocumentType(cde, badanieType)) {

                    if (((IUserIdentity)principal.Identity).LicenseStatusH.FindActiveLicense(cde) != null) {

                        return true;
                    }

                    altCodeWasValid = true;
                }
            }

            //Jest licencja dla typu badania ale żadna nie jest aktywna
            if (altCodeWasValid) {
                // At least one code covers the type but none of them has an active licence.
                return false;
            }

            // No licence code covers this type at all, so the type is treated as not needing a
            // licence and the check passes.
            return true;

        }



        /// <summary>
        /// Pobiera właśiwość certyfikatu dla podanego typu badania lub zwraca nulla
        /// </summary>
        /// <param name="identity">Właściowość locale certyfikatu z identity</param>
        /// <param name="typ">Typ doc</param>
        /// <returns></returns>
        public static string GetUserCertyfikat(this IUserIdentity identity,DocumentType typ) {
            
            // Here the name comes from ConvertEnumToStrCode, not the enum's ToString, so it may
            // differ from the name built in HasPermissionForBadanie. Returns null when the
            // property or its value is missing.
            var propOfIdentity = identity.GetType().GetProperties().Where(x => x.Name == $"Certyfikat{DocumentTypes.ConvertEnumToStrCode(typ)}").FirstOrDefault();

            object cert = propOfIdentity?.GetValue(identity);

            return cert?.ToString();

        }

        /// <summary>
        /// Wyszukuje czy użytkownik ma działającą jakąklwiek licencję
        /// </summary>
        /// <param name="principal">Użytkownik</param> 
        /// <returns></returns>
        public static bool FindAnyActiveLicence(this UserPrincipal principal) {

            if (((IUserIdentity)principal.Identity).LicenseStatusH.GetAnyActiveLicense() != null) {

                return true;
            }


            return false;
        }







    }


}
