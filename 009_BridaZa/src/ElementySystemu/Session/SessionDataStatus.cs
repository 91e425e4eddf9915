/*
 * Carries the lock state of a document and the user the state refers to, and turns them into a
 * Polish message for the user that names the document type.
 */
using BridaZa.Stuff.Services.Primitive;
using BridaZa.Stuff.Services.Session;

namespace BridaZa.ElementySystemu.Session
{
    /// <summary>The state of a document's lock with the user who holds it.</summary>
    public class SessionDataStatus : ISessionDataStatus
    {
        public SessionDataStatusEnum Status { get; }
        public string UserName { get; }

        /// <summary>
        /// The user name defaults to empty, and only the Busy message shows it.
        /// </summary>
        public SessionDataStatus(SessionDataStatusEnum status, string userName = "")
        {
            Status = status;
            UserName = userName;
        }

        public string GetMessage(string dokumentType)
        {
            switch (Status)
            {
                // Busy names the other user holding the document, while Open means the same
                // document is already open in another window.
                case SessionDataStatusEnum.Busy:
                    return $"Dokument ({dokumentType}) jest otwarty do edycji przez użytkownika {UserName}.";
                case SessionDataStatusEnum.Open:
                    return $"Dokument ({dokumentType}) jest już otwarty do edycji w innym oknie.";
                case SessionDataStatusEnum.Deleted:
                    return $"Dokument ({dokumentType}) został usunięty.";
                case SessionDataStatusEnum.Broken:
                    return "Brak połączenia sesji z bazą danych: dokument nie może być otwarty do edycji.";
                // Any other state gives an empty message.
                default:
                    return string.Empty;
            }
        }
    }
}
