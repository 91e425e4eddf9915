using System;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services;
using DalbeBex.Content.DockWindows.Interface;

namespace BridaZa.Documents.General.Interface
{
    /// <summary>
    /// The check, before a document opens in a dock window, whether the logged-in user may open it;
    /// a refusal puts its message into the window.
    /// </summary>
    public interface ICheckAccessToDocument
    {
        bool CheckAccess(IDockWindowWithInnerWindow dw, DocumentType docType, Functionalities function, DocumentOpenMode openMode, IBridaZaWindow bridaZaWindow, Action<bool> onCloseWindow);
    }
}
