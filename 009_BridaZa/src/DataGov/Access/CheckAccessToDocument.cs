/*
 * Decides whether the current thread's principal may open a document of the given type for a
 * functionality and open mode. Only PermissionType.Access yields true. On every other outcome the
 * method returns false, and for most of them it replaces the dock window's inner window with a
 * view that explains the refusal. A missing certificate may first trigger a retry with the study
 * type converted from the document type.
 */
using System;
using DalbeBex.Content.DockWindows;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Documents.General.Extensions;
using BridaZa.ElementySystemu.Authorization;
using BridaZa.Properties;
using BridaZa.Stuff.Providers.Users;
using System.Threading;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.General.Documents;
using BridaZa.Documents.General.Interface;

namespace BridaZa.DataGov.Access
{
    class CheckAccessToDocument : ICheckAccessToDocument
    {
        private DalbeBex.Content.DockWindows.Interface.IControl oldContentControl;
        public CheckAccessToDocument()
        {
        }
        public bool CheckAccess(DalbeBex.Content.DockWindows.Interface.IDockWindowWithInnerWindow dw, DocumentType docType, Functionalities function, DocumentOpenMode openMode, IBridaZaWindow bridaZaWindow, Action<bool> onCloseWindow)
        {
            // Keeps the inner window as it was before any of the replacements below.
            oldContentControl = dw.InnerWindow;
            // Without an IBridaZaPrincipal, access is refused and the inner window is left
            // unchanged.
            if (!(Thread.CurrentPrincipal is IBridaZaPrincipal ikkp)) return false;

            // The permission result decides the branch; the same docType, function and openMode go
            // into the query.
            PermissionType result = ikkp.HasPermissionForBadanie(docType, function, openMode);
            switch (result)
            {
                case PermissionType.Access:
                    return true;
                case PermissionType.Unknown:
                    {
                        // An unknown permission state shows a single fixed message, with no
                        // functionality name.
                        dw.InnerWindow = new MessageBoxVM(LanguageDict.GetText("txtBookPermissionLackUnknown"));
                        return false;
                    }
                case PermissionType.LackRole:
                    // The message embeds the functionality's translated name, looked up by key.
                    // For example, function Foo reads "txt.Authentication.User.Functionality.Foo".
                    dw.InnerWindow = new MessageBoxVM(
                        LanguageDict.GetText("txt.Authentication.User.Access.NoPermission", LanguageDict.GetText($"txt.Authentication.User.Functionality.{function}")),
                        LanguageDict.GetText("txt.BridaZa.Documents.AccessDocument.Error.Title"));
                    return false;
                case PermissionType.LackCertificate:
                    var f = DocumentType.ConvertToStudy(docType);
                    // The retry runs only when a converted type exists and its code differs from
                    // the current one, so the same type is never queried twice in a row.
                    if (f != null && f.Code != docType.Code)
                    {
                        return CheckAccess(dw, f, function, openMode, bridaZaWindow, onCloseWindow);
                    }
                    // With no alternative type, the certificate view takes over the window and
                    // receives onCloseWindow to report back when it closes.
                    dw.InnerWindow = new BridaZa.Authentication.Features.Employees.ViewModels.LackCertificateViewModel(dw, docType, onCloseWindow);
                    return false;
                case PermissionType.LackLicense:
                    // Users allowed to use the last licence number get a dialog offering that
                    // option; all others get the same no-permission message as a missing role.
                    if (((KomPrincipal)Thread.CurrentPrincipal).AllowedTo(Functionalities.LicenceNumberUsingLast))
                        dw.InnerWindow = new LastLicenceNumberMessageBoxVM(bridaZaWindow, dw, docType);
                    else
                        dw.InnerWindow = new MessageBoxVM(
                        LanguageDict.GetText("txt.Authentication.User.Access.NoPermission", LanguageDict.GetText($"txt.Authentication.User.Functionality.{function}")),
                        LanguageDict.GetText("txt.BridaZa.Documents.AccessDocument.Error.Title"));
                    return false;
                // Any other permission value refuses access and leaves the inner window untouched.
                default:
                    return false;
            }
        }
    }
}
