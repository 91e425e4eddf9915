/*
 * Carries three boolean flags in a value type; all of them are false by default.
 */
namespace BridaZa.MainContentGov.Badania
{
    public struct KSekcjaStateInfo
    {
        public bool FirstOnPage;
        public bool LastOnPage;
        public bool StarOnPage;
    }
}
