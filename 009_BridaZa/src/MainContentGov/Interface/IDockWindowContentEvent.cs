/*
 * Gives content a pair of callbacks, one for when it is activated and one for when it is
 * deactivated.
 */
namespace BridaZa.MainContentGov.Interface
{
    interface IDockWindowContentEvent
    {
        void OnContentActivate();

        void OnContentDeactivate();
    }
}
