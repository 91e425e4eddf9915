/*
 * String names of configuration elements and sections, grouped by area; as const values they are
 * copied into each caller at compile time.
 */
namespace BridaZa.Properties.Config.Elements
{
    public static class ElementNames
    {
        // connection
        public const string CONNECTION_ELEMENT = "connectionElement";
        /// <summary>
        /// Each area pairs an element name with a section name.
        /// </summary>
        public const string CONNECTION_SECTION = "connectionSection";

        // protection
        public const string PROTECTED_ELEMENT = "proElement";
        public const string PROTECTED_SECTION = "proSection";

        // installation
        public const string INSTALLATION_ELEMENT = "instElement";
        public const string INSTALLATION_SECTION = "instSection";

        // webservice
        public const string WEBSERVICE_ELEMENT = "wsElement";
        public const string WEBSERVICE_SECTION = "wsElement";
        
        // helper
        public const string BUILTIN_PROTECTED_SECTION = "configProtectedData";
    }
}
