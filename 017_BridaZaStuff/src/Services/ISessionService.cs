/*
 * Session contract covering activity logging and init and connection flags. It checks and locks
 * documents by id and type string, unlocks a study, creates and deactivates the session, and lists
 * active user sessions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DalbeBex.Content.DockWindows.Interface;
using BridaZa.Stuff.Providers.Users;
using BridaZa.Stuff.Services.Activity;
using BridaZa.Stuff.Services.Primitive;
using BridaZa.Stuff.Services.Session;

namespace BridaZa.Stuff.Services
{
    public interface ISessionService
    {
        IActivity Activity { get; }
        bool isInit { get; }
        bool IsConnected { get; }

        ISessionDataStatus CheckDocumentIsState(long id, string documentType);
        ISessionDataStatus CheckDocumentAndBlockIt(long id, string documentType, bool noLogActivity = false);

        /// <summary>
        /// open is a Func&lt;Task&gt;, so the opening work is handed over as an asynchronous
        /// callback; noLogActivity and isEdited both default to false.
        /// </summary>
        void DocumentBlock(
          IDockWindowWithInnerWindow idwc, long id,
          string documentType, System.Func<Task> open,
          string openDocumentName,
          int formOfDocumentName,
          bool noLogActivity = false,
          bool isEdited = false);
        int UnBlockStudy(long id, string documentType);
        void DeactiveSession();
        /// <summary>
        /// Returns OK (0) or one of three failure codes numbered 1 to 3.
        /// </summary>
        SessionReturnState CreateSession();
        IBridaZaPrincipal Principal { get; }
        List<string> ListActiveUserSessions(bool skipCurrentSession);
    }
}
