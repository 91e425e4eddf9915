/*
 * Gives session return states: OK is 0, and the other three outcomes are 1 to 3.
 */
namespace BridaZa.ElementySystemu.KlasaPomocnicze
{
   public enum SessionReturnState
   {
      OK = 0,
      IsNotAuthenticated = 1,
      NotCreateSessionId = 2,
      ErrorSessionCreate = 3
   }
}
