/*
 * String keys naming the two component states, working and initializing.
 */
namespace BridaZa.Stuff.Components
{
    public static class ComponentStatus
    {
        public const string COMPONENT_IS_WORKING = "componentIsWorking";
        public const string COMPONENT_IS_INIT = "componentIsInit";
    }
}
