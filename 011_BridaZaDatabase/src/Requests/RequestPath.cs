/*
 * Names the path elements used in database requests and joins elements into slash-separated paths.
 */
using System.Linq;
using BridaZa.Database.Requests.Paths;
namespace BridaZa.Database.Requests
{
    public static class RequestPath
    {
        public const string DICTIONARY = "dictionary";
        public const string PROFILE = "profile";
        public const string MEMBERS = "members";
        public const string GROUP = "group";
        public const string USERS = "user";
        public const string PROFESSIONS = "professions";
        public const string PATIENT = "patient";
        public const string SETTING = "setting";
        public const string DOCUMENT = "document";
        public const string DOCUMENTNOTE = "document_note";
        public const string LIST = "list";
        public static string Combine(params string[] paths)
        {
            return string.Join("/", paths);
        }
        /// <summary>
        /// Mixed arguments select this overload: Combine("patient", 5) gives "patient/5". Calls
        /// with only strings use the overload above, and the result is the same.
        /// </summary>
        public static string Combine(params object[] paths)
        {
            return string.Join("/", paths);
        }
    }
}
